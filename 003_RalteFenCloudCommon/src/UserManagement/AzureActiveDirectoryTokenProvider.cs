/*
 * Gets access tokens for a resource from an Active Directory authority, with the client ID and
 * redirect URI read from settings. TryRequestToken wraps RequestToken and turns any exception into
 * false with a null token.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using RalteFen.Cloud.Common.Properties;

namespace RalteFen.Cloud.Common.UserManagement
{
    public class AzureActiveDirectoryTokenProvider : IRequestTokens
    {
        private AuthenticationContext _authenticationContext;
        private TokenCache _cache;

        public AzureActiveDirectoryTokenProvider(TokenCache cache = null)
        {
            _authenticationContext = new AuthenticationContext(Settings.Default.TokenAuthority, cache);
        }

        /// <summary>
        /// Read on each request, so a change applies to later calls only.
        /// </summary>
        public PromptBehavior PromptForCredentialsBehavior { get; set; }

        public string RequestToken(string resourceId)
        {
            // Result blocks the caller until acquisition finishes and rethrows failures wrapped in
            // an AggregateException.
            return _authenticationContext.AcquireTokenAsync(resourceId, Settings.Default.ClientAppID, Settings.Default.RedirectURI, new PlatformParameters(PromptForCredentialsBehavior)).Result.AccessToken;
        }

        public bool TryRequestToken(string resourceId, out string token)
        {
            bool ret = true;

            try
            {
                token = RequestToken(resourceId);
            }
            catch (System.Exception)
            {
                token = null;
                ret = false;
            }

            return ret;
        }
    }
}
