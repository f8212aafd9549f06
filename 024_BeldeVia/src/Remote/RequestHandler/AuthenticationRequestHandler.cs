using System;
using System.Linq;
using System.Threading;
using BeldeVia.Remote.Connection;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.Requester;
using static BeldeVia.Common.Dongle;

namespace BeldeVia.Remote.RequestHandler
{
    /// <summary>
    /// Answers key exchange requests: an accepted public key starts a session and binds the sender's
    /// sockets to it; a demand makes us authenticate back to the sender through our requester.
    /// </summary>
    internal class AuthenticationRequestHandler : IRequestHandler
    {
        /// <summary>
        /// Keys are signed on Windows hosts only; clients skip the dongle check for a service on any
        /// other system (see the client's handshake), so such a service exchanges keys unsigned.
        /// </summary>
        internal static bool DongleSignatureRequired => Environment.OSVersion.VersionString.Contains("Windows");

        private readonly IAuthenticationRequester requester;
        private readonly IClientManager clientManager;
        private readonly ProductCode? productToAuthenticate;
        private readonly IDongleAuthentication dongleAuthentication = new DigitalSignatureDongleAuthentication();

        public AuthenticationRequestHandler(IAuthenticationRequester requester, ProductCode productToAuthenticate, IClientManager clientManager)
            : this(requester, clientManager)
        {
            this.productToAuthenticate = productToAuthenticate;
        }

        protected AuthenticationRequestHandler(IAuthenticationRequester requester, IClientManager clientManager)
        {
            this.requester = requester;
            this.clientManager = clientManager;
        }

        protected virtual bool Validate(AuthenticationRequestMessage message)
        {
            if (message.Signature == null)
                return !DongleSignatureRequired;
            return dongleAuthentication.HashMessageAndValidateSignature(message.PublicKey, message.Signature, message.SerialPublicKey, productToAuthenticate.Value, message.BoxMask, message.SerialNumber);
        }

        public IReplyMessage Handle(IRequestMessage m, CancellationToken ct)
        {
            var message = (AuthenticationRequestMessage)m;
            var reply = (AuthenticationReplyMessage)message.GenerateReply();
            if (message.Demand)
            {
                reply.Success = requester.AuthenticateWithDestination(message.LocalSocketID);
            }
            else if (message.PublicKey != null && Validate(message))
            {
                var key = new PublicKey(message.PublicKey);
                clientManager.Sessions.StartSession(key);
                foreach (var socketId in message.SocketsToAuthenticate.Concat(new[] { message.LocalSocketID }).Distinct())
                    clientManager.UpdateConnectedClient(key, socketId);
                reply.Success = true;
            }
            return reply;
        }
    }
}

namespace BeldeVia.RequestHandler
{
    using BeldeVia.Remote.Connection;
    using BeldeVia.Remote.Message;
    using BeldeVia.Remote.Requester;

    /// <summary>The same key exchange, accepting unsigned keys.</summary>
    internal class DonglelessAuthenticationRequestHandler : BeldeVia.Remote.RequestHandler.AuthenticationRequestHandler
    {
        public DonglelessAuthenticationRequestHandler(IAuthenticationRequester requester, IClientManager clientManager)
            : base(requester, clientManager)
        {
        }

        protected override bool Validate(AuthenticationRequestMessage message)
        {
            return true;
        }
    }
}
