/*
 * Lets each side read streams that the other side holds. Constructing an OutgoingStream registers
 * the local stream in OutgoingStreamService under a fresh id. Only StreamId and HostId are
 * serialized, because Stream is JsonIgnore'd. The receiving side builds an IncomingStream from
 * those ids. Each IncomingStream Read, Length and Dispose becomes one request through
 * IStreamRequester to the host. Removing an entry from the service disposes the local stream.
 */
using System;
using System.Collections.Concurrent;
using BeldeVia.Remote.Requester;
using Newtonsoft.Json;

namespace BeldeVia.Remote.Stream
{
    /// <summary>The streams this side offers to be read by the other side, by stream id.</summary>
    internal class OutgoingStreamService : IOutgoingStreamService
    {
        /// <summary>
        /// ConcurrentDictionary lets Add, lookup and Remove run from different threads without an
        /// outer lock.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IOutgoingStream> streams = new ConcurrentDictionary<Guid, IOutgoingStream>();

        public int StreamCount => streams.Count;

        public void Add(IOutgoingStream stream)
        {
            // Reusing an id replaces the earlier entry without disposing it.
            streams[stream.StreamId] = stream;
        }

        public IOutgoingStream GetOutgoingStream(Guid streamId)
        {
            // An unknown id yields null rather than an exception.
            return streams.TryGetValue(streamId, out var stream) ? stream : null;
        }

        public void Remove(IOutgoingStream stream)
        {
            Remove(stream.StreamId);
        }

        public void Remove(Guid streamId)
        {
            // Only one TryRemove per id succeeds, so a stream is disposed at most once even when
            // Remove is called twice.
            if (streams.TryRemove(streamId, out var stream))
                stream.Dispose();
        }

        public void Dispose()
        {
            // ConcurrentDictionary.Keys returns a snapshot, so removing entries during the loop is
            // allowed.
            foreach (var id in streams.Keys)
                Remove(id);
        }
    }

    /// <summary>
    /// A local stream registered for remote reading; only its ids travel in a message (the other
    /// side reads it through an IncomingStream addressed to HostId).
    /// </summary>
    internal class OutgoingStream : IOutgoingStream
    {
        /// <summary>
        /// Leaves Stream null, so Dispose does nothing; the ids come through the public setters.
        /// </summary>
        public OutgoingStream()
        {
        }

        public OutgoingStream(System.IO.Stream stream, IOutgoingStreamService streamService, Guid hostId)
        {
            Stream = stream;
            // A fresh Guid per instance keeps the service's keys distinct.
            StreamId = Guid.NewGuid();
            HostId = hostId;
            // From here the service holds the stream, and its Remove or Dispose closes it.
            streamService.Add(this);
        }

        [JsonIgnore] public System.IO.Stream Stream { get; private set; }
        public Guid StreamId { get; set; }
        public Guid HostId { get; set; }

        public void Dispose()
        {
            Stream?.Dispose();
        }
    }

    /// <summary>Reads a stream held by the other side through an IStreamRequester.</summary>
    internal class IncomingStream : System.IO.Stream
    {
        private readonly IStreamRequester requester;
        private readonly Guid streamId;
        private readonly Guid hostId;
        /// <summary>
        /// Counts the bytes returned so far; it only grows, because seeking is refused.
        /// </summary>
        private long position;
        private bool closed;

        public IncomingStream(IStreamRequester requester, Guid streamId, Guid hostId)
        {
            this.requester = requester;
            this.streamId = streamId;
            this.hostId = hostId;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // hostId is passed as the owner socket. A read may return fewer bytes than requested.
            int read = requester.Read(buffer, offset, count, hostId, streamId);
            position += read;
            return read;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        /// <summary>
        /// Every access costs a round trip to the host.
        /// </summary>
        public override long Length => requester.Length(hostId, streamId);

        public override long Position
        {
            get => position;
            set => throw new NotSupportedException();
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            // The closed flag keeps a second Dispose from sending a second Close.
            if (disposing && !closed)
            {
                closed = true;
                try
                {
                    // Close errors are swallowed so that disposing never throws, for instance when
                    // the connection is already gone.
                    requester.Close(hostId, streamId);
                }
                catch (System.Exception)
                {
                }
            }
            base.Dispose(disposing);
        }
    }
}
