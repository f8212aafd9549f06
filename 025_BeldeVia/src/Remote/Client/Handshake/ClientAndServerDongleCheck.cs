/*
 * Two-way dongle step: the client authenticates to the remote side as ProductCode.VPRO and expects
 * the remote side to authenticate back as ProductCode.VPROSERVER.
 */
using System.Collections.Generic;
using System.Linq;
using static BeldeVia.Common.Dongle;
using BeldeVia.Remote.RequestHandler;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Socket;
using BeldeVia.RequestHandler;

namespace BeldeVia.Remote.Client.Handshake
{
	class ClientAndServerDongleCheck : DongleAuthenticationStepBase
	{
		public ClientAndServerDongleCheck(IBiDirectionalSocket authenticationSocket, IList<IBiDirectionalSocket> otherSockets) : base(authenticationSocket, otherSockets)
		{
		}

		protected override IAuthenticationRequester DongleAuthenticationRequester
		{
			get
			{
				// Every read builds a new requester listing the ID of each socket in
				// SocketsToAuthenticate, the handshake socket included.
				var requester = new AuthenticationRequester(AuthenticationSocket, productToAuthenticate : ProductCode.VPRO);
				foreach (var socketID in SocketsToAuthenticate.Select(socket => socket.SocketID))
				{
					requester.SocketsToAuthenticate.Add(socketID);
				}
				return requester;
			}
		}

		protected override IRequestHandler DongleAuthenticationRequestHandler
		{
			// Reading this also reads DongleAuthenticationRequester, so the handler holds its own
			// requester, separate from the one the base step sends with.
			get => new AuthenticationRequestHandler(DongleAuthenticationRequester, productToAuthenticate : ProductCode.VPROSERVER, clientManager: AuthenticationSocket.ClientManager);
		}
	}
}
