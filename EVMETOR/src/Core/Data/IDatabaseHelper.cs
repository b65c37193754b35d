using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace EVMETOR.Core.Data
{
    /// <summary>
    /// The database access of the POS client's services: plain SQL with optional parameters; the dictionary form runs
    /// all its statements in one transaction.
    /// </summary>
    public interface IDatabaseHelper
    {
        object ExecuteQueryAsSingle(string sql, CommandType commandType = CommandType.Text, params DbParameter[] parameters);

        DataTable ExecuteQueryAsDataTable(string sql, CommandType commandType = CommandType.Text, params DbParameter[] parameters);

        IList<T> ExecuteQueryAsList<T>(string sql, CommandType commandType = CommandType.Text, params DbParameter[] parameters);

        int ExecuteNonQuery(string sql, CommandType commandType = CommandType.Text, params DbParameter[] parameters);

        bool ExecuteNonQuery(Dictionary<string, DbParameter[]> statements);
    }
}
