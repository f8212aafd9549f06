/*
 * Sends this side's protocol requests over an IBiDirectionalSocket: the key exchange, the user's
 * access token check, and remote stream reads. DonglelessAuthenticationRequester builds one
 * AuthenticationRequestMessage from the local session public key and SocketsToAuthenticate. A
 * non-demand request first passes through the virtual Sign, which AuthenticationRequester
 * overrides to attach a dongle signature. StreamRequester turns Length, Read and Close into
 * StreamRequestMessages, serving as the IStreamRequester that IncomingStream reads through. Each
 * request waits for its reply up to a fixed time limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Common;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.RequestHandler;
using BeldeVia.Remote.Socket;
using static BeldeVia.Common.Dongle;

namespace BeldeVia.Remote.Requester
{
    /// <summary>
    /// Key exchange without signature: sends our public key and the sockets to bind to it
    /// (AuthenticateWithDestination), or asks the other side to do the same towards us (Demand).
    /// </summary>
    internal class DonglelessAuthenticationRequester : IAuthenticationRequester
    {
        protected readonly IBiDirectionalSocket socket;
        /// <summary>
        /// Each key exchange request waits up to 30 seconds for its reply.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        public DonglelessAuthenticationRequester(IBiDirectionalSocket socket)
        {
            this.socket = socket;
        }

        /// <summary>
        /// These ids are copied into each new message, so the receiver binds them to our key along
        /// with the sending socket. Changing the list later does not touch a message already built.
        /// </summary>
        public IList<Guid> SocketsToAuthenticate { get; } = new List<Guid>();

        public bool AuthenticateWithDestination(Guid? targetSocketID = null)
        {
            // Demand false: we send our key and the receiver starts a session for it if it
            // validates.
            return Request(false, targetSocketID);
        }

        public bool DemandDestinationAuthenticatesWithUs(Guid? targetSocketID = null)
        {
            // Demand true: no signature is added, and the receiver answers by authenticating back
            // to us through its own requester.
            return Request(true, targetSocketID);
        }

        /// <summary>Adds the proof of our identity to the request; false when it cannot be given.</summary>
        protected virtual bool Sign(AuthenticationRequestMessage message)
        {
            // The base adds nothing, so its messages carry a null Signature; the receiving handler
            // accepts that only off Windows or in its dongleless variant.
            return true;
        }

        private bool Request(bool demand, Guid? targetSocketID)
        {
            using (var message = new AuthenticationRequestMessage
            {
                Demand = demand,
                PublicKey = socket.ClientManager.Sessions.LocalPublicKey.Key,
                SocketsToAuthenticate = SocketsToAuthenticate.ToList(),
                TargetSocketID = targetSocketID ?? Guid.Empty
            })
            {
                // Only the non-demand request is signed; if Sign fails, nothing is sent at all.
                if (!demand && !Sign(message))
                    return false;
                try
                {
                    // Only a reply that is an AuthenticationReplyMessage with Success true counts;
                    // a null reply or any other type gives false.
                    return (socket.Send(message, Timeout) as AuthenticationReplyMessage)?.Success == true;
                }
                catch (System.Exception)
                {
                    // A failed send, such as a timeout, is reported as false instead of being
                    // thrown.
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Key exchange whose public key is signed by the local dongle holding productToAuthenticate
    /// (on a service host that is not Windows, where clients skip the dongle check, unsigned).
    /// </summary>
    internal class AuthenticationRequester : DonglelessAuthenticationRequester
    {
        private readonly ProductCode productToAuthenticate;
        private readonly IDongleAuthentication dongleAuthentication = new DigitalSignatureDongleAuthentication();

        public AuthenticationRequester(IBiDirectionalSocket socket, ProductCode productToAuthenticate)
            : base(socket)
        {
            this.productToAuthenticate = productToAuthenticate;
        }

        protected override bool Sign(AuthenticationRequestMessage message)
        {
            // This mirrors the handler's DongleSignatureRequired rule, so a host that is not
            // Windows sends its key unsigned and its own peers accept it.
            if (!AuthenticationRequestHandler.DongleSignatureRequired)
                return true;
            // Without a local dongle for the product the exchange fails before sending.
            var dongle = Dongle.Instance.GetLocalDongleWithProductCode(productToAuthenticate);
            if (dongle == null)
                return false;
            // The dongle signs our public key; the box mask, serial number and serial public key
            // travel with it so the receiver can check the signature against them.
            message.Signature = dongleAuthentication.HashAndSignMessage(message.PublicKey, dongle.Dongle);
            message.BoxMask = dongle.BoxMask;
            message.SerialNumber = dongle.SerialNumber;
            message.SerialPublicKey = dongle.SerialPublicKey;
            // A null signature counts as failure, even though the fields above are already set.
            return message.Signature != null;
        }
    }

    internal class UserAuthenticationRequester
    {
        private readonly IBiDirectionalSocket socket;

        public UserAuthenticationRequester(IBiDirectionalSocket socket)
        {
            this.socket = socket;
        }

        /// <summary>Has the service check the access token; true when it accepts the user.</summary>
        public bool AuthenticateUser(string accessToken)
        {
            // Unlike the key exchange, exceptions from Send are not caught here; the limit is 30
            // seconds.
            using (var message = new UserAuthenticationRequestMessage { AccessToken = accessToken })
                return (socket.Send(message, TimeSpan.FromSeconds(30)) as UserAuthenticationReplyMessage)?.Success == true;
        }
    }

    /// <summary>Reads a stream owned by the other side (ownerSocket) chunk by chunk.</summary>
    internal class StreamRequester : IStreamRequester
    {
        private readonly IBiDirectionalSocket socket;
        /// <summary>
        /// Each chunk, length or close request waits up to 60 seconds.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        public StreamRequester(IBiDirectionalSocket socket)
        {
            this.socket = socket;
        }

        private StreamReplyMessage Request(Guid ownerSocket, Guid streamId, StreamRequestMessage.RequestType method, int count = 0)
        {
            // ByteCount stays 0 for Length and Close.
            using (var message = new StreamRequestMessage { TargetSocketID = ownerSocket, StreamId = streamId, Method = method, ByteCount = count })
                return (StreamReplyMessage)socket.Send(message, Timeout);
        }

        public long Length(Guid ownerSocket, Guid streamId)
        {
            // Every call is one round trip; nothing is cached.
            return Request(ownerSocket, streamId, StreamRequestMessage.RequestType.Length).Length;
        }

        public int Read(byte[] buffer, int offset, int count, Guid ownerSocket, Guid streamId)
        {
            var reply = Request(ownerSocket, streamId, StreamRequestMessage.RequestType.Read, count);
            // Only ReadCount bytes are copied, taken from the start of reply.Data into buffer at
            // offset. For example, count 4096 with ReadCount 1000 fills buffer[offset] through
            // buffer[offset + 999]; a count of zero or less copies nothing.
            if (reply.ReadCount > 0)
                Buffer.BlockCopy(reply.Data, 0, buffer, offset, reply.ReadCount);
            return reply.ReadCount;
        }

        public void Close(Guid ownerSocket, Guid streamId)
        {
            // The reply is discarded; only a thrown exception signals failure.
            Request(ownerSocket, streamId, StreamRequestMessage.RequestType.Close);
        }
    }
}
