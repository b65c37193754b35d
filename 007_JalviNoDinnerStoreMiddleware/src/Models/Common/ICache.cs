namespace JalviNo.Dinner.Store.Middleware.Models.Common
{
    /// <summary>
    /// The cache a store service holds (BaseService.cache).
    /// </summary>
    public interface ICache
    {
    }
}
