using System;

namespace BeldeVia.Remote.LibraryAccessContext
{
    /// <summary>Who calls over ZMQ: the socket the request came from.</summary>
    public class SocketIdContext : ILibraryAccessContext
    {
        public SocketIdContext(Guid socketId)
        {
            SocketId = socketId;
        }

        public Guid SocketId { get; }
    }

    /// <summary>Who calls over HTTP: the client's id and session (cookies).</summary>
    public class RequesterIDContext : ILibraryAccessContext
    {
        public Guid ClientID { get; set; }

        /// <summary>The SessionID cookie, null when none was set.</summary>
        public byte[] SessionID { get; set; }
    }
}
