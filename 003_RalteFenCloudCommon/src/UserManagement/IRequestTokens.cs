/*
 * Contract for getting access tokens for a resource, interactively or with a client credential,
 * with non-throwing Try variants and a cache reset.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace RalteFen.Cloud.Common.UserManagement
{
    public interface IRequestTokens
    {
        RequestedToken RequestToken(string resourceId);

        bool TryRequestToken(string resourceId, out RequestedToken token);

        RequestedToken RequestToken(string resourceId, ClientCredential clientCredential);

        bool TryRequestToken(string resourceId, ClientCredential clientCredential, out RequestedToken token);

        void ForceRefresh();
    }
}
