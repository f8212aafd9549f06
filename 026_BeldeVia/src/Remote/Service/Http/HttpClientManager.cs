using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;

namespace BeldeVia.Remote.Service.Http
{
    /// <summary>
    /// Tracks HTTP clients in a MemoryCache keyed by the client ID's string form. A client expires
    /// once UpdateConnectedClient stops touching it for ExpirationTime, and expiry raises
    /// ClientDisconnected.
    /// </summary>
    class HttpClientManager : IHttpClientManager
    {
        /// <summary>
        /// Used as a sliding expiration, so each cache lookup of a client restarts its 15-second
        /// window.
        /// </summary>
        public TimeSpan ExpirationTime { get; private set; } = TimeSpan.FromSeconds(15);

        MemoryCache connectedClients = new MemoryCache("ConnectedClients");

        /// <summary>
        /// Makes the check-then-add in TryLockWorkspace atomic with respect to the other lock
        /// methods here.
        /// </summary>
        object lockObject = new object();

        /// <summary>
        /// Constructs the HttpClientManager with the given expiration time for cached connected clients
        /// </summary>
        /// <param name="expirationTime">The duration in seconds to keep clients in the cached connected clients list</param>
        public HttpClientManager(TimeSpan? expirationTime = null)
        {
            if (expirationTime.HasValue)
                ExpirationTime = expirationTime.Value;
        }

        /// <summary>
        /// Gets the list of all currently connected clients
        /// </summary>
        public IEnumerable<IHttpConnectedClient> ConnectedClients
        {
            get
            {
                // Copies into a new list, so later cache changes do not alter the returned
                // sequence.
                var result = new List<IHttpConnectedClient>();
                foreach(var item in connectedClients)
                {
                    result.Add(item.Value as IHttpConnectedClient);
                }
                return result;
            }
        }

        public int ClientCount => connectedClients.Count();

        public event EventHandler<IHttpConnectedClient> ClientConnected;
        public event EventHandler<IHttpConnectedClient> ClientDisconnected;

        private void OnClientConnected(IHttpConnectedClient client)
        {
            ClientConnected?.Invoke(this, client);
        }

        private void OnClientDisconnected(IHttpConnectedClient client)
        {
            ClientDisconnected?.Invoke(this, client);
        }

        /// <summary>
        /// Gets the client that is currently holding the lock on a specified workspace
        /// </summary>
        /// <param name="workspaceName">The workspace name</param>
        /// <returns>The client holding lock on the workspace</returns>
        private IHttpConnectedClient GetClientHoldingLock(string workspaceName)
        {
            // With no holder, FirstOrDefault yields a default pair whose Value is null, so this
            // returns null. Locks live on the client objects, so an expired client's locks are no
            // longer found.
            return connectedClients.FirstOrDefault(a => (a.Value as IHttpConnectedClient).LockedWorkspaces.Contains(workspaceName)).Value as IHttpConnectedClient;
        }

        /// <summary>
        /// Tries to lock a workspace on a particular client. Will fail if the client is not connected or the workspace is already locked by another client.
        /// </summary>
        /// <param name="workspaceName">The workspace name</param>
        /// <param name="client">The client</param>
        /// <returns>True if the workspace is succesfuly locked on that client, else false</returns>
        public bool TryLockWorkspace(string workspaceName, IHttpConnectedClient client)
        {
            lock (lockObject)
            {
                //check if we already have the lock. If so, return true right away
                if ((client != null) && (client.LockedWorkspaces.Contains(workspaceName)))
                {
                    return true;
                }

                //check if any client holds the lock already. If so, we can't take it
                if (GetClientHoldingLock(workspaceName) != null)
                    return false;

                //now attempt to lock
                if (client != null)
                {
                    client.LockedWorkspaces.Add(workspaceName);
                }
                else
                {
                    // A null client, for example from an unknown ID in the Guid overloads, never
                    // takes a lock, even on a free workspace.
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Checks if a workspace is locked on any client except a particular client
        /// </summary>
        /// <param name="workspaceName">The workspace name</param>
        /// <param name="client">The client we should not check. If null, checks on all clients.</param>
        /// <returns>True if the workspace is locked on another client other than the specified client</returns>
        public bool IsWorkspaceLocked(string workspaceName, IHttpConnectedClient client)
        {
            lock (lockObject)
            {
                //if we have the lock, return false (answer to "is the workspace locked on any client except this one")
                if ((client != null) && (client.LockedWorkspaces.Contains(workspaceName)))
                {
                    // The caller's own lock does not count, so this returns false to its holder.
                    return false;
                }

                //now check if another client holds it
                if (GetClientHoldingLock(workspaceName) != null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Unlocks a workspace on a particular client
        /// </summary>
        /// <param name="workspaceName">The workspace name</param>
        /// <param name="client">The client</param>
        /// <returns>True if the workspace could be unlocked</returns>
        public bool UnlockWorkspace(string workspaceName, IHttpConnectedClient client)
        {
            lock(lockObject)
            {
                //if we have the lock, remove it
                if ((client != null)&&(client.LockedWorkspaces.Contains(workspaceName)))
                {
                    if (client != null)
                    {
                        client.LockedWorkspaces.Remove(workspaceName);
                    }
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Updates a connected client ID.
        /// </summary>
        /// <param name="clientID">The client ID</param>
        /// <returns>The connected client</returns>
        public IHttpConnectedClient UpdateConnectedClient(Guid clientID)
        {
            // Get also refreshes the sliding expiration, so calling this acts as a keep-alive for
            // an existing client.
            var result = connectedClients.Get(clientID.ToString()) as IHttpConnectedClient;
            
            if (result == null)
            {
                result = new HttpConnectedClient() { ClientID = clientID };
                // RemovedCallback runs on expiry or removal and raises ClientDisconnected with the
                // removed client.
                connectedClients.Add(clientID.ToString(), result, new CacheItemPolicy() {
                    SlidingExpiration = ExpirationTime,
                    RemovedCallback = item => { OnClientDisconnected(item.CacheItem.Value as IHttpConnectedClient); } });

                OnClientConnected(result);
            }

            return result;      
        }

        public void Dispose()
        {

        }

        #region ITCP

        public bool TryLockWorkspace(string workspaceName, Guid clientId)
        {
            // An unknown or expired ID resolves to null. Locking then fails, IsWorkspaceLocked
            // reports any holder, and unlock returns false.
            return TryLockWorkspace(workspaceName, ConnectedClients.Where(c=>c.ClientID == clientId).FirstOrDefault());
        }

        public bool IsWorkspaceLocked(string workspaceName, Guid clientId)
        {
            return IsWorkspaceLocked(workspaceName, ConnectedClients.Where(c => c.ClientID == clientId).FirstOrDefault());
        }

        public bool UnlockWorkspace(string workspaceName, Guid clientId)
        {
            return UnlockWorkspace(workspaceName, ConnectedClients.Where(c => c.ClientID == clientId).FirstOrDefault());
        }
        #endregion
    }
}
