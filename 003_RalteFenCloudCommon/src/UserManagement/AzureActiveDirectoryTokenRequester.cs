/*
 * Acquires Azure Active Directory access tokens through ADAL, either interactively with the
 * configured client app ID and redirect URI or with a supplied client credential. Both paths share
 * one authentication context and token cache, serialized by one lock, and report a cache change as
 * IsTokenNew. The Try variants wrap either path and turn exceptions into a false result.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using RalteFen.Cloud.Common.Properties;
using System;

namespace RalteFen.Cloud.Common.UserManagement
{  
    public class AzureActiveDirectoryTokenRequester : IRequestTokens
    {        
        private readonly AuthenticationContext _authenticationContext;
        private readonly TokenCache _cache;
        /// <summary>
        /// Makes each read-then-reset of HasStateChanged belong to exactly one request, and keeps
        /// ForceRefresh from clearing the cache mid-acquisition.
        /// </summary>
        private readonly object _acquireTokenLock = new object();

        public AzureActiveDirectoryTokenRequester()
        {
            _cache = new TokenCache();            
            // The context stores into this cache, so later requests reuse tokens until
            // ForceRefresh clears it.
            _authenticationContext = new AuthenticationContext(Settings.Default.TokenAuthority, _cache);            
        }

        /// <summary>
        /// Read on every interactive request, so set it before calling RequestToken(string).
        /// </summary>
        public PromptBehavior PromptForCredentialsBehavior { get; set; }

        public RequestedToken RequestToken(string resourceId)
        {
            lock (_acquireTokenLock)
            {
                var result = _authenticationContext.AcquireTokenAsync(resourceId,
                                                                      Settings.Default.ClientAppID,
                                                                      Settings.Default.RedirectURI,
                                                                      new PlatformParameters(PromptForCredentialsBehavior)).Result;

                // A changed cache means a token was newly stored; resetting the flag makes the
                // next cache-served call report false.
                bool hasChanged = _cache.HasStateChanged;
                _cache.HasStateChanged = false;

                return new RequestedToken
                {
                    Token = result.AccessToken,
                    IsTokenNew = hasChanged,
                    UserName = result.UserInfo.DisplayableId,   
                };
            }
        }

        public virtual RequestedToken RequestToken(string resourceId, ClientCredential clientCredential)
        {
            lock (_acquireTokenLock)
            {
                var result = _authenticationContext.AcquireTokenAsync(resourceId, clientCredential).Result;

                bool hasChanged = _cache.HasStateChanged;
                _cache.HasStateChanged = false;

                return new RequestedToken
                {
                    Token = result.AccessToken,
                    IsTokenNew = hasChanged,
                    UserName = result.UserInfo?.DisplayableId
                };
            }
        }


        public void ForceRefresh()
        {
            lock (_acquireTokenLock)
            {
                // The next request then has to go to the authority instead of returning a cached
                // token.
                _cache.Clear();
            }
        }


        public bool TryRequestToken(string resourceId, out RequestedToken token)
        {

            return Try(() => RequestToken(resourceId), out token);
        }

        public bool TryRequestToken(string resourceId, ClientCredential clientCredential, out RequestedToken token)
        {
            return Try(() => RequestToken(resourceId, clientCredential), out token);
        }

        /// <summary>
        /// Any exception from the delegate, including the AggregateException thrown by .Result,
        /// yields false with a null token.
        /// </summary>
        private bool Try(Func<RequestedToken> requestTokenFunction, out RequestedToken token)
        {
            bool success = true;
            try
            {
                token = requestTokenFunction.Invoke();
            }
            catch (Exception)
            {
                token = null;
                success = false;
            }
            return success;
        }
    }
}
