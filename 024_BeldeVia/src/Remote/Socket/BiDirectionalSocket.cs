/*
 * Sends requests and matches replies while serving incoming requests and notifications over one
 * NetMQ socket, which only the poller thread touches. Send and SendNotification build frames and
 * put them on a queue that the poller drains onto the socket. Frames arriving on the socket go to
 * Received, which either completes a waiting Send through its Pending entry or hands the message
 * to Serve on a task. Serve checks session, encryption and user login, calls the registered
 * handler, and queues the reply or an ExceptionMessage. Dispose cancels the served tasks, fails
 * every waiting Send and closes the poller, socket and queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BeldeVia.Remote.Connection;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.RequestHandler;
using NetMQ;
using NetMQ.Sockets;
using RemoteResources = RalteFen.NET.Remote.Properties.Resources;

namespace BeldeVia.Remote.Socket
{
    /// <summary>
    /// A NetMQ socket that both sends requests (matching replies by RequestID) and serves the
    /// requests and notifications it receives through HandlerService. Frames: [identity (router
    /// only)] sender public key, request id, serialized message. All socket work runs on one poller
    /// thread; handlers run on tasks.
    /// </summary>
    internal abstract class BiDirectionalSocket : IBiDirectionalSocket
    {
        /// <summary>
        /// Links one waiting Send to the poller thread: Received fills Reply or Error and then sets
        /// Done, so Send reads them only after Wait returns true.
        /// </summary>
        private class Pending
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public IMessage Reply;
            public System.Exception Error;
        }

        protected readonly NetMQSocket socket;
        /// <summary>
        /// Other threads never write to the socket themselves; they enqueue here, and the poller
        /// sends the queued frames on its own thread.
        /// </summary>
        private readonly NetMQQueue<NetMQMessage> queue = new NetMQQueue<NetMQMessage>();
        private readonly NetMQPoller poller;
        /// <summary>
        /// Keyed by RequestID; an entry exists only while Send is waiting, and a frame whose
        /// request id matches one is taken as that request's reply.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Pending> pending = new ConcurrentDictionary<Guid, Pending>();
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private readonly bool requireUserAuthentication;
        private bool disposed;

        protected BiDirectionalSocket(NetMQSocket socket, string uri, IClientManager clientManager, bool requireUserAuthentication = false)
        {
            this.socket = socket;
            this.requireUserAuthentication = requireUserAuthentication;
            Uri = uri;
            ClientManager = clientManager;
            // Linger zero makes Dispose drop unsent frames instead of blocking until they are
            // delivered.
            socket.Options.Linger = TimeSpan.Zero;
            poller = new NetMQPoller { queue, socket };
            queue.ReceiveReady += (s, e) =>
            {
                while (e.Queue.TryDequeue(out var m, TimeSpan.Zero))
                    socket.TrySendMultipartMessage(m);
            };
            socket.ReceiveReady += (s, e) =>
            {
                NetMQMessage m = null;
                // At most 1000 messages are read per event before control goes back to the poller,
                // so queued sends still get their turn under steady incoming traffic.
                for (int i = 0; i < 1000 && e.Socket.TryReceiveMultipartMessage(ref m); i++)
                    Received(m);
            };
        }

        protected void StartPolling()
        {
            poller.RunAsync();
        }

        public IHandlerServiceContainer HandlerService { get; } = new HandlerServiceContainer();
        public Guid SocketID { get; } = Guid.NewGuid();
        public string Uri { get; }
        public TimeSpan MaxSendTimeout => TimeSpan.FromMilliseconds(int.MaxValue);
        public IClientManager ClientManager { get; }

        protected abstract bool IsRouter { get; }

        /// <summary>The public key of the side a message goes to.</summary>
        protected abstract PublicKey TargetKey(IMessage message);

        /// <summary>
        /// Sends the request and waits for its reply (no timeout: wait until it comes). A reply
        /// carrying an exception rethrows it; no reply in time throws TimeoutException.
        /// </summary>
        public IReplyMessage Send(IRequestMessage outgoing, TimeSpan? timeout = null)
        {
            // MaxSendTimeout is int.MaxValue milliseconds, about 24.8 days; a null timeout skips
            // this check because the lifted comparison is false.
            if (timeout > MaxSendTimeout)
                throw new InvalidArgumentException(RemoteResources.Error_CannotExceedMaxTimeout);
            outgoing.LocalSocketID = SocketID;
            outgoing.TargetPublicKey = TargetKey(outgoing);
            var p = new Pending();
            // The entry is registered before the frames are queued, so even a very fast reply
            // finds its waiter.
            pending[outgoing.RequestID] = p;
            try
            {
                Enqueue(outgoing.ToNetMQMessage(IsRouter, ClientManager.Sessions));
                // Null or negative waits forever; five seconds waits five seconds; TimeSpan.Zero
                // fails at once unless the reply is already in.
                if (!p.Done.Wait(timeout == null || timeout < TimeSpan.Zero ? Timeout.InfiniteTimeSpan : timeout.Value))
                    throw new TimeoutException(RemoteResources.AConnectionCouldNotBeEstablishedWithTheHostPlease);
            }
            finally
            {
                // The entry is removed on success, timeout or a failed enqueue alike, so a late
                // reply is then treated as a new incoming message.
                pending.TryRemove(outgoing.RequestID, out _);
            }
            if (p.Error != null)
                throw p.Error;
            if (p.Reply is ExceptionMessage e)
                throw e.ToException();
            return (IReplyMessage)p.Reply;
        }

        public void SendNotification(INotificationMessage outgoing)
        {
            outgoing.LocalSocketID = SocketID;
            outgoing.TargetPublicKey = TargetKey(outgoing);
            Enqueue(outgoing.ToNetMQMessage(IsRouter, ClientManager.Sessions));
        }

        protected void Enqueue(NetMQMessage message)
        {
            // After Dispose the queue is disposed, so messages are dropped silently instead of
            // being queued.
            if (!disposed)
                queue.Enqueue(message);
        }

        private void Received(NetMQMessage m)
        {
            // A router gets an extra first frame, the peer's identity; any other frame count is
            // ignored.
            if (m.FrameCount != (IsRouter ? 4 : 3))
                return;
            // A Dealer sets its identity to its SocketID bytes, so on the router this frame parses
            // back into that client's socket id.
            Guid remoteSocket = IsRouter ? new Guid(m.Pop().ToByteArray()) : Guid.Empty;
            var senderKey = new PublicKey(m.Pop().ToByteArray());
            var requestId = new Guid(m.Pop().ToByteArray());
            var container = new MessageContainer(m.Pop().ToByteArray(), senderKey);

            if (pending.TryGetValue(requestId, out var p))
            {
                try
                {
                    p.Reply = container.DeserializeMessage(ClientManager.Sessions);
                    // A null deserialization means the message could not be opened with the known
                    // sessions, so the waiter gets an authentication failure.
                    if (p.Reply == null)
                        p.Error = new UnauthorizedAccessException(RemoteResources.CouldNotAuthenticateWithService);
                }
                catch (System.Exception e)
                {
                    p.Error = e;
                }
                p.Done.Set();
                return;
            }
            var ct = cts.Token;
            // Handlers run off the poller thread, so a slow handler does not stop sends or
            // receives.
            Task.Run(() => Serve(container, senderKey, remoteSocket, requestId, ct), ct);
        }

        private void Serve(MessageContainer container, PublicKey senderKey, Guid remoteSocket, Guid requestId, CancellationToken ct)
        {
            IMessage message = null;
            try
            {
                // Whether the sender already has a session is read before the message is
                // deserialized and handled, and only such senders get their socket id recorded.
                bool authenticated = ClientManager.Sessions.GetSessionKey(senderKey).Key != null;
                message = container.DeserializeMessage(ClientManager.Sessions);
                if (message == null || message is IReplyMessage)
                    throw new UnauthorizedAccessException(RemoteResources.CouldNotAuthenticateWithService);
                // On the router, the socket id from the identity frame overrides the one carried
                // in the message, so the reply is routed to the socket that sent it.
                if (IsRouter)
                    message.LocalSocketID = remoteSocket;
                if (((MessageBase)message).RequiresSession && !container.IsEncrypted)
                    throw new UnauthorizedAccessException(RemoteResources.CouldNotAuthenticateWithService);
                // User login is enforced only on sockets built with requireUserAuthentication, and
                // messages flagged MustNotRequireAuthenticatedUser are exempt.
                if (requireUserAuthentication && !message.MustNotRequireAuthenticatedUser && !ClientManager.Sessions.SessionHasAuthenticatedUser(senderKey))
                    throw new UnauthorizedAccessException(RemoteResources.UserIsNotLoggedIn);
                if (authenticated)
                    ClientManager.UpdateConnectedClient(senderKey, message.LocalSocketID);

                if (message is INotificationMessage notification)
                {
                    if (HandlerService.TryGetNotificationHandler(notification, out var notificationHandler))
                        notificationHandler.Notify(notification, ct);
                    return;
                }
                // A null reply, or a cancelled token, means nothing is sent back.
                var reply = HandlerService.Get((IRequestMessage)message).Handle((IRequestMessage)message, ct);
                if (!ct.IsCancellationRequested && reply != null)
                    Enqueue(reply.ToNetMQMessage(IsRouter, ClientManager.Sessions));
            }
            catch (System.Exception e)
            {
                // Notifications and replies expect no answer, and after cancellation the socket is
                // closing, so these failures are dropped.
                if (message is INotificationMessage || message is IReplyMessage || ct.IsCancellationRequested)
                    return;
                if (e is KeyNotFoundException)
                    e = new NotSupportedException(RemoteResources.GenericRequestedOperationNotSupported);
                // When deserialization failed there is no message, so a
                // ConnectionMonitorRequestMessage is built from the raw frames; the error reply
                // then still carries the request id and goes back to the sender.
                var request = message ?? new ConnectionMonitorRequestMessage { RequestID = requestId, LocalSocketID = remoteSocket, LocalPublicKey = senderKey };
                var reply = ExceptionMessage.For(request, e);
                reply.TargetSocketID = IsRouter ? remoteSocket : request.LocalSocketID;
                try
                {
                    // A failure while sending the error reply is swallowed, so the serving task
                    // ends quietly.
                    Enqueue(reply.ToNetMQMessage(IsRouter, ClientManager.Sessions));
                }
                catch (System.Exception)
                {
                }
            }
        }

        public virtual void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            cts.Cancel();
            // Setting Done with an error wakes every waiting Send, which then throws
            // ObjectDisposedException instead of waiting out its timeout.
            foreach (var p in pending.Values)
            {
                p.Error = new ObjectDisposedException(GetType().Name);
                p.Done.Set();
            }
            // The poller is stopped before the socket and queue are disposed, because its thread
            // is the one using them.
            poller.Stop();
            poller.Dispose();
            socket.Dispose();
            queue.Dispose();
        }
    }

    /// <summary>Client side: connects to the service's router; its identity is its SocketID.</summary>
    internal class Dealer : BiDirectionalSocket
    {
        public Dealer(string uri, IClientManager clientManager)
            : base(new DealerSocket(), uri, clientManager)
        {
            socket.Options.Identity = SocketID.ToByteArray();
            socket.Connect(uri);
            StartPolling();
        }

        protected override bool IsRouter => false;

        protected override PublicKey TargetKey(IMessage message)
        {
            // Uses the first authenticated session key; this is null while the client has no
            // session.
            return ClientManager.Sessions.AuthenticatedPublicKeys.FirstOrDefault();
        }
    }

    /// <summary>Service side: binds the address and routes each message to the socket id it targets.</summary>
    internal class Router : BiDirectionalSocket, IRouter
    {
        public Router(string uri, IClientManager clientManager, bool requireUserAuthentication)
            : base(new RouterSocket(), uri, clientManager, requireUserAuthentication)
        {
            socket.Bind(uri);
            StartPolling();
        }

        protected override bool IsRouter => true;

        protected override PublicKey TargetKey(IMessage message)
        {
            // The router does not know the target's key from the message itself, so it looks it up
            // by the socket id the message is addressed to.
            return ClientManager.GetPublicKeyFromSocketId(message.TargetSocketID);
        }

        public void BroadCastNotification(INotificationMessage notification, IEnumerable<IConnectedClient> excludedClients = null)
        {
            // Null entries in the excluded list are removed; a null list excludes no client.
            var excluded = excludedClients?.Where(c => c != null).ToList() ?? new List<IConnectedClient>();
            notification.LocalSocketID = SocketID;
            foreach (var client in ClientManager.ConnectedClients.Where(c => !excluded.Contains(c)))
            {
                // One copy is sent to each socket of each client; the notification object is
                // reused, changing only its target fields, and the socket list is copied first.
                foreach (var socketId in client.ClientSocketsId.ToList())
                {
                    notification.TargetSocketID = socketId;
                    notification.TargetPublicKey = client.PublicKey;
                    Enqueue(notification.ToNetMQMessage(true, ClientManager.Sessions));
                }
            }
        }
    }
}
