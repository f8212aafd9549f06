/*
 * Serves remote operations on a stream held on this side. Each request names a stream id and a
 * method. The handler looks up the stream through the outgoing stream service on every call and
 * then reads bytes, reports the length or removes the entry. The result is filled into a reply
 * generated from the request.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.Stream;

namespace BeldeVia.Remote.RequestHandler
{
    internal class StreamRequestHandler : IRequestHandler
    {
        private IOutgoingStreamService outgoingStreamService;

        public StreamRequestHandler(IOutgoingStreamService outgoingStreamService)
        {
            this.outgoingStreamService = outgoingStreamService;
        }

        public IReplyMessage Handle(IRequestMessage m, CancellationToken ct)
        {
            var message = m as StreamRequestMessage;
            var reply = m.GenerateReply() as StreamReplyMessage;

            var outgoingStream = outgoingStreamService.GetOutgoingStream(message.StreamId);

            // Close is exempt, so closing an id the service does not return still succeeds with an
            // empty reply.
            if (outgoingStream == null && message.Method != StreamRequestMessage.RequestType.Close)
            {
                throw new InvalidArgumentException("Stream not found");
            }

            if (message.Method == StreamRequestMessage.RequestType.Read)
            {
                if (message.ByteCount < 0)
                {
                    throw new InvalidArgumentException("Invalid byte count");
                }

                // When the stream cannot be read, the reply goes back without data.
                if (outgoingStream.Stream.CanRead)
				{
					var count = message.ByteCount;
					// Seekable streams cap the buffer at the bytes left. For example, length 100,
					// position 90 and a request for 50 give a 10-byte buffer. Max keeps the count
					// at zero when the position is past the end.
					if (outgoingStream.Stream.CanSeek)
					{
						var remaining = System.Math.Max(0L, outgoingStream.Stream.Length - outgoingStream.Stream.Position);
						count = (int)System.Math.Min((long)count, remaining);
					}
					reply.Data = new byte[count];
					// Read may return fewer bytes than asked for, so ReadCount, not the length of
					// Data, tells how many bytes are valid.
					reply.ReadCount = outgoingStream.Stream.Read(reply.Data, 0, count);
				}
            }
            else if (message.Method == StreamRequestMessage.RequestType.Length)
            {
                reply.Length = outgoingStream.Stream.Length;
            }
            else if (message.Method == StreamRequestMessage.RequestType.Close)
            {
                outgoingStreamService.Remove(message.StreamId);
            }

            return reply;
        }
    }
}
