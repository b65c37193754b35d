using System.Data;
using System.Data.SqlClient;
using JalviNo.Dinner.WCT3.ClientMiddleWare;

namespace JalviNo.Dinner.WCT3.ClientService.Services
{
    /// <summary>
    /// Base of the helper's services: the store database connection of the running helper (opened by Dapper,
    /// closed by the service after each call) and the helper's log.
    /// </summary>
    public abstract class BaseService
    {
        IDbConnection conn;

        protected IDbConnection Conn
        {
            get
            {
                if (conn == null || conn.State == ConnectionState.Closed)
                    conn = new SqlConnection(ClientContext.Current.ConnectionString);
                return conn;
            }
        }

        protected log4net.ILog ClientLogger
        {
            get { return log4net.LogManager.GetLogger("Logger.Info"); }
        }
    }
}
