/*
 * Socket service contract that lists WxSendMessage records and flags one record by its int_id.
 */
using System.Collections.Generic;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Model;

namespace JalviNo.Dinner.SocketMiddleware.Interface
{
    public interface ISendMsgClientService : ISocketServiceBase
    {
        List<WxSendMessage> GetSendMessageList();

        void SendMessageFlag(int int_id);
    }
}
