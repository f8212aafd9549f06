using System;
using System.Reflection;

namespace BeldeVia.Remote.Client.Requester
{
    /// <summary>Forwards an ILibraryAccess call (the calling method and its arguments) to the service.</summary>
    public interface ILibraryAccessRequester
    {
        /// <summary>
        /// Returns the service's result, converted by the caller to its return type; overriddenTimespan
        /// replaces the default time limit.
        /// </summary>
        dynamic MakeRequest(bool isTraining, MethodBase method, object[] data, TimeSpan? overriddenTimespan = null);
    }
}
