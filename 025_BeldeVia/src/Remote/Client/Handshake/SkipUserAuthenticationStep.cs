/*
 * Handshake step whose user authentication always reports success, so it never asks for tokens.
 */
using System;
using RalteFen.Cloud.Common.UserManagement;

namespace BeldeVia.Remote.Client.Handshake
{
    internal class SkipUserAuthenticationStep : UserAuthenticationStepBase
	{
		public SkipUserAuthenticationStep(BeldeVia.Remote.Socket.IBiDirectionalSocket authenticationSocket, string resourceToAuthenticateWith)
			: base(authenticationSocket, resourceToAuthenticateWith)
		{
		}

		protected override IRequestTokens TokenService
		{
			get
			{
				// No tokens are requested by this step, so any read of TokenService throws.
				throw new NotSupportedException();
			}
		}

		public override bool DoUserAuthentication()
		{
			return true;
		}
	}
}
