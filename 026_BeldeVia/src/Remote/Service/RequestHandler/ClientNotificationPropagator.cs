using System.Collections.Generic;
using BeldeVia.Logging;
using BeldeVia.Remote.Connection;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.RequestHandler;
using BeldeVia.Remote.Socket;
using System.Threading;

namespace BeldeVia.Remote.Service.RequestHandler
{
    class ClientNotificationPropagator : INotificationHandler
    {
        private IRouter socket;
        private IClientManager clientManager;

        public ClientNotificationPropagator(IRouter socket, IClientManager clientManager)
        {
            this.socket = socket;
            this.clientManager = clientManager;
        }

        /// <summary>
        /// The sender is looked up by the message's LocalPublicKey and passed as the exclusion
        /// list. Every other connected client gets the notification; the originator does not.
        /// </summary>
        public void Notify(BeldeVia.Remote.Message.INotificationMessage message, CancellationToken ct)
        {
            //since the Notification is sent with Send-Request, it will receive a response as client will confirm it was delivered.

            //notify all the client exclusing the sender of the notification
            socket.BroadCastNotification(message, new List<IConnectedClient>() { this.clientManager.GetConnectedClientFromPublicKey(message.LocalPublicKey) });
        }
    }
}
