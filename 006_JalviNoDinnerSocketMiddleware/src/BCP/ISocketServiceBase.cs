namespace JALVINO.BCP
{
    /// <summary>
    /// Marks a service contract whose implementation is looked up by its interface (ClientServiceContainer).
    /// </summary>
    public interface ISocketServiceBase
    {
    }
}
