/*
 * Chooses and runs the authentication steps a client performs after connecting. DetermineProtocol
 * picks a dongle step from the service OS, and a user step from whether the service requires user
 * authentication. PerformHandshake then runs the dongle step and, only if it succeeds, the user
 * step. DetermineProtocol must be called first, because both steps stay null until then.
 */
using System;
using System.Collections.Generic;
using UserManagerRsx = RalteFen.NET.Remote.Properties.Resources;
using BeldeVia.Remote.Socket;

namespace BeldeVia.Remote.Client.Handshake
{
	/// <summary>
	/// Determines how our NetMQSockets handshake with their NetMQSockets counterparts.
	/// </summary>
	internal class Handshake
	{
		private readonly IBiDirectionalSocket _handshakeSocket;
		private readonly IList<IBiDirectionalSocket> _socketsToAuthenticate;

		public Handshake(IBiDirectionalSocket handshakeSocket, IList<IBiDirectionalSocket> otherSockets)
		{
			_handshakeSocket = handshakeSocket;
			// The handshake socket is appended to the others so it is authenticated along with
			// them; three other dealers give a list of four.
			_socketsToAuthenticate = new List<IBiDirectionalSocket>(otherSockets) { handshakeSocket };
		}

		private DongleAuthenticationStepBase _dongleAuthenticationStep;

		/// <summary>
		/// Virtual, so a subclass can supply a step in place of the one DetermineProtocol chose.
		/// </summary>
		public virtual DongleAuthenticationStepBase DongleAuthenticationStep => _dongleAuthenticationStep;
		
		private UserAuthenticationStepBase _userAuthenticationStep;

		public virtual UserAuthenticationStepBase UserAuthenticationStep => _userAuthenticationStep;


		/// <summary>
		/// Determines how this client should handshake with the service.
		/// </summary>
		public void DetermineProtocol(IServiceInfos serverParameters)
		{
			// Case-sensitive substring test: an OS string containing "Windows" gets the two-way
			// dongle check, and any other string gets the dongleless one.
			if (serverParameters.OS.Contains("Windows"))
			{
				_dongleAuthenticationStep = new ClientAndServerDongleCheck(_handshakeSocket, _socketsToAuthenticate);
			}
			else
			{
				_dongleAuthenticationStep = new SkipDongleCheck(_handshakeSocket, _socketsToAuthenticate);
			}

			if (serverParameters.ServiceRequiresUserAuthentication)
			{
				// Both user steps receive the service resource ID, the skipping one included.
				_userAuthenticationStep = new AzureOAuthUserAuthenticationStep(_handshakeSocket, serverParameters.ServiceResourceID);
			}
			else
			{
				_userAuthenticationStep = new SkipUserAuthenticationStep(_handshakeSocket, serverParameters.ServiceResourceID);
			}
		}

		/// <summary>
		/// Starts the handshake based on <see cref="DetermineProtocol"/>.
		/// </summary>
		public void PerformHandshake()
		{
			// Each failed step throws a plain Exception carrying a resource message, so a dongle
			// failure stops the handshake before user authentication is tried.
			if (!this.DongleAuthenticationStep.DoDongleAuthentication())
			{
				throw new Exception(UserManagerRsx.CouldNotAuthenticateWithService);
			}

			if (!UserAuthenticationStep.DoUserAuthentication())
			{
				throw new Exception(UserManagerRsx.CouldNotAuthenticateTheCurrentUser);
			}
		}
	}
}
