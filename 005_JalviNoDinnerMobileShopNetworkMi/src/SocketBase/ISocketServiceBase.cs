namespace JalviNo.SocketBase
{
    /// <summary>Marks a contract that the socket relay may call by interface and method name.</summary>
    public interface ISocketServiceBase
    {
    }
}
