/*
 * Selects a region of an image by flood fill with a colour tolerance, limited to a drawn shape.
 * Setting Source keeps the bitmap, reduces 16-bit samples to 8 bits and blurs a working copy.
 * Setting Drawing rasterises a shape into a 0/1 mask at the image's pixel size, erodes it and
 * records the scale from shape units to pixels. Fill needs both to be set: it maps a point through
 * that scale and grows a 4-connected region of pixels inside the mask whose samples stay within
 * the tolerance of the seed. It can then close the region, and it returns the result as a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;
using WpfImage = BeldeVia.UI.WpfImage;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace BeldeVia.Training.UI.ViewModels
{
    using Point = System.Windows.Point;

    internal class FloodFill
    {
        /// <summary>
        /// The bitmap as passed in. The getter returns it, and the setter compares against it to
        /// skip reprocessing the same bitmap.
        /// </summary>
        private BitmapSource originalSource;

        /// <summary>
        /// Working copy with 8 bits per sample, blurred in place; every pixel that Fill reads comes
        /// from here.
        /// </summary>
        private WriteableBitmap sourceImage;

        /// <summary>
        /// Gray8 mask at the image's pixel size: 1 inside the drawn shape, 0 outside.
        /// </summary>
        private WriteableBitmap currentMask;

        /// <summary>
        /// Pixels per shape unit on each axis, used to map Fill's start point into image pixels.
        /// </summary>
        private Point scale;


        /// <summary>
        /// Samples per pixel of the working image, read from its current format, so after 16-bit
        /// reduction it reports the count for the 8-bit format; any format not listed throws
        /// NotSupportedException.
        /// </summary>
        private int Channels
        {
            get
            {
                if (sourceImage.Format == System.Windows.Media.PixelFormats.Gray8 ||
                    sourceImage.Format == System.Windows.Media.PixelFormats.Indexed8 ||
                    sourceImage.Format == System.Windows.Media.PixelFormats.Gray16)
                {
                    return 1;
                }
                else if (sourceImage.Format == System.Windows.Media.PixelFormats.Rgb24 ||
                    sourceImage.Format == System.Windows.Media.PixelFormats.Bgr24 ||
                    sourceImage.Format == System.Windows.Media.PixelFormats.Rgb48)
                {
                    return 3;
                }
                else if (sourceImage.Format == System.Windows.Media.PixelFormats.Bgr32 ||
                    sourceImage.Format == System.Windows.Media.PixelFormats.Bgra32 ||
                    sourceImage.Format == System.Windows.Media.PixelFormats.Pbgra32 ||
                    sourceImage.Format == System.Windows.Media.PixelFormats.Rgba64)
                {
                    return 4;
                }
                throw new NotSupportedException();
            }
        }

        public BitmapSource Source
        {
            get
            {
                return originalSource;
            }
            set
            {
                if (originalSource == value)
                {
                    return;
                }

                unsafe
                {
                    originalSource = value;
                    sourceImage = new WriteableBitmap(value);

                    // True for Gray16, Rgb48 and Rgba64 alike: 16/1, 48/3 and 64/4 each give 16
                    // bits per sample.
                    if (originalSource.Format.BitsPerPixel / Channels == 16)
                    {
                        System.Windows.Media.PixelFormat fmt = System.Windows.Media.PixelFormats.Default;

                        if (sourceImage.Format == System.Windows.Media.PixelFormats.Gray16)
                        {
                            fmt = System.Windows.Media.PixelFormats.Gray8;
                        }
                        else if (sourceImage.Format == System.Windows.Media.PixelFormats.Rgb48)
                        {
                            fmt = System.Windows.Media.PixelFormats.Rgb24;
                        }
                        else if (sourceImage.Format == System.Windows.Media.PixelFormats.Rgba64)
                        {
                            fmt = System.Windows.Media.PixelFormats.Bgra32;
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }

                        // Same size and DPI as the source, no palette, in the 8-bit format chosen
                        // above.
                        WriteableBitmap bySource = new WriteableBitmap(sourceImage.PixelWidth, sourceImage.PixelHeight, sourceImage.DpiX, sourceImage.DpiY, fmt, null);

                        sourceImage.Lock();
                        bySource.Lock();
                        {
                            // Every sample of every row is copied, following each buffer's stride.
                            int samples = sourceImage.PixelWidth * Channels;
                            for (int y = 0; y < sourceImage.PixelHeight; ++y)
                            {
                                // The +1 selects the second byte of each 16-bit sample, the high
                                // byte in little-endian memory, so 0x1234 becomes 0x12; the index
                                // 2 * i then steps one whole sample for each output byte.
                                byte* pSrc = (byte*)sourceImage.BackBuffer + y * sourceImage.BackBufferStride + 1;
                                byte* pDst = (byte*)bySource.BackBuffer + y * bySource.BackBufferStride;
                                for (int i = 0; i < samples; ++i)
                                {
                                    pDst[i] = pSrc[2 * i];
                                }
                            }
                        }
                        sourceImage.Unlock();
                        bySource.Unlock();

                        // From here on, including the Channels getter, the code sees the 8-bit
                        // copy.
                        sourceImage = bySource;
                    }

                    // Maps the sample count to the AForge pixel format used to wrap the buffer:
                    // 8-bit indexed, 24-bit RGB or 32-bit ARGB.
                    PixelFormat format = Channels == 1 ? PixelFormat.Format8bppIndexed : Channels == 3 ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;

                    sourceImage.Lock();
                    {
                        // Wraps the locked back buffer itself, so the blur writes straight into
                        // sourceImage's pixels.
                        UnmanagedImage image = new UnmanagedImage(sourceImage.BackBuffer, sourceImage.PixelWidth, sourceImage.PixelHeight, sourceImage.BackBufferStride, format);
                        GaussianBlur blur = new GaussianBlur();
                        blur.ApplyInPlace(image);
                    }
                    // The dirty rectangle is added before Unlock so that WPF redraws the changed
                    // pixels.
                    sourceImage.AddDirtyRect(new Int32Rect(0, 0, sourceImage.PixelWidth, sourceImage.PixelHeight));
                    sourceImage.Unlock();
                }
            }
        }

        public Rectangle Drawing
        {
            set
            {
                unsafe
                {
                    // The render target has the image's pixel size at 96 DPI, so one shape unit
                    // covers one pixel of the render target.
                    var renderTarget = new RenderTargetBitmap(sourceImage.PixelWidth, sourceImage.PixelHeight, 96, 96, System.Windows.Media.PixelFormats.Default);
                    renderTarget.Render(value);
                    // Rows are packed at four bytes per pixel with no padding, which the running
                    // index below relies on.
                    byte[] src = new byte[renderTarget.PixelWidth * renderTarget.PixelHeight * 4];
                    renderTarget.CopyPixels(src, renderTarget.PixelWidth * 4, 0);

                    // Recreated on every assignment, replacing any earlier mask.
                    currentMask = new WriteableBitmap(sourceImage.PixelWidth, sourceImage.PixelHeight, 96, 96, System.Windows.Media.PixelFormats.Gray8, System.Windows.Media.Imaging.BitmapPalettes.Gray256);
                    currentMask.Lock();

                    // Starts at offset 3, the alpha byte of the first BGRA pixel; the two
                    // increments below add 4 in all, which reaches the next pixel's alpha.
                    int srcIndex = 3;
                    byte* dest = (byte*)currentMask.BackBuffer;
                    for (int y = 0; y != currentMask.PixelHeight; ++y)
                    {
                        for (int x = 0; x != currentMask.PixelWidth; ++x)
                        {
                            // Only fully opaque pixels count as inside; anti-aliased edge pixels
                            // with alpha below 255 become 0.
                            dest[x] = (byte)(src[srcIndex] == 255 ? 1 : 0);
                            ++srcIndex;
                            srcIndex += 3;
                        }
                        // The mask row pointer moves by the mask's own stride, which can exceed
                        // its width, while src runs on without padding.
                        dest += currentMask.BackBufferStride;
                    }

                    UnmanagedImage image = new UnmanagedImage(currentMask.BackBuffer, currentMask.PixelWidth, currentMask.PixelHeight, currentMask.BackBufferStride, PixelFormat.Format8bppIndexed);
                    // Erosion clears every set pixel that has any clear neighbour, trimming a ring
                    // one pixel wide so the fill stays off the shape's edge.
                    BinaryErosion3x3 filter = new BinaryErosion3x3();
                    filter.ApplyInPlace(image);
                    currentMask.AddDirtyRect(new Int32Rect(0, 0, currentMask.PixelWidth, currentMask.PixelHeight));
                    currentMask.Unlock();

                    // Example: an image 1200 pixels wide with a shape 600 units wide gives scale.X
                    // = 2, so a start X of 150 maps to pixel 300.
                    scale.X = sourceImage.PixelWidth / value.Width;
                    scale.Y = sourceImage.PixelHeight / value.Height;
                }
            }
        }

        /// <summary>
        /// Requires Source and Drawing to be set first; builds and returns a new bitmap on each
        /// call.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource Fill(Point start, int threshold, bool close)
        {
            // The tolerance is never below 5: a threshold of 0 or 3 becomes 5.
            threshold = Math.Max(5, threshold);
            unsafe
            {
                // Works on a copy, so currentMask keeps its 0/1 values and every Fill starts from
                // the same mask.
                var mask = new WriteableBitmap(currentMask);
                sourceImage.Lock();
                mask.Lock();

                byte* src = (byte*)sourceImage.BackBuffer;
                byte* dest = (byte*)mask.BackBuffer;

                int channels = Channels;

                Queue<IntPoint> pending = new Queue<IntPoint>();

                IntPoint startPos = new IntPoint { x = (int)Math.Round(start.X * scale.X), y = (int)Math.Round(start.Y * scale.Y) };

                // The two buffers have different offsets: the source offset counts channels per
                // pixel and uses the source stride, while the mask offset counts one byte per
                // pixel and uses the mask stride.
                startPos.srcIndex = startPos.y * sourceImage.BackBufferStride + startPos.x * channels;
                startPos.dstIndex = startPos.y * mask.BackBufferStride + startPos.x;

                pending.Enqueue(startPos);

                byte* pSrc = src + startPos.srcIndex;

                // Per-channel acceptance range around the seed, clamped to 0..255: a seed of 250
                // with threshold 10 gives 240..255.
                byte[] minVal = new byte[channels];
                byte[] maxVal = new byte[channels];

                for (int color = 0; color < channels; color++)
                {
                    minVal[color] = (byte)Math.Max(0, pSrc[color] - threshold);
                    maxVal[color] = (byte)Math.Min(255, pSrc[color] + threshold);
                }

                // At most three channels are compared, so on four-channel images the fourth sample
                // is ignored.
                Func<int, bool> doForNbIfMatch = null;

                if (channels == 1)
                {
                    doForNbIfMatch = idx => src[idx] >= minVal[0] && src[idx] <= maxVal[0];
                }
                else if (channels == 2)
                {
                    doForNbIfMatch = idx => src[idx] >= minVal[0] && src[idx] <= maxVal[0] &&
                        src[idx + 1] >= minVal[1] && src[idx + 1] <= maxVal[1];
                }
                else if (channels >= 3)
                {
                    doForNbIfMatch = idx => src[idx] >= minVal[0] && src[idx] <= maxVal[0] &&
                        src[idx + 1] >= minVal[1] && src[idx + 1] <= maxVal[1] &&
                        src[idx + 2] >= minVal[2] && src[idx + 2] <= maxVal[2];
                }

                while (pending.Count > 0)
                {
                    IntPoint pt = pending.Dequeue();
                    // Mask values during the fill are 1 for unvisited pixels inside the shape, 0
                    // for pixels outside or already queued, and 255 for filled pixels. The seed is
                    // queued without a mask check and always lies in its own range, so it is
                    // always set to 255. Queued pixels that fail the test stay 0.
                    if (doForNbIfMatch(pt.srcIndex))
                    {
                        dest[pt.dstIndex] = 255;
                        IntPoint nb = pt;

                        // Each direction first checks the bounds of the pixel grid, then moves
                        // dstIndex by the mask stride and srcIndex by the source stride.
                        if (pt.y < sourceImage.PixelHeight - 1)
                        {
                            // Only neighbors still 1 are queued, and they are marked 0 at once so
                            // none is queued twice.
                            if (dest[nb.dstIndex += mask.BackBufferStride] == 1)
                            {
                                dest[nb.dstIndex] = 0;
                                ++nb.y;
                                nb.srcIndex = pt.srcIndex + sourceImage.BackBufferStride;
                                pending.Enqueue(nb);
                            }
                        }
                        nb = pt;
                        if (pt.y > 0)
                        {
                            if (dest[nb.dstIndex -= mask.BackBufferStride] == 1)
                            {
                                dest[nb.dstIndex] = 0;
                                --nb.y;
                                nb.srcIndex = pt.srcIndex - sourceImage.BackBufferStride;
                                pending.Enqueue(nb);
                            }
                        }
                        nb = pt;
                        if (pt.x < sourceImage.PixelWidth - 1)
                        {
                            if (dest[++nb.dstIndex] == 1)
                            {
                                dest[nb.dstIndex] = 0;
                                ++nb.x;
                                // Horizontal steps move the source offset by one pixel's channel
                                // count and the mask offset by one byte.
                                nb.srcIndex = pt.srcIndex + channels;
                                pending.Enqueue(nb);
                            }
                        }
                        nb = pt;
                        if (pt.x > 0)
                        {
                            if (dest[--nb.dstIndex] == 1)
                            {
                                dest[nb.dstIndex] = 0;
                                --nb.x;
                                nb.srcIndex = pt.srcIndex - channels;
                                pending.Enqueue(nb);
                            }
                        }
                    }
                }

                // The optional closing, dilation followed by erosion, bridges small gaps and holes
                // in the filled region.
                if (close)
                {
                    UnmanagedImage image = new UnmanagedImage(mask.BackBuffer, mask.PixelWidth, mask.PixelHeight, mask.BackBufferStride, PixelFormat.Format8bppIndexed);
                    Closing closing = new Closing();
                    closing.ApplyInPlace(image);
                }

                mask.AddDirtyRect(new Int32Rect(0, 0, mask.PixelWidth, mask.PixelHeight));
                mask.Unlock();

                // The finished mask is wrapped and passed through ToOpacityMask for display.
                var _mask = new BeldeVia.UI.WpfImage(mask);
                return _mask.BitmapSource.ToOpacityMask();
            }
        }

        /// <summary>
        /// One queued pixel: x and y serve the bounds checks, and the two offsets locate it in the
        /// source image and in the mask.
        /// </summary>
        private struct IntPoint
        {
            public int srcIndex;
            public int dstIndex;
            public int x;
            public int y;
        }
    }
}
