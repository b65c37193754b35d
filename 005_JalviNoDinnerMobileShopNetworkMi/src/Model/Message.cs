namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Model
{
    /// <summary>A message to a device; OrderController names it (as an alias) and uses no member.</summary>
    public class Message
    {
    }
}
