/*
 * Answers a connection-monitor request by building the reply from the request itself and stamping
 * it with the server identifier fixed at construction.
 */
using System;
using System.Threading;
using BeldeVia.Remote.Message;

namespace BeldeVia.Remote.RequestHandler
{
    internal class ConnectionMonitorRequestHandler : IRequestHandler
    {
        private Guid serverId;

        public ConnectionMonitorRequestHandler(Guid serverId)
        {
            this.serverId = serverId;
        }

        public IReplyMessage Handle(IRequestMessage message, CancellationToken ct)
        {
            var reply = (message as ConnectionMonitorRequestMessage).GenerateReply() as ConnectionMonitorReplyMessage;
            // The requesting side reads this value to learn which server answered.
            reply.ServerId = serverId;
            return reply;
        }
    }
}
