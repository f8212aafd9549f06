using System;

namespace BeldeVia.Remote
{
    /// <summary>
    /// Exception related to network exchanges with distant library 
    /// </summary>
    public class NetworkException : Exception
    {
        /// <summary>
        /// Internal, so only this library raises it; callers can only catch it.
        /// </summary>
        internal NetworkException(string message)
            : base(message)
        {

        }
    }
}
