/*
 * Exposes a single shared database connection through one read-only property.
 */
using System.Data;
using System.Linq.Expressions;

namespace JalviNo.Dinner.Store.Middleware.Repository
{
    public interface IDbRepository
    {
        IDbConnection Database { get; }
    }

  
}
