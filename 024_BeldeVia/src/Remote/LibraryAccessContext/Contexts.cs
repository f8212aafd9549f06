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

    /// <summary>Who calls over HTTP: the client's id (cookie).</summary>
    public class RequesterIDContext : ILibraryAccessContext
    {
        public RequesterIDContext(Guid clientID)
        {
            ClientID = clientID;
        }

        public Guid ClientID { get; }
    }
}
