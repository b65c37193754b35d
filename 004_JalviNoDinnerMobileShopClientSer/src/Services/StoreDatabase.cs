using Dapper;
using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>The store (POS) database of the configuration and download services, and the answers they share.</summary>
    public static class StoreDatabase
    {
        /// <summary>The setting StoreConnectionString until the program or a test sets another.</summary>
        public static string ConnectionString { get; set; } = ClientContext.Setting("StoreConnectionString");

        public static IDbConnection Open()
        {
            var conn = new SqlConnection(ConnectionString);
            conn.Open();
            return conn;
        }

        public static APIResult Fail(string msg) => new APIResult { State = false, Msg = msg };

        /// <summary>Runs a job; a fault is logged under its name and answered as a failure.</summary>
        public static APIResult Run(string name, Func<APIResult> job)
        {
            try
            {
                return job();
            }
            catch (Exception ex)
            {
                ClientLogger.Info(name, ex);
                return Fail(ex.Message);
            }
        }

        /// <summary>
        /// One page (PageIndex, PageSize of the request) of the rows of select, in the given order; Code is "notend"
        /// while more rows follow. With unit, a page counts units (the distinct values of those columns) instead of
        /// rows, so that all the rows of a unit come on one page.
        /// </summary>
        public static APIResult Page<T>(string name, string select, string orderBy, T param, object args = null, string unit = null) where T : Request<DefaultRequest>
        {
            return Run(name, () =>
            {
                var size = param.PageSize > 0 ? param.PageSize : 100;
                var skip = (Math.Max(param.PageIndex, 1) - 1) * size;
                var query = new DynamicParameters(args);
                query.Add("skip", skip);
                query.Add("take", size + 1);
                using (var conn = Open())
                {
                    var page = unit == null ? select + " ORDER BY " + orderBy + " OFFSET @skip ROWS FETCH NEXT @take ROWS ONLY"
                        : "SELECT * FROM (SELECT units.*, DENSE_RANK() OVER (ORDER BY " + unit + ") AS unit_no FROM (" + select
                            + ") units) paged WHERE unit_no > @skip AND unit_no <= @skip + @take ORDER BY " + orderBy;
                    var rows = conn.Query(page, query).ToList();
                    var more = unit == null ? rows.Count > size : rows.RemoveAll(r => Convert.ToInt64(r.unit_no) > skip + size) > 0;
                    if (more && unit == null)
                    {
                        rows.RemoveAt(size);
                    }
                    return new APIResult { State = true, Code = more ? "notend" : null, Data = rows, DataCount = rows.Count };
                }
            });
        }
    }
}
