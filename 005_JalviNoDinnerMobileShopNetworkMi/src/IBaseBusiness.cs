namespace JalviNo.Dinner.MobileShop.NetworkMiddleware
{
    /// <summary>Marks a business service contract that ServiceFactory hands out.</summary>
    public interface IBaseBusiness
    {
    }
}
