/*
 * Declares the internal contracts of the remoting layer, grouped by namespace. A request message
 * goes out through a bidirectional socket's Send and comes back as a reply. On the receiving side,
 * the handler container maps the request's type to an IRequestHandler whose Handle produces that
 * reply. Notifications travel the same socket but return nothing, and their handlers are looked up
 * separately. Images travel inside serialization contexts, which can read stream data back through
 * IStreamRequester.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BeldeVia.Remote.Connection;
using BeldeVia.Remote.ImageSerialization;
using NetMQ;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.RequestHandler;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Socket;

namespace BeldeVia.Remote.Message
{
    internal interface IMessageContainer
    {
        byte[] SerializedMessage { get; set; }
        /// <summary>
        /// Both serialization directions take the session key lookup as an argument, so the caller
        /// supplies it on every call instead of the container holding it.
        /// </summary>
        void SerializeMessage(ISessionKeyManager sessionKeyLookup);
        IMessage DeserializeMessage(ISessionKeyManager sessionKeyLookup);
    }

    internal interface IMessage : IDisposable
    {
        Guid LocalSocketID { get; set; }
        Guid RequestID { get; set; }
        Guid TargetSocketID { get; set; }
        PublicKey LocalPublicKey { get; set; }
        PublicKey TargetPublicKey { get; set; }

        IMessageContainer MessageContainer { get; }
        NetMQMessage ToNetMQMessage(bool includeSocketID, ISessionKeyManager sessionKeyLookup);
        bool MustNotRequireAuthenticatedUser { get; }
    }

    /// <summary>
    /// Because this extends IReplyMessage, an exception can be returned anywhere a reply is
    /// expected, such as from Handle or Send.
    /// </summary>
    internal interface IExceptionMessage : IReplyMessage
    {
        string What { get; set; }
        Type ExceptionType { get; set; }
    }

    internal interface IRequestMessage : IMessage
    {
        IReplyMessage GenerateReply();
    }
}

namespace BeldeVia.Remote.RequestHandler
{
    internal interface IHandlerServiceContainer
    {
        /// <summary>
        /// Request handlers can be fetched by generic type, by message instance or by runtime Type.
        /// </summary>
        IRequestHandler Get<T>() where T : IRequestMessage;
        void Add<T>(IRequestHandler requestHandler) where T : IRequestMessage;
        IRequestHandler Get(IRequestMessage message);
        IRequestHandler Get(Type t);
        void Add<T>(INotificationHandler notificationHandler) where T : INotificationMessage;
        /// <summary>
        /// The Try form lets a missing notification handler be reported through the return value.
        /// </summary>
        bool TryGetNotificationHandler(INotificationMessage message, out INotificationHandler handler);
    }

    internal interface INotificationHandler
    {
        void Notify(INotificationMessage message, CancellationToken ct);
    }

    internal interface IRequestHandler
    {
        IReplyMessage Handle(IRequestMessage message, CancellationToken ct);
    }
}

namespace BeldeVia.Remote.Socket
{
    internal interface IBiDirectionalSocket : IDisposable
    {
        IHandlerServiceContainer HandlerService { get; }
        Guid SocketID { get; }
        string Uri { get; }

        TimeSpan MaxSendTimeout { get; }
        IClientManager ClientManager { get; }
        /// <summary>
        /// Send returns the reply to the request, while SendNotification returns nothing; timeout
        /// is nullable and defaults to null.
        /// </summary>
        IReplyMessage Send(IRequestMessage outgoing, TimeSpan? timeout = null);
        void SendNotification(INotificationMessage outgoing);
    }
}

namespace BeldeVia.Remote.Requester
{
    internal interface IAuthenticationRequester
    {
        IList<Guid> SocketsToAuthenticate { get; }
        bool AuthenticateWithDestination(Guid? targetSocketID = null);
        bool DemandDestinationAuthenticatesWithUs(Guid? targetSocketID = null);
    }

    internal interface IServerIdRequester
    {
        Guid? ServerId(TimeSpan? timeout);
    }

    internal interface IStreamRequester
    {
        long Length(Guid ownerSocket, Guid streamId);
        /// <summary>
        /// Follows the buffer, offset and count shape of Stream.Read, with the owner socket and
        /// stream ID naming which stream to read.
        /// </summary>
        int Read(byte[] buffer, int offset, int count, Guid ownerSocket, Guid streamId);
        void Close(Guid ownerSocket, Guid streamId);
    }
}

namespace BeldeVia.Remote.ImageSerialization
{
    internal interface IImageSerializationContextFactory
    {
        IImageSerializationContext CreateImageSerializationContext(IImage image, Stream.IOutgoingStreamService streamService, Guid hostId);
    }

    internal interface IImageSerializationContext
    {
        /// <summary>
        /// The requester is passed in so the context can read stream data when rebuilding the
        /// image.
        /// </summary>
        IImage GetImage(IImageFactory factory, IStreamRequester requester);
    }
}

namespace BeldeVia.Remote.Connection
{
    /// <summary>
    /// Monitors the immutable ID of the remote server, to report when the remote server changes
    /// and can also reconnect to restore cut session
    /// </summary>
    public interface IConnectionMonitor : IDisposable
    {
        TimeSpan DefaultWaitTime { get; }
        TimeSpan DisconnectedWaitTime { get; }
        bool IsRunning { get; }
        void Start();
        event EventHandler<string> ServerHasChanged;
        event EventHandler<string> ServerConnectionRecovered;
        event EventHandler<string> ServerTimedOut;
    }
}
