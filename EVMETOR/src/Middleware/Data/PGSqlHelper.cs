using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Dapper;
using EVMETOR.Core.Data;
using Npgsql;

namespace EVMETOR.Middleware.Data
{
    /// <summary>
    /// The POS client's database helper over PostgreSQL (Npgsql); lists map snake_case columns to Pascal properties
    /// (Dapper).
    /// </summary>
    public class PGSqlHelper : IDatabaseHelper
    {
        private readonly string _connectionString;

        static PGSqlHelper()
        {
            DefaultTypeMap.MatchNamesWithUnderscores = true;
        }

        public PGSqlHelper(string connectionString)
        {
            _connectionString = connectionString;
        }

        private static NpgsqlCommand CreateCommand(NpgsqlConnection connection, string sql, CommandType commandType, DbParameter[] parameters)
        {
            var command = new NpgsqlCommand(sql, connection) { CommandType = commandType };
            if (parameters != null)
                command.Parameters.AddRange(parameters);
            return command;
        }

        private NpgsqlConnection Open()
        {
            var connection = new NpgsqlConnection(_connectionString);
            connection.Open();
            return connection;
        }

        public object ExecuteQueryAsSingle(string sql, CommandType commandType = CommandType.Text, params DbParameter[] parameters)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, commandType, parameters))
                return command.ExecuteScalar();
        }

        public DataTable ExecuteQueryAsDataTable(string sql, CommandType commandType = CommandType.Text, params DbParameter[] parameters)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, commandType, parameters))
            using (var reader = command.ExecuteReader())
            {
                var table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        public IList<T> ExecuteQueryAsList<T>(string sql, CommandType commandType = CommandType.Text, params DbParameter[] parameters)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, commandType, parameters))
            using (var reader = command.ExecuteReader())
                return reader.Parse<T>().ToList();
        }

        public int ExecuteNonQuery(string sql, CommandType commandType = CommandType.Text, params DbParameter[] parameters)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, commandType, parameters))
                return command.ExecuteNonQuery();
        }

        public bool ExecuteNonQuery(Dictionary<string, DbParameter[]> statements)
        {
            using (var connection = Open())
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    foreach (var statement in statements)
                    {
                        using (var command = CreateCommand(connection, statement.Key, CommandType.Text, statement.Value))
                        {
                            command.Transaction = transaction;
                            command.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                    return true;
                }
                catch (DbException ex)
                {
                    transaction.Rollback();
                    Logger.LogPRIVATO("ExecuteNonQuery: " + ex.Message);
                    return false;
                }
            }
        }
    }
}
