/*
 * Listens for client disconnects through the client manager. For each workspace the departed
 * client had locked, it broadcasts a workspace notification through the router, and Dispose
 * removes the subscription.
 */
using System.Collections.Generic;
using BeldeVia.Remote.Connection;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Socket;

namespace BeldeVia.Remote.Service.Requester
{
    class ServiceNotifier : IServiceNotifier
    {
        private IRouter router;
        private IClientManager clientManager;

        public ServiceNotifier(IRouter router, IClientManager clientManager)
        {
            this.router = router;
            this.clientManager = clientManager;
            clientManager.ClientDisconnected += ClientManager_ClientDisconnected;
        }

        private void ClientManager_ClientDisconnected(object sender, IConnectedClient e)
        {
            // One message per locked workspace: a client holding three locks triggers three
            // broadcasts, and one holding none sends nothing.
            foreach (var workspaceName in e.LockedWorkspaces)
            {
                var message = new WorkspaceNotificationMessage();

                // fill the workspace properties. The property is arbitrary: anything can work here since the local workspace just need to react on it.
                message.WorkspacesProperties = new Dictionary<string, IEnumerable<string>>();
                message.WorkspacesProperties.Add(workspaceName, new List<string>() { "IsLocked" });
                router.BroadCastNotification(message);
            }
        }

        public void Dispose()
        {
            // Without this, the client manager keeps the notifier reachable and keeps invoking it
            // after disposal.
            clientManager.ClientDisconnected -= ClientManager_ClientDisconnected;
        }
    }
}
