/*
 * Message classes exchanged between remote peers, and how each one becomes NetMQ frames. Request
 * types name their reply type, and GenerateReply builds that reply with the request id and with
 * sockets and public keys swapped, so it travels back to the sender. RequiresSession decides
 * between clear and encrypted transport in MessageContainer; the handshake, service-info and
 * monitoring messages set it to false so they work before a session exists. Values of any type
 * cross as TypedValue entries through private JSON properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Remote.Connection;
using BeldeVia.Remote.CustomPropertiesSerialization;
using NetMQ;
using Newtonsoft.Json;

namespace BeldeVia.Remote.Message
{
    using Exception = System.Exception;

    internal interface IReplyMessage : IMessage
    {
    }

    internal interface INotificationMessage : IMessage
    {
    }

    /// <summary>
    /// Base of every message: routing fields travel in plain frames, the rest as JSON in the container.
    /// </summary>
    internal abstract class MessageBase : IMessage
    {
        public Guid LocalSocketID { get; set; }
        /// <summary>
        /// Each new message gets its own id; replies and exception messages copy the request's id
        /// so the requester can match them.
        /// </summary>
        public Guid RequestID { get; set; } = Guid.NewGuid();
        public Guid TargetSocketID { get; set; }
        /// <summary>
        /// Not serialized. DeserializeMessage sets it from the receiver's point of view; on
        /// sending, TargetPublicKey selects the session key.
        /// </summary>
        [JsonIgnore] public PublicKey LocalPublicKey { get; set; }
        [JsonIgnore] public PublicKey TargetPublicKey { get; set; }
        [JsonIgnore] public IMessageContainer MessageContainer { get; private set; }
        [JsonIgnore] public virtual bool MustNotRequireAuthenticatedUser => false;

        /// <summary>False for the messages exchanged before or outside a session (sent in clear).</summary>
        [JsonIgnore] internal virtual bool RequiresSession => true;

        public NetMQMessage ToNetMQMessage(bool includeSocketID, ISessionKeyManager sessionKeyLookup)
        {
            // Serializing first means a missing session throws before any frame is built. The
            // container is kept on the message.
            MessageContainer = new MessageContainer(this);
            MessageContainer.SerializeMessage(sessionKeyLookup);
            var msg = new NetMQMessage();
            // Frames, in order: the optional 16-byte target socket id, this side's public key, the
            // request id, then the container bytes.
            if (includeSocketID)
                msg.Append(TargetSocketID.ToByteArray());
            msg.Append(sessionKeyLookup.LocalPublicKey.Key);
            msg.Append(RequestID.ToByteArray());
            msg.Append(MessageContainer.SerializedMessage);
            return msg;
        }

        public virtual void Dispose()
        {
        }
    }

    internal abstract class RequestMessage<TReply> : MessageBase, IRequestMessage where TReply : MessageBase, IReplyMessage, new()
    {
        public IReplyMessage GenerateReply()
        {
            // The reply's addressing is the request's with both sides swapped. Its TargetPublicKey
            // is the request's LocalPublicKey, which the receiver set to the sender's key.
            return new TReply { RequestID = RequestID, TargetSocketID = LocalSocketID, LocalSocketID = TargetSocketID, TargetPublicKey = LocalPublicKey, LocalPublicKey = TargetPublicKey };
        }
    }

    internal abstract class ReplyMessage : MessageBase, IReplyMessage
    {
    }

    internal class ExceptionMessage : ReplyMessage, IExceptionMessage
    {
        public string What { get; set; }
        public Type ExceptionType { get; set; }
        /// <summary>
        /// With RequiresSession false, an error can be sent back even without a session;
        /// MessageContainer still encrypts it when a key exists.
        /// </summary>
        internal override bool RequiresSession => false;
        public override bool MustNotRequireAuthenticatedUser => true;

        internal static ExceptionMessage For(IMessage request, Exception e)
        {
            return new ExceptionMessage { RequestID = request.RequestID, TargetSocketID = request.LocalSocketID, LocalSocketID = request.TargetSocketID, TargetPublicKey = request.LocalPublicKey, LocalPublicKey = request.TargetPublicKey, What = e.Message, ExceptionType = e.GetType() };
        }

        /// <summary>The exception the remote side threw, rebuilt by type name and message.</summary>
        internal Exception ToException()
        {
            // Only Exception subclasses with a public one-string constructor are recreated, such
            // as InvalidOperationException. Anything else becomes a RemoteException with the same
            // text.
            if (ExceptionType != null && typeof(Exception).IsAssignableFrom(ExceptionType) && ExceptionType.GetConstructor(new[] { typeof(string) }) != null)
                return (Exception)Activator.CreateInstance(ExceptionType, What);
            return new RemoteException(What);
        }
    }

    internal class ServiceInfosRequestMessage : RequestMessage<ServiceInfosReplyMessage>
    {
        internal override bool RequiresSession => false;
        public override bool MustNotRequireAuthenticatedUser => true;
    }

    internal class ServiceInfosReplyMessage : ReplyMessage
    {
        [JsonConverter(typeof(OperatingSystemConverter))] public OperatingSystem OsVersion { get; set; }
        public LibraryTypeEnum LibraryType { get; set; }
        public bool ServiceRequiresUserAuthentication { get; set; }
        public string ServiceResourceID { get; set; }
        internal override bool RequiresSession => false;
        public override bool MustNotRequireAuthenticatedUser => true;
    }

    /// <summary>
    /// A call of an ILibraryAccess method: MethodName is "interface full name.method", Parameters hold
    /// (value, declared type) pairs in parameter order.
    /// </summary>
    internal class LibraryAccessRequestMessage : RequestMessage<LibraryAccessReplyMessage>
    {
        public string MethodName { get; set; }
        /// <summary>
        /// Not serialized directly; SerializedParameters carries it instead.
        /// </summary>
        [JsonIgnore] public List<Tuple<object, Type>> Parameters { get; set; } = new List<Tuple<object, Type>>();

        /// <summary>
        /// Replace makes Json.NET assign a new list through the setter. With reuse it would fill
        /// the throwaway list the getter builds, and Parameters would stay empty.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        private List<TypedValue> SerializedParameters
        {
            get => Parameters.Select(p => TypedValue.From(p.Item1, p.Item2)).ToList();
            // Rebuilds each pair from its TypedValue, keeping parameter order: the value with its
            // run-time type, plus the declared type.
            set => Parameters = value.Select(v => Tuple.Create(v.GetValue(), v.DeclaredType)).ToList();
        }
    }

    internal class LibraryAccessReplyMessage : ReplyMessage
    {
        [JsonIgnore] public object Result { get; set; }
        public Type ResultType { get; set; }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        private TypedValue SerializedResult
        {
            get => TypedValue.From(Result, ResultType);
            // A null TypedValue leaves Result null.
            set => Result = value?.GetValue();
        }
    }

    internal class StreamRequestMessage : RequestMessage<StreamReplyMessage>
    {
        public enum RequestType
        {
            Read,
            Length,
            Close
        }

        public Guid StreamId { get; set; }
        public RequestType Method { get; set; }
        public int ByteCount { get; set; }
    }

    internal class StreamReplyMessage : ReplyMessage
    {
        public byte[] Data { get; set; }
        public int ReadCount { get; set; }
        public long Length { get; set; }
    }

    /// <summary>Sent in clear, so a service that comes back (or another one) still answers.</summary>
    internal class ConnectionMonitorRequestMessage : RequestMessage<ConnectionMonitorReplyMessage>
    {
        internal override bool RequiresSession => false;
        public override bool MustNotRequireAuthenticatedUser => true;
    }

    internal class ConnectionMonitorReplyMessage : ReplyMessage
    {
        public Guid ServerId { get; set; }
        internal override bool RequiresSession => false;
        public override bool MustNotRequireAuthenticatedUser => true;
    }

    /// <summary>
    /// Inherits RequiresSession true, so a notification is always encrypted; without a session for
    /// its TargetPublicKey, serialization throws.
    /// </summary>
    internal class WorkspaceNotificationMessage : MessageBase, INotificationMessage
    {
        public enum NotificationTypeEnum
        {
            WorkspacesPropertyChangedNotification,
            WorkspaceListChangedNotification
        }

        public NotificationTypeEnum NotificationType { get; set; }
        public Dictionary<string, IEnumerable<string>> WorkspacesProperties { get; set; }
    }

    /// <summary>
    /// Key exchange: the sender's public key (signed by its dongle when Signature is set) and the
    /// sockets the receiver must bind to it. Demand asks the receiver to authenticate back.
    /// </summary>
    internal class AuthenticationRequestMessage : RequestMessage<AuthenticationReplyMessage>
    {
        public bool Demand { get; set; }
        public byte[] PublicKey { get; set; }
        public byte[] Signature { get; set; }
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public byte[] SerialPublicKey { get; set; }
        public List<Guid> SocketsToAuthenticate { get; set; } = new List<Guid>();
        internal override bool RequiresSession => false;
        public override bool MustNotRequireAuthenticatedUser => true;
    }

    internal class AuthenticationReplyMessage : ReplyMessage
    {
        public bool Success { get; set; }
        internal override bool RequiresSession => false;
        public override bool MustNotRequireAuthenticatedUser => true;
    }

    /// <summary>
    /// Keeps RequiresSession true, so the AccessToken travels only encrypted, and a session with
    /// the target must exist before it is sent.
    /// </summary>
    internal class UserAuthenticationRequestMessage : RequestMessage<UserAuthenticationReplyMessage>
    {
        public string AccessToken { get; set; }
        public override bool MustNotRequireAuthenticatedUser => true;
    }

    internal class UserAuthenticationReplyMessage : ReplyMessage
    {
        public bool Success { get; set; }
        public override bool MustNotRequireAuthenticatedUser => true;
    }

    /// <summary>
    /// Service informations as sent over HTTP (JSON data contract) and as handed to the ZMQ client.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ServiceInfos : IServiceInfos
    {
        /// <summary>
        /// OS is plain text here, unlike the OperatingSystem object in ServiceInfosReplyMessage.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public string OS { get; set; }
        [System.Runtime.Serialization.DataMember] public LibraryTypeEnum ServiceType { get; set; }
        [System.Runtime.Serialization.DataMember] public bool ServiceRequiresUserAuthentication { get; set; }
        [System.Runtime.Serialization.DataMember] public bool ServiceRunsInTheCloud { get; set; }
        [System.Runtime.Serialization.DataMember] public string ServiceResourceID { get; set; }
        [System.Runtime.Serialization.DataMember] public Guid ServerID { get; set; }
    }
}
