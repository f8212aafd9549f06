/*
 * Holds an access token, whether it was newly acquired, and the user name.
 */
namespace RalteFen.Cloud.Common.UserManagement
{
    public class RequestedToken
    {
        public string Token { get; set; }
        public bool IsTokenNew { get; set; }
        public string UserName { get; set; }
    }
}
