/*
 * Two ways to carry an IImage in a message. Each has a factory on the sending side and a
 * serializable context that rebuilds the image on the receiving side. The block variant embeds the
 * whole PNG in the context. The stream variant sends only the stream and host ids, and the
 * receiver pulls the PNG through an IStreamRequester, then loads it with the format stored in the
 * context.
 */
using System;
using System.IO;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Stream;

namespace BeldeVia.Remote.ImageSerialization
{
    /// <summary>Sends the image inside the message, encoded as PNG.</summary>
    internal class BlockImageContextFactory : IImageSerializationContextFactory
    {
        public IImageSerializationContext CreateImageSerializationContext(IImage image, IOutgoingStreamService streamService, Guid hostId)
        {
            using (var ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.PNG);
                return new BlockImageContext { Data = ms.ToArray(), Format = ImageFormat.PNG };
            }
        }
    }

    internal class BlockImageContext : IImageSerializationContext
    {
        public byte[] Data { get; set; }
        public ImageFormat Format { get; set; }

        public IImage GetImage(IImageFactory factory, IStreamRequester requester)
        {
            using (var ms = new MemoryStream(Data))
                return factory.Load(ms, Format);
        }
    }

    /// <summary>
    /// Encodes the image as PNG into a stream offered by hostId; the receiver pulls it in chunks.
    /// </summary>
    internal class StreamImageContextFactory : IImageSerializationContextFactory
    {
        public IImageSerializationContext CreateImageSerializationContext(IImage image, IOutgoingStreamService streamService, Guid hostId)
        {
            var ms = new MemoryStream();
            image.Save(ms, ImageFormat.PNG);
            // Save leaves the position at the end; rewinding lets the outgoing stream be read from
            // the first PNG byte.
            ms.Position = 0;
            var stream = new OutgoingStream(ms, streamService, hostId);
            return new StreamImageContext { StreamId = stream.StreamId, HostId = hostId, Format = ImageFormat.PNG };
        }
    }

    internal class StreamImageContext : IImageSerializationContext
    {
        /// <summary>Size of one read request.</summary>
        internal const int ChunkSize = 1048576;

        public Guid StreamId { get; set; }
        public Guid HostId { get; set; }
        public ImageFormat Format { get; set; }

        public IImage GetImage(IImageFactory factory, IStreamRequester requester)
        {
            using (var incoming = new IncomingStream(requester, StreamId, HostId))
            using (var ms = new MemoryStream())
            {
                // The image is pulled in 1 MiB reads into memory, then rewound so Load reads it
                // from its start.
                incoming.CopyTo(ms, ChunkSize);
                ms.Position = 0;
                return factory.Load(ms, Format);
            }
        }
    }
}
