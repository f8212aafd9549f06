/*
 * Shared flow for the dongle part of the handshake, with subclasses choosing the requester and the
 * request handler. DoDongleAuthentication registers the handler, authenticates with the remote
 * side, then asks the remote side to authenticate back. It reports success only when both
 * directions worked.
 */
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.RequestHandler;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Socket;

namespace BeldeVia.Remote.Client.Handshake
{
	internal abstract class DongleAuthenticationStepBase
	{
		public readonly IBiDirectionalSocket AuthenticationSocket;
		public readonly IReadOnlyCollection<IBiDirectionalSocket> SocketsToAuthenticate;

		protected DongleAuthenticationStepBase(IBiDirectionalSocket authenticationSocket, IList<IBiDirectionalSocket> socketsToAuthenticate)
		{
			AuthenticationSocket = authenticationSocket;
			// Copied into a read-only list, so later changes to the caller's list do not affect
			// this step.
			this.SocketsToAuthenticate = socketsToAuthenticate.ToList().AsReadOnly();
		}
				
		protected abstract IAuthenticationRequester DongleAuthenticationRequester { get; }

		protected abstract IRequestHandler DongleAuthenticationRequestHandler { get; }

		public virtual bool DoDongleAuthentication()
		{
			IAuthenticationRequester requester = DongleAuthenticationRequester;
			IRequestHandler requestHandler = DongleAuthenticationRequestHandler;

			// Registered before anything is sent, so an AuthenticationRequestMessage from the
			// remote side arriving on this socket can be answered.
			AuthenticationSocket.HandlerService.Add<AuthenticationRequestMessage>(requestHandler); // allow remote to authenticate with us

			bool authenticatesWithRemote = requester.AuthenticateWithDestination();
			requester.DemandDestinationAuthenticatesWithUs();
			// The remote side counts as authenticated with us when the socket's client manager
			// holds at least one authenticated public key.
			bool authenticatesWithUs = AuthenticationSocket.ClientManager.Sessions.AuthenticatedPublicKeys.Any();
			return authenticatesWithRemote && authenticatesWithUs;
		}
	}
}
