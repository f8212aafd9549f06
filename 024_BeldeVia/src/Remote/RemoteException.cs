using System;

namespace BeldeVia.Remote
{
    /// <summary>
    /// Exception thrown when an exception occured in distant library
    /// </summary>
    public class RemoteException : Exception
    {
        /// <summary>
        /// LibraryAccess throws this when the remote exception type cannot be recreated here.
        /// </summary>
        internal RemoteException(string message)
            : base(message)
        {

        }
    }
}
