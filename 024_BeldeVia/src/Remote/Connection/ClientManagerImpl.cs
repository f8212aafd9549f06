/*
 * Tracks remote peers, their session keys and the link to a server. ClientManager keeps one record
 * per public key, refreshed by UpdateConnectedClient and pruned by a timer, and arbitrates
 * workspace locks between those records. KeyExchangeSessionManager derives a per-peer session key
 * by Diffie-Hellman from its own random exponent; MessageContainer looks that key up to encrypt.
 * ConnectionMonitor runs a background loop that polls an IServerIdRequester and turns the answers
 * into timeout, recovery and server-change events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Socket;

namespace BeldeVia.Remote.Connection
{
    internal class ConnectedClient : IConnectedClient
    {
        /// <summary>
        /// One client may own several sockets. Ids are added on each update and leave only when the
        /// whole record expires.
        /// </summary>
        public HashSet<Guid> ClientSocketsId { get; } = new HashSet<Guid>();
        public PublicKey PublicKey { get; set; }
        public HashSet<string> LockedWorkspaces { get; } = new HashSet<string>();
        /// <summary>
        /// UTC time of the last UpdateConnectedClient for this key; written and read under
        /// ClientManager's sync lock.
        /// </summary>
        internal DateTime LastSeen;
    }

    /// <summary>
    /// Clients are known by public key; each message from a key refreshes it, and a client not heard
    /// of for ExpirationTime is dropped with its workspace locks (ClientDisconnected).
    /// </summary>
    internal class ClientManager : IClientManager
    {
        /// <summary>
        /// Guards clients and every record's socket and lock sets. Events are raised only after it
        /// is released.
        /// </summary>
        private readonly object sync = new object();
        private readonly Dictionary<PublicKey, ConnectedClient> clients = new Dictionary<PublicKey, ConnectedClient>();
        private readonly System.Timers.Timer expirationTimer;

        public ClientManager(ISessionKeyManager sessions, TimeSpan? expirationTime = null)
        {
            Sessions = sessions;
            ExpirationTime = expirationTime ?? TimeSpan.FromSeconds(15);
            // Expiry is checked five times per ExpirationTime, and at least every 100 ms. The
            // default 15 s gives a 3000 ms interval, so a silent client is dropped between 15 and
            // about 18 s after its last update.
            expirationTimer = new System.Timers.Timer(Math.Max(100, ExpirationTime.TotalMilliseconds / 5));
            // Elapsed fires on a thread-pool thread, so RemoveExpiredClients takes sync itself.
            expirationTimer.Elapsed += (s, e) => RemoveExpiredClients();
            expirationTimer.Start();
        }

        public event EventHandler<IConnectedClient> ClientConnected;
        public event EventHandler<IConnectedClient> ClientDisconnected;

        public TimeSpan ExpirationTime { get; }
        public ISessionKeyManager Sessions { get; }

        public int ClientCount
        {
            get { lock (sync) return clients.Count; }
        }

        public IEnumerable<IConnectedClient> ConnectedClients
        {
            // Returns a copied list, so callers can enumerate it while other threads add or remove
            // clients.
            get { lock (sync) return clients.Values.ToList(); }
        }

        public PublicKey GetPublicKeyFromSocketId(Guid socketId)
        {
            return GetConnectedClientFromSocketId(socketId)?.PublicKey;
        }

        public IConnectedClient UpdateConnectedClient(PublicKey publicKey, Guid socketId)
        {
            ConnectedClient client;
            bool added = false;
            lock (sync)
            {
                if (!clients.TryGetValue(publicKey, out client))
                {
                    // An unknown key gets a fresh record, so ClientConnected fires once per key
                    // until that record expires.
                    clients.Add(publicKey, client = new ConnectedClient { PublicKey = publicKey });
                    added = true;
                }
                client.ClientSocketsId.Add(socketId);
                client.LastSeen = DateTime.UtcNow;
            }
            // Raised outside the lock, so a slow handler does not stall other threads waiting on
            // sync.
            if (added)
                ClientConnected?.Invoke(this, client);
            return client;
        }

        public IConnectedClient GetConnectedClientFromPublicKey(PublicKey pubKey)
        {
            lock (sync)
                return pubKey != null && clients.TryGetValue(pubKey, out var client) ? client : null;
        }

        public IConnectedClient GetConnectedClientFromSocketId(Guid socketId)
        {
            // Linear scan over all records; the first record holding the socket id is returned.
            lock (sync)
                return clients.Values.FirstOrDefault(c => c.ClientSocketsId.Contains(socketId));
        }

        public bool TryLockWorkspace(string workspaceName, IConnectedClient client)
        {
            lock (sync)
            {
                // A null client cannot lock. A workspace already held by this same client counts
                // as free, so relocking it returns true again.
                if (client == null || IsWorkspaceLocked(workspaceName, client))
                    return false;
                client?.LockedWorkspaces.Add(workspaceName);
                return true;
            }
        }

        public bool IsWorkspaceLocked(string workspaceName, IConnectedClient client)
        {
            // Only locks held by other records count; the caller's own locks never make this true.
            lock (sync)
                return clients.Values.Any(c => c != client && c.LockedWorkspaces.Contains(workspaceName));
        }

        public bool UnlockWorkspace(string workspaceName, IConnectedClient client)
        {
            // Removes only this client's hold. Returns false when the client is null or did not
            // hold the workspace.
            lock (sync)
                return client != null && client.LockedWorkspaces.Remove(workspaceName);
        }

        private void RemoveExpiredClients()
        {
            List<ConnectedClient> expired;
            lock (sync)
            {
                // Example: with 15 s expiry, a client last seen 16 s ago is collected, and one
                // seen 14 s ago waits for a later tick. Its lock set leaves with it, which frees
                // those workspaces for other clients.
                expired = clients.Values.Where(c => DateTime.UtcNow - c.LastSeen > ExpirationTime).ToList();
                foreach (var c in expired)
                    clients.Remove(c.PublicKey);
            }
            foreach (var c in expired)
                ClientDisconnected?.Invoke(this, c);
        }

        public void Dispose()
        {
            expirationTimer.Dispose();
        }
    }

    /// <summary>
    /// Diffie-Hellman key exchange (2048-bit MODP group of RFC 3526): each side publishes g^x mod p;
    /// the session key shared with a peer is SHA-256 of the common secret.
    /// </summary>
    internal class KeyExchangeSessionManager : ISessionKeyManager
    {
        /// <summary>
        /// The leading zero digits keep the value positive, because HexNumber parsing reads a set
        /// top bit as a sign.
        /// </summary>
        private static readonly BigInteger Prime = BigInteger.Parse("00FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3BE39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA051015728E5A8AACAA68FFFFFFFFFFFFFFFF", NumberStyles.HexNumber);
        private readonly BigInteger privateKey;
        private readonly ConcurrentDictionary<PublicKey, SessionKey> sessions = new ConcurrentDictionary<PublicKey, SessionKey>();
        private readonly ConcurrentDictionary<PublicKey, string> users = new ConcurrentDictionary<PublicKey, string>();

        public KeyExchangeSessionManager()
        {
            // Takes 33 random bytes and clears the last one. BigInteger reads little-endian two's
            // complement, so a zero top byte gives a non-negative exponent of up to 256 bits.
            var bytes = new byte[33];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            bytes[32] = 0;
            privateKey = new BigInteger(bytes);
            // The public value is 2^x mod p, stored as the little-endian bytes of
            // BigInteger.ToByteArray.
            LocalPublicKey = new PublicKey(BigInteger.ModPow(2, privateKey, Prime).ToByteArray());
        }

        public PublicKey LocalPublicKey { get; }

        public IEnumerable<PublicKey> AuthenticatedPublicKeys => sessions.Keys.ToList();

        public void StartSession(PublicKey authenticatedPublicKey)
        {
            // Peer bytes are read in the same little-endian layout as LocalPublicKey, so a set top
            // bit gives a negative value, which the check below rejects.
            var peer = new BigInteger(authenticatedPublicKey.Key);
            // Rejects values below 2 and from p−1 up. A peer value of 1 gives a secret of 1 for
            // any exponent, and p−1 gives only 1 or p−1, so such keys would yield a predictable
            // secret.
            if (peer <= 1 || peer >= Prime - 1)
                throw new ArgumentException("invalid public key");
            using (var sha = SHA256.Create())
                sessions[authenticatedPublicKey] = new SessionKey(sha.ComputeHash(BigInteger.ModPow(peer, privateKey, Prime).ToByteArray()));
        }

        public SessionKey GetSessionKey(PublicKey authenticatedPublicKey)
        {
            // A missing session gives default(SessionKey), whose Key is null; MessageContainer
            // tests for that null.
            return authenticatedPublicKey != null && sessions.TryGetValue(authenticatedPublicKey, out var key) ? key : default(SessionKey);
        }

        public void AssignSessionToUser(PublicKey authenticatedPublicKey, string authenticatedUserIdentity)
        {
            // Kept apart from sessions: a user can be assigned to a key that has no session, and
            // Dispose clears both maps.
            users[authenticatedPublicKey] = authenticatedUserIdentity;
        }

        public bool SessionHasAuthenticatedUser(PublicKey authenticatedPublicKey)
        {
            return authenticatedPublicKey != null && users.ContainsKey(authenticatedPublicKey);
        }

        public void Dispose()
        {
            sessions.Clear();
            users.Clear();
        }
    }

    /// <summary>
    /// Polls the server id: every DefaultWaitTime while connected, every DisconnectedWaitTime once a
    /// poll went unanswered (ServerTimedOut); an answer then gives ServerConnectionRecovered, or
    /// ServerHasChanged when another server answers. The event argument is the socket's address.
    /// </summary>
    internal class ConnectionMonitor : IConnectionMonitor
    {
        private readonly string uri;
        private readonly IServerIdRequester requester;
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private Task task;
        private Guid? serverId;

        public ConnectionMonitor(IBiDirectionalSocket socket, IServerIdRequester requester) : this(socket.Uri, requester)
        {
        }

        /// <summary>Reports events with uri as the server's address (HTTP has no socket).</summary>
        public ConnectionMonitor(string uri, IServerIdRequester requester)
        {
            this.uri = uri;
            this.requester = requester;
        }

        public TimeSpan DefaultWaitTime { get; internal set; } = TimeSpan.FromSeconds(5);
        public TimeSpan DisconnectedWaitTime { get; internal set; } = TimeSpan.FromSeconds(1);
        public bool IsRunning => task != null && !task.IsCompleted;

        public event EventHandler<string> ServerHasChanged;
        public event EventHandler<string> ServerConnectionRecovered;
        public event EventHandler<string> ServerTimedOut;

        public void Start()
        {
            if (IsRunning)
                return;
            // The first poll runs on the caller's thread, blocking up to DefaultWaitTime, and
            // records the id that later answers are compared with.
            serverId = Poll();
            // LongRunning gives the loop its own thread, since it spends its life blocked in waits
            // and polls.
            task = Task.Factory.StartNew(Run, TaskCreationOptions.LongRunning);
        }

        private Guid? Poll()
        {
            try
            {
                // Any exception counts the same as a missed answer.
                return requester.ServerId(DefaultWaitTime);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private void Run()
        {
            bool connected = true;
            // WaitOne returns true once cts is cancelled, which ends the loop. Otherwise it times
            // out after DefaultWaitTime while connected, or DisconnectedWaitTime after a timeout.
            while (!cts.Token.WaitHandle.WaitOne(connected ? DefaultWaitTime : DisconnectedWaitTime))
            {
                var id = Poll();
                // Poll can block for up to DefaultWaitTime; checking here stops a Dispose made
                // during that wait from being followed by events.
                if (cts.IsCancellationRequested)
                    return;
                if (id == null)
                {
                    // ServerTimedOut fires only for the first missed poll of an outage.
                    if (connected)
                        ServerTimedOut?.Invoke(this, uri);
                    connected = false;
                }
                else if (serverId != null && id != serverId)
                {
                    // A different id answered, and it becomes the new reference whether or not an
                    // outage was flagged. If Start's poll got no answer, serverId is still null,
                    // so this branch is skipped until recovery sets it.
                    serverId = id;
                    connected = true;
                    ServerHasChanged?.Invoke(this, uri);
                }
                else if (!connected)
                {
                    // The server answers again after a timeout. This is also where serverId is
                    // first set when Start's poll failed.
                    serverId = id;
                    connected = true;
                    ServerConnectionRecovered?.Invoke(this, uri);
                }
            }
        }

        public void Dispose()
        {
            // Cancel wakes the wait at once, but a poll already running may take up to
            // DefaultWaitTime, so the wait is bounded to 10 s.
            cts.Cancel();
            task?.Wait(TimeSpan.FromSeconds(10));
        }
    }
}
