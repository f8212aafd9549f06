using System.Net.Http.Headers;
using BeldeVia.Remote.Http;
using RalteFen.Cloud.Common.UserManagement;

namespace RalteFen.Cloud.Client.Http
{
	/// <summary>
	/// Signs the user in for a service's resource through the token service and sends the access token with every
	/// request of the requester (Authorization: Bearer).
	/// </summary>
	public class HttpAuthenticationRequester
	{
		private readonly IHttpRequester requester;
		private readonly IRequestTokens tokenService;

		public HttpAuthenticationRequester(IHttpRequester requester, IRequestTokens tokenService)
		{
			this.requester = requester;
			this.tokenService = tokenService;
		}

		public string UserName { get; private set; }

		/// <summary>False when no token could be had; a token that changed replaces the one sent.</summary>
		public bool Authenticate(string resourceId)
		{
			if (!tokenService.TryRequestToken(resourceId, out RequestedToken token))
				return false;
			UserName = token.UserName;
			if (requester.DefaultRequestHeaders.Authorization?.Parameter != token.Token)
				requester.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.Token);
			return true;
		}
	}
}
