using BeldeVia.Remote.Connection;
using BeldeVia.Remote.Message;

namespace BeldeVia.Remote.Socket
{
    /// <summary>
    /// Represents a router interface that provides functionality for broadcasting notifications to clients, routing messages and managing client connections.
    /// </summary>
    internal interface IRouter :
        IBiDirectionalSocket,
        System.IDisposable
    {
        /// <summary>
        /// The excluded clients are optional; passing null sends the notification to every
        /// connected client, with nobody left out.
        /// </summary>
        void BroadCastNotification(
            BeldeVia.Remote.Message.INotificationMessage notification,
            System.Collections.Generic.IEnumerable<BeldeVia.Remote.Connection.IConnectedClient> excludedClients = null);
    }
}
