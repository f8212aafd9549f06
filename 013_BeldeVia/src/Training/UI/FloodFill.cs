/*
 * Fills a region of an image from a clicked point, accepting pixels whose first three channels lie
 * within a threshold of the start pixel's. Setting Source keeps a blurred 8-bit-per-channel copy
 * of the image. Setting Drawing renders a shape into a mask of the same pixel size, erodes it and
 * records the scale from shape units to pixels. Fill needs both setters to have run. It floods a
 * copy of that mask breadth-first, may close and blur the result, and returns it as an opacity
 * mask.
 */
using AForge.Imaging;
using AForge.Imaging.Filters;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace BeldeVia.Training.UI
{
    class FloodFill
    {
        /// <summary>
        /// Kept only to answer the getter and to skip work when the same source is set again.
        /// </summary>
        BitmapSource originalSource;
        public unsafe BitmapSource Source
        {
            get { return originalSource; }
            set
            {
                if (originalSource == value) return;
                originalSource = value;
                sourceImage = new WriteableBitmap(value);
                // True for Gray16, Rgb48 and Rgba64, whose samples are 16 bits each.
                if (originalSource.Format.BitsPerPixel / Channels == 16)
                {
                    // convert 16 to 8 bits
                    System.Windows.Media.PixelFormat targetFormat = PixelFormats.Default;
                    if (sourceImage.Format == PixelFormats.Gray16)
                        targetFormat = PixelFormats.Gray8;
                    else if (sourceImage.Format == PixelFormats.Rgb48)
                        targetFormat = PixelFormats.Rgb24;
                    else if (sourceImage.Format == PixelFormats.Rgba64)
                        targetFormat = PixelFormats.Bgra32;
                    else
                        throw new NotSupportedException();

                    WriteableBitmap target = new WriteableBitmap(
                        sourceImage.PixelWidth, sourceImage.PixelHeight, sourceImage.DpiX, sourceImage.DpiY, targetFormat, null);
                    sourceImage.Lock();
                    target.Lock();
                    // Starting one byte in and stepping by two keeps only the high byte of each
                    // little-endian 16-bit sample.
                    // Each row is copied on its own, counting every channel and honouring stride.
                    int channels = Channels;
                    for (int y = 0; y < sourceImage.PixelHeight; y++)
                    {
                        byte* srcPtr = (byte*)sourceImage.BackBuffer + y * sourceImage.BackBufferStride + 1; // MSB
                        byte* dstPtr = (byte*)target.BackBuffer + y * target.BackBufferStride;
                        // The inner count is samples, not pixels: a 100-pixel Rgb48 row copies 300
                        // high bytes.
                        for (int x = 0; x < sourceImage.PixelWidth * channels; x++)
                        {
                            *dstPtr = *srcPtr;
                            srcPtr += 2;
                            dstPtr += 1;
                        }
                    }
                    sourceImage.Unlock();
                    target.Unlock();
                    // From here on sourceImage holds the 8-bit copy, so Channels and the format
                    // chosen below see the converted format.
                    sourceImage = target;
                }

                // Maps the channel count to the pixel format the image-processing library expects
                // for the same bytes.
                var format = Channels == 1 ? System.Drawing.Imaging.PixelFormat.Format8bppIndexed : (Channels == 3 ? System.Drawing.Imaging.PixelFormat.Format24bppRgb : System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                sourceImage.Lock();
                // Wraps the back buffer directly, so the in-place blur writes into the bitmap
                // itself while it is locked.
                var image = new UnmanagedImage(sourceImage.BackBuffer, sourceImage.PixelWidth, sourceImage.PixelHeight, sourceImage.BackBufferStride, format);

                // smooth out noise
                GaussianBlur smoothing = new GaussianBlur();
                smoothing.ApplyInPlace(image);

                // Marks the whole bitmap changed before unlocking, so WPF picks up the blurred
                // pixels.
                sourceImage.AddDirtyRect(new Int32Rect(0, 0, sourceImage.PixelWidth, sourceImage.PixelHeight));
                sourceImage.Unlock();
            }
        }

        /// <summary>
        /// Samples per pixel for the supported formats; any other format throws
        /// NotSupportedException.
        /// </summary>
        int Channels
        {
            get
            {
                if (sourceImage.Format == PixelFormats.Gray8 || sourceImage.Format == PixelFormats.Indexed8
                    || sourceImage.Format == PixelFormats.Gray16)
                    return 1;
                if (sourceImage.Format == PixelFormats.Rgb24
                    || sourceImage.Format == PixelFormats.Bgr24
                    || sourceImage.Format == PixelFormats.Rgb48)
                    return 3;
                if (sourceImage.Format == PixelFormats.Bgr32
                    || sourceImage.Format == PixelFormats.Bgra32
                    || sourceImage.Format == PixelFormats.Pbgra32
                    || sourceImage.Format == PixelFormats.Rgba64)
                    return 4;
                throw new NotSupportedException();
            }
        }

        WriteableBitmap sourceImage;
        /// <summary>
        /// Built by the Drawing setter and copied by Fill, so one mask serves many fills.
        /// </summary>
        WriteableBitmap currentMask;
        /// <summary>
        /// Ratio of image pixels to drawing units, used by Fill to turn the clicked point into a
        /// pixel position.
        /// </summary>
        Point scale;

        public unsafe Rectangle Drawing // critical: mask must be same size as source image
        {
            set
            {
                // create bitmap
                RenderTargetBitmap renderTarget = new RenderTargetBitmap(sourceImage.PixelWidth, sourceImage.PixelHeight, 96, 96, PixelFormats.Default);
                renderTarget.Render(value);
                // Four bytes per pixel with no row padding, so pixelsIndex can run across rows
                // without a stride adjustment.
                int stride = renderTarget.PixelWidth * 4;
                byte[] pixels = new byte[renderTarget.PixelWidth * renderTarget.PixelHeight * 4];
                renderTarget.CopyPixels(pixels, stride, 0);

                // copy alpha channel to mask, expand border
                currentMask = new WriteableBitmap(sourceImage.PixelWidth, sourceImage.PixelHeight, 96, 96, PixelFormats.Gray8, BitmapPalettes.Gray256);
                currentMask.Lock();
                // Starts at 3 so each read lands on the alpha byte of a four-byte pixel.
                int pixelsIndex = 3;
                byte* ptr = (byte*)currentMask.BackBuffer;
                for (int y = 0; y < currentMask.PixelHeight; y++)
                {
                    for (int x = 0; x < currentMask.PixelWidth; x++)
                    {
                        // Only fully opaque pixels count as 1; anti-aliased edges with partial
                        // alpha become 0.
                        ptr[x] = (byte)(pixels[pixelsIndex] == 255 ? 1 : 0);
                        pixelsIndex += 4;
                    }
                    // Mask rows advance by the bitmap's stride, which can exceed its width.
                    ptr += currentMask.BackBufferStride;
                }

                var image = new UnmanagedImage(currentMask.BackBuffer, currentMask.PixelWidth, currentMask.PixelHeight, currentMask.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                BinaryErosion3x3 erosion = new BinaryErosion3x3();
                // Erodes the mask once with a 3×3 neighbourhood.
                erosion.ApplyInPlace(image);

                currentMask.AddDirtyRect(new Int32Rect(0, 0, currentMask.PixelWidth, currentMask.PixelHeight));
                currentMask.Unlock();

                // Example: a shape 400 units wide over a 1600-pixel image gives scale 4, so a
                // click at x = 100 starts at pixel 400.
                scale.X = sourceImage.PixelWidth / value.Width;
                scale.Y = sourceImage.PixelHeight / value.Height;
            }
        }

        /// <summary>
        /// Carries both byte offsets with the coordinates, so neighbours are reached by adding a
        /// stride or the channel count instead of recomputing offsets.
        /// </summary>
        private struct IntPoint
        {
            public int srcIndex;
            public int dstIndex;
            public int x;
            public int y;
        }

        public unsafe BitmapSource Fill(Point start, int threshold, bool close)
        {
            // Thresholds below 5 are raised to 5.
            threshold = Math.Max(5, threshold);

            // Works on a copy, so the mask from Drawing stays untouched between fills.
            WriteableBitmap target = new WriteableBitmap(currentMask);
            sourceImage.Lock();
            target.Lock();

            byte* src = (byte*)sourceImage.BackBuffer;
            byte* dst = (byte*)target.BackBuffer;
            int channels = Channels;

            // index is row + column, order is bgr
            Queue<IntPoint> q = new Queue<IntPoint>();
            IntPoint intPosition = new IntPoint();
            intPosition.x = (int)Math.Round(start.X * scale.X);
            intPosition.y = (int)Math.Round(start.Y * scale.Y);
            intPosition.srcIndex = intPosition.y * sourceImage.BackBufferStride + intPosition.x * channels;
            intPosition.dstIndex = intPosition.y * target.BackBufferStride + intPosition.x * 1;
            q.Enqueue(intPosition);

            byte* srcBase = src + intPosition.srcIndex;
            byte[] minVal = new byte[channels];
            byte[] maxVal = new byte[channels];
            for (int i = 0; i < channels; i++)
            {
                // Example: a start value of 100 with threshold 20 accepts 80 to 120. A value of
                // 250 is capped at 255, and 3 is floored at 0.
                minVal[i] = (byte)Math.Max(0, *(srcBase + i) - threshold);
                maxVal[i] = (byte)Math.Min(255, *(srcBase + i) + threshold);
            }

            // Chosen once by channel count. For four-channel images only the first three bytes are
            // compared, so alpha is ignored.
            Func<int, bool> pixelTest = null;
            if (channels == 1)
            {
                pixelTest = (idx =>
                {
                    return src[idx] >= minVal[0] && src[idx] <= maxVal[0];
                });
            }
            else if (channels == 2)
            {
                pixelTest = (idx =>
                {
                    return src[idx] >= minVal[0] && src[idx] <= maxVal[0] && src[idx + 1] >= minVal[1] && src[idx + 1] <= maxVal[1];
                });
            }
            else if (channels >= 3)
            {
                pixelTest = (idx =>
                {
                    return src[idx] >= minVal[0] && src[idx] <= maxVal[0] && src[idx + 1] >= minVal[1] && src[idx + 1] <= maxVal[1] && src[idx + 2] >= minVal[2] && src[idx + 2] <= maxVal[2];
                });
            }

            // The start pixel always passes, since its own values lie inside the range. A
            // neighbour is queued only if it is inside the image and still 0 in the mask. It is
            // set to 1 before queuing, so no pixel enters the queue twice and mask pixels already
            // 1 are never entered.
            while (q.Count > 0)
            {
                var n = q.Dequeue();
                if (pixelTest(n.srcIndex))
                {
                    // Accepted pixels become 255; rejected ones keep the 1 from queuing.
                    dst[n.dstIndex] = 255; // filled
                    IntPoint d = n;
                    // The index moves inside the condition, after the bounds check, so the
                    // short-circuit stops any read outside the buffer.
                    if (n.y < sourceImage.PixelHeight - 1 && dst[d.dstIndex += target.BackBufferStride] == 0)
                    {
                        dst[d.dstIndex] = 1;
                        ++d.y;
                        d.srcIndex += sourceImage.BackBufferStride;
                        q.Enqueue(d);
                    }
                    d = n;
                    if (n.y > 0 && dst[d.dstIndex -= target.BackBufferStride] == 0)
                    {
                        dst[d.dstIndex] = 1;
                        --d.y;
                        d.srcIndex -= sourceImage.BackBufferStride;
                        q.Enqueue(d);
                    }
                    d = n;
                    // A horizontal step moves one mask byte but a full pixel of channels in the
                    // source.
                    if (n.x < sourceImage.PixelWidth - 1 && dst[++d.dstIndex] == 0)
                    {
                        dst[d.dstIndex] = 1;
                        ++d.x;
                        d.srcIndex += channels;
                        q.Enqueue(d);
                    }
                    d = n;
                    if (n.x > 0 && dst[--d.dstIndex] == 0)
                    {
                        dst[d.dstIndex] = 1;
                        --d.x;
                        d.srcIndex -= channels;
                        q.Enqueue(d);
                    }
                }
            }

            if (close)
            {
                // Closing bridges small gaps in the filled region, and the light blur softens its
                // edges.
                var image = new UnmanagedImage(target.BackBuffer, target.PixelWidth, target.PixelHeight, target.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                Closing closing = new Closing();
                closing.ApplyInPlace(image);

                GaussianBlur smoothing = new GaussianBlur(0.7, 3);
                smoothing.ApplyInPlace(image);
            }

            target.AddDirtyRect(new Int32Rect(0, 0, target.PixelWidth, target.PixelHeight));
            target.Unlock();
            // The mask is converted to an opacity mask before it is returned.
            return BeldeVia.UI.MarkingOverlay.ToOpacityMask(new BeldeVia.WpfImage(target).BitmapSource);
        }
    }
}
