/*
 * Dongle step for services whose OS string lacks "Windows". It has the same shape as the two-way
 * check but uses the dongleless requester and handler, with no product codes.
 */
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Remote.RequestHandler;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Socket;
using BeldeVia.RequestHandler;

namespace BeldeVia.Remote.Client.Handshake
{
	class SkipDongleCheck : DongleAuthenticationStepBase
	{
		public SkipDongleCheck(IBiDirectionalSocket authenticationSocket, IList<IBiDirectionalSocket> otherSockets) : base(authenticationSocket, otherSockets)
		{
		}
		
		protected override IAuthenticationRequester DongleAuthenticationRequester
		{
			get
			{
				// Every read builds a new requester carrying the ID of each socket to
				// authenticate.
				var requester = new DonglelessAuthenticationRequester(AuthenticationSocket);
				foreach (var socketID in SocketsToAuthenticate.Select(socket => socket.SocketID))
				{
					requester.SocketsToAuthenticate.Add(socketID);
				}
				return requester;
			}
		}

		protected override IRequestHandler DongleAuthenticationRequestHandler
		{
			// Reads the requester property again, so the handler gets its own fresh requester plus
			// the authentication socket's client manager.
			get => new DonglelessAuthenticationRequestHandler(DongleAuthenticationRequester, AuthenticationSocket.ClientManager);
		}
	}
}
