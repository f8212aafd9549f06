using System;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Stream;

namespace BeldeVia.Remote.ImageSerialization
{
    /// <summary>
    /// The IImageSerializationContextFactory chooses at runtime to either use a <see cref="BlockImageContextFactory"/>
    /// or <see cref="StreamImageContextFactory"/> to send the <see cref="IImage"/> based on it's size
    /// </summary>
    internal class SizedBasedImageSerializationContextFactory : IImageSerializationContextFactory
    {
        /// <summary>
        /// The limit counts pixels, not bytes, because it is compared with Width * Height.
        /// </summary>
        const int MaxSize = 1048576;

        BlockImageContextFactory blockFactory = new BlockImageContextFactory();
        StreamImageContextFactory streamFactory = new StreamImageContextFactory();
        public IImageSerializationContext CreateImageSerializationContext(IImage image, IOutgoingStreamService streamService, Guid hostId)
        {
            // Strictly greater, so a 1024 x 1024 image (1,048,576 pixels) still goes as one block,
            // while 1025 x 1024 is streamed.
            if (image.Width * image.Height > MaxSize)
                return streamFactory.CreateImageSerializationContext(image, streamService, hostId);
            else
                return blockFactory.CreateImageSerializationContext(image, streamService, hostId);
        }
    }
}
