using System;
using System.IO;

namespace BeldeVia.Remote.Stream
{
    /// <summary>
    /// Represents an interface that can manage a stream.
    /// </summary>
    internal interface IOutgoingStreamService :
        IDisposable
    {
        /// <summary>
        /// Gets the number of streams currently managed by this service.
        /// </summary>
        int StreamCount
        {
            // Both Add and Remove change this count, so a caller can read it to check whether any
            // stream is still being managed.
            get;
        }

        /// <summary>
        /// Adds the specified outgoing stream to the collection of managed streams.
        /// </summary>
        /// <param name="stream">The outgoing stream to add.</param>
        void Add(IOutgoingStream stream);

        /// <summary>
        /// Gets the outgoing stream with the specified stream identifier.
        /// </summary>
        /// <param name="streamId">The unique identifier of the stream to retrieve.</param>
        /// <returns>The outgoing stream with the specified identifier.</returns>
        IOutgoingStream GetOutgoingStream(Guid streamId);

        /// <summary>
        /// Removes the specified outgoing stream from the collection of managed streams.
        /// </summary>
        /// <param name="stream">The outgoing stream to remove.</param>
        void Remove(IOutgoingStream stream);

        /// <summary>
        /// Removes the outgoing stream with the specified identifier from the collection of managed streams.
        /// </summary>
        /// <param name="streamId">The unique identifier of the stream to remove.</param>
        void Remove(Guid streamId);
    }

    /// <summary>
    /// Represents an interface for managing outgoing data streams that can be sent to clients.
    /// Extends <see cref="IDisposable"/> for proper resource cleanup.
    /// </summary>
    internal interface IOutgoingStream :
        IDisposable
    {
        /// <summary>
        /// Gets the stream associated with this outgoing stream.
        /// </summary>
        System.IO.Stream Stream
        {
            // The returned stream is owned by this object and is released when the object is
            // disposed.
            get;
        }

        /// <summary>
        /// Gets or sets the unique identifier of the stream.
        /// </summary>
        Guid StreamId
        {
            get;
            // Lookup and removal by id go through this value, so changing it after Add can keep a
            // later GetOutgoingStream or Remove(Guid) from finding the stream.
            set;
        }

        /// <summary>
        /// Gets or sets the unique identifier of the host.
        /// </summary>
        Guid HostId
        {
            get;
            // The host identifier is kept separate from the stream identifier, so one host can own
            // several outgoing streams.
            set;
        }
    }
}
