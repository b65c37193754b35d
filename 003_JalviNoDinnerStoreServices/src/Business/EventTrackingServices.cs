/*
 * Holds a settable database connection and offers InsertEventTracking, whose body is empty, so
 * calls return without effect.
 */
using Dapper;
using JalviNo.Dinner.Store.Middleware.Business;
using System.Data;

namespace JalviNo.Dinner.Store.Services.Business
{
   public class EventTrackingServices: IEventTrackingServices
    {
        public IDbConnection Database { get; set; }

        public EventTrackingServices()
        {
            
        }

        public void InsertEventTracking(string tenantId,string branchno,string operid,string functionTypeName,string functionName)
        {

        }
    }
}
