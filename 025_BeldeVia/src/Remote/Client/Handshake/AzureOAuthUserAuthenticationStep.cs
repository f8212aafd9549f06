/*
 * User authentication step that gets its tokens from Azure Active Directory: the constructor sets
 * TokenService to an AzureActiveDirectoryTokenRequester, which the base step reads through the
 * overridden property.
 */
using RalteFen.Cloud.Common.UserManagement;
using BeldeVia.Remote.Socket;

namespace BeldeVia.Remote.Client.Handshake
{
	class AzureOAuthUserAuthenticationStep : UserAuthenticationStepBase
	{
		public AzureOAuthUserAuthenticationStep(IBiDirectionalSocket authenticationSocket, string resourceToAuthenticateWith) : base(authenticationSocket, resourceToAuthenticateWith)
		{
			TokenService = new AzureActiveDirectoryTokenRequester();
		}

		protected override IRequestTokens TokenService { get; }
	}
}
