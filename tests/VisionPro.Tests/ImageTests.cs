using Xunit;

namespace BeldeVia.VisionPro.Tests
{
    public class ImageTests
    {
        /// <summary>The VisionPro image's pixel memory goes to the engine (002) and is copied back plane by plane.</summary>
        [Theory]
        [InlineData(1, 8)]
        [InlineData(1, 16)]
        [InlineData(3, 8)]
        public void ImagesRoundTripThroughTheEnginesPixelMemory(int channels, int bits)
        {
            Samples.LoadEngine();
            var cog = Samples.Image(channels, bits);
            IImage image = new Image(cog);
            Assert.Equal(bits == 16 ? ImageChannelDepth.Depth16 : ImageChannelDepth.Depth8, image.ChannelDepth);
            using (var library = Samples.ToLibraryImage(image))
            {
                Assert.Equal(Samples.Pixels(cog), Samples.Pixels(library.ToCogImage()));
            }
        }
    }
}
