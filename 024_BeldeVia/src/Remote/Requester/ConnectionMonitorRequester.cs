/*
 * Asks the peer over a bidirectional socket which server it is by sending a connection-monitor
 * request and returning the server identifier from the reply. Both messages are disposed after
 * use. A null or differently typed reply yields null.
 */
using System;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.Socket;

namespace BeldeVia.Remote.Requester
{
    internal class ConnectionMonitorRequester : IServerIdRequester
    {
        private IBiDirectionalSocket socket;

        public ConnectionMonitorRequester(IBiDirectionalSocket socket)
        {
            this.socket = socket;
        }

        public Guid? ServerId(TimeSpan? timeout = null)
        {
            using (var requestMessage = new ConnectionMonitorRequestMessage())
            {
                using (var replyMessage = socket.Send(requestMessage, timeout) as ConnectionMonitorReplyMessage)
                {
                    return replyMessage?.ServerId;
                }
            }
        }
    }
}
