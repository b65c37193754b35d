/*
 * Holds one socket server endpoint as a string Ip and an integer port.
 */
namespace JalviNo.Dinner.SocketMiddleware.Model
{
    public class SocketServer
    {
        public string Ip { get; set; }
        public int port { get; set; }
    }
}
