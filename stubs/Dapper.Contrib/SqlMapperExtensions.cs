// Stand-in for the NuGet package Dapper.Contrib (not served by the registry): Insert, Update and Delete of an entity
// through Dapper, in SQL Server's dialect. The table comes from [Table], the key from [Key] or the property "Id";
// Insert leaves the key out and writes the new identity back into it.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Dapper.Contrib.Extensions
{
    public static class SqlMapperExtensions
    {
        public static long Insert<T>(this IDbConnection connection, T entityToInsert, IDbTransaction transaction = null) where T : class
        {
            var key = KeyOf(typeof(T));
            var columns = Columns(typeof(T)).Where(p => p != key).ToList();
            var sql = "insert into " + TableOf(typeof(T)) + " (" + string.Join(", ", columns.Select(p => "[" + p.Name + "]")) + ") values ("
                      + string.Join(", ", columns.Select(p => "@" + p.Name)) + ");select SCOPE_IDENTITY() id";
            var id = connection.ExecuteScalar<long>(sql, entityToInsert, transaction);
            if (key != null)
                key.SetValue(entityToInsert, System.Convert.ChangeType(id, key.PropertyType));
            return id;
        }

        public static bool Update<T>(this IDbConnection connection, T entityToUpdate, IDbTransaction transaction = null) where T : class
        {
            var key = KeyOf(typeof(T));
            var sets = Columns(typeof(T)).Where(p => p != key).Select(p => "[" + p.Name + "] = @" + p.Name);
            var sql = "update " + TableOf(typeof(T)) + " set " + string.Join(", ", sets) + " where [" + key.Name + "] = @" + key.Name;
            return connection.Execute(sql, entityToUpdate, transaction) > 0;
        }

        public static bool Delete<T>(this IDbConnection connection, T entityToDelete, IDbTransaction transaction = null) where T : class
        {
            var key = KeyOf(typeof(T));
            var sql = "delete from " + TableOf(typeof(T)) + " where [" + key.Name + "] = @" + key.Name;
            return connection.Execute(sql, entityToDelete, transaction) > 0;
        }

        private static string TableOf(System.Type type)
        {
            var table = type.GetCustomAttribute<TableAttribute>();
            return "[" + (table != null ? table.Name : type.Name + "s") + "]";
        }

        private static PropertyInfo KeyOf(System.Type type)
        {
            var properties = Columns(type).ToList();
            return properties.FirstOrDefault(p => p.GetCustomAttribute<KeyAttribute>() != null)
                   ?? properties.FirstOrDefault(p => p.Name.ToLowerInvariant() == "id");
        }

        private static IEnumerable<PropertyInfo> Columns(System.Type type)
        {
            return type.GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0);
        }
    }
}
