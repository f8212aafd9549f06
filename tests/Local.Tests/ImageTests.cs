/*
 * Tests LibraryImage wrapping images supplied by the caller, inside a running Engine.Training().
 * One test pins a managed buffer, wraps it as a padded RGB image, and checks that the buffer
 * itself ends up in BGR order with its padding untouched. The other test disposes a LibraryImage
 * twice and checks that a copy made from it still saves identical PNG bytes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BeldeVia;
using BeldeVia.Local;
using Xunit;

namespace Local.Tests
{
    /// <summary>An image handed to the engine as LibraryImage borrows the caller's pixels.</summary>
    public class ImageTests
    {
        /// <summary>A 3-channel RGB image over pinned pixels with a given row step in bytes.</summary>
        class RgbImage : IImage, IImageLock
        {
            /// <summary>
            /// The image returns itself as its lock, so the engine reads Step and PixelData exactly
            /// as passed in; Bitmap and Save throw if they are ever reached.
            /// </summary>
            public RgbImage(int width, int height, int step, ImageChannelDepth depth, IntPtr data) { Width = width; Height = height; Step = step; ChannelDepth = depth; PixelData = data; }
            public int Width { get; }
            public int Height { get; }
            public int Channels => 3;
            public ImageChannelDepth ChannelDepth { get; }
            public Bitmap Bitmap => throw new NotSupportedException();
            public ImageRGBOrder RGBOrder => ImageRGBOrder.RGB;
            public IImageLock Lock => this;
            public int Step { get; }
            public IntPtr PixelData { get; }
            public void Save(Stream stream, ImageFormat imageFormat) => throw new NotSupportedException();
            public void Dispose() { }
        }

        [Theory]
        [InlineData(ImageChannelDepth.Depth8)]
        [InlineData(ImageChannelDepth.Depth16)]
        public void PaddedRgbImage_BecomesBgrInEveryRow_PaddingLeftAlone(ImageChannelDepth depth)
        {
            // 3x2 pixels: rows of 9 values in a step of 10 values, and one value after the last row.
            int size = depth == ImageChannelDepth.Depth8 ? 1 : 2;
            // The buffer holds 21 values: two rows of step 10 plus one trailing value, each equal
            // to its own index, so the expected result can be computed from positions.
            Array pixels = size == 1 ? (Array)Enumerable.Range(0, 21).Select(i => (byte)i).ToArray() : Enumerable.Range(0, 21).Select(i => (short)i).ToArray();
            var expected = Enumerable.Range(0, 21).ToArray();
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 3; x++)
                {
                    // Swapping R and B in a triple starting at i puts i+2 at i and i at i+2. For
                    // example, row 1, pixel 2 starts at 16, so positions 16 and 18 expect 18 and
                    // 16, while the padding at 9 and 19 and the trailing value at 20 stay the
                    // same.
                    expected[y * 10 + x * 3] += 2;
                    expected[y * 10 + x * 3 + 2] -= 2;
                }
            // Pinning keeps the buffer at one address, so the raw pointer given as PixelData stays
            // valid until Free.
            var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            try
            {
                // Step is given in bytes, so 10 values become 20 bytes at Depth16; the assertion
                // runs while the LibraryImage is still alive.
                using (Engine.Training())
                using (new LibraryImage(new RgbImage(3, 2, 10 * size, depth, handle.AddrOfPinnedObject())))
                    Assert.Equal(expected, pixels.Cast<object>().Select(Convert.ToInt32));
            }
            finally
            {
                handle.Free();
            }
        }

        [Fact]
        public void DisposingAnImageTwice_LeavesItsCopyWhole()
        {
            using (Engine.Training())
            using (var grey = ArrayImage.Grey(8, (x, y) => (byte)(x * 30 + y)))
            {
                // This image is not under a using block, so it can be disposed twice by hand
                // below.
                var image = new LibraryImage(grey);
                // The copy is built from the first LibraryImage through its IImage interface.
                using (var copy = new LibraryImage((IImage)image))
                using (var before = new MemoryStream())
                using (var after = new MemoryStream())
                {
                    copy.Save(before, ImageFormat.PNG);
                    image.Dispose();
                    image.Dispose();
                    copy.Save(after, ImageFormat.PNG);
                    // Identical PNG bytes before and after show that the two disposals did not
                    // change the pixels the copy saves.
                    Assert.Equal(before.ToArray(), after.ToArray());
                }
            }
        }
    }
}
