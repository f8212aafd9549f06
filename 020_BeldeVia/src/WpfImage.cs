/*
 * Wraps a WPF BitmapSource as an IImage: it loads from a file or stream with the pixel format kept
 * and pixels decoded at once, reads size, channel count, depth and channel order from the pixel
 * format, converts to a GDI+ Bitmap, and encodes to a stream. Raw pixel access goes through
 * ImageLock, whose instances on one image share one unmanaged copy of the pixels, counted by
 * lockCounter and pixelData under a lock on the WpfImage. ImageFactory loads from streams,
 * buffering non-seekable ones in memory and returning null for empty memory streams or when
 * loading throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Runtime.InteropServices;
using System.IO;

namespace BeldeVia
{
    public class WpfImage : IImage, IDisposable
    {
        private BitmapSource source;

        public WpfImage(string filename)
        {
            // OnLoad decodes every pixel during BitmapFrame.Create, so the file can be closed by
            // the using block right after.
            using (FileStream input = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                source = BitmapFrame.Create(input, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.OnLoad);
            }
            // Freezing makes the source immutable, so WPF allows it to be read from other threads.
            source.Freeze();
        }

        /// <summary>
        /// The chained constructor only stores the frame, so freezing happens here; OnLoad means
        /// the stream is no longer needed once this returns.
        /// </summary>
        public WpfImage(System.IO.Stream stream) : this(BitmapFrame.Create(stream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.OnLoad))
        {
            source.Freeze();
        }

        /// <summary>
        /// The given source is stored as it is, without freezing.
        /// </summary>
        public WpfImage(BitmapSource source)
        {
            this.source = source;
        }

        public int Width
        {
            get
            {
                return source.PixelWidth;
            }
        }

        public int Height
        {
            get
            {
                return source.PixelHeight;
            }
        }

        public int Channels
        {
            get
            {
                // 16-bit formats report the same channel count as their 8-bit forms; any format
                // not listed, such as Bgr565, throws.
                if (source.Format == PixelFormats.Gray8 || source.Format == PixelFormats.Indexed8 || source.Format == PixelFormats.Gray16)
                    return 1;
                else if (source.Format == PixelFormats.Rgb24 || source.Format == PixelFormats.Bgr24 || source.Format == PixelFormats.Rgb48)
                    return 3;
                else if (source.Format == PixelFormats.Bgr32 || source.Format == PixelFormats.Bgra32 || source.Format == PixelFormats.Pbgra32 || source.Format == PixelFormats.Rgba64)
                    return 4;
                else
                    throw new NotSupportedException(string.Format(LocBase.Error_BitmapSourceUnsupportedPixelFormat, source.Format.ToString()));
            }
        }

        public ImageChannelDepth ChannelDepth
        {
            get
            {
                // Rgb48 gives 48 / 3 = 16 and so Depth16, Bgra32 gives 32 / 4 = 8 and so Depth8;
                // any ratio other than 8 is reported as Depth16.
                if (source.Format.BitsPerPixel / Channels == 8)
                    return ImageChannelDepth.Depth8;
                else
                    return ImageChannelDepth.Depth16;
            }
        }

        public Bitmap Bitmap
        {
            get
            {
                if (source == null)
                    return null;

                if (ChannelDepth != ImageChannelDepth.Depth8 || Channels == 2)
                    throw new NotSupportedException();

                // One channel maps to 8bpp indexed, three to 24bpp and four to 32bpp ARGB.
                System.Drawing.Imaging.PixelFormat format = Channels == 1 ? System.Drawing.Imaging.PixelFormat.Format8bppIndexed : Channels == 3 ? System.Drawing.Imaging.PixelFormat.Format24bppRgb : System.Drawing.Imaging.PixelFormat.Format32bppArgb;
                Bitmap result = new Bitmap(Width, Height, format);
                BitmapData data = result.LockBits(new Rectangle(System.Drawing.Point.Empty, result.Size), ImageLockMode.WriteOnly, format);
                // GDI+ 24bpp stores bytes as blue, green, red, so Rgb24 sources are converted to
                // Bgr24 before copying.
                BitmapSource copySource = source.Format == PixelFormats.Rgb24 ? new FormatConvertedBitmap(source, PixelFormats.Bgr24, null, 0) : source;
                // Int32Rect.Empty copies the whole image; the GDI+ stride, padded to a multiple of
                // four bytes, sets both row step and buffer size.
                copySource.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                result.UnlockBits(data);
                if (result.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                {
                    // use a grayscale palette so that the indexed values map to their gray levels
                    ColorPalette newPallette = result.Palette;
                    // An 8bpp palette has 256 entries, so index i becomes gray level i.
                    for (int i = 0; i < newPallette.Entries.Length; i++ )
                        newPallette.Entries[i] = System.Drawing.Color.FromArgb(i, i, i);
                    result.Palette = newPallette;
                }


                return result;
            }
        }

        public BitmapSource BitmapSource
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }

        /// <summary>
        /// Byte order of the color channels, read from the pixel format; gray images have none.
        /// </summary>
        public ImageRGBOrder RGBOrder
        {
            get
            {
                // RGB-ordered formats are matched first; every other multi-channel format counts
                // as BGR, and unsupported formats throw from Channels.
                if (source.Format == PixelFormats.Rgb24 || source.Format == PixelFormats.Rgb48 || source.Format == PixelFormats.Rgba64)
                    return ImageRGBOrder.RGB;
                if (Channels == 1)
                    return ImageRGBOrder.None;
                return ImageRGBOrder.BGR;
            }
        }

        public IImageLock Lock
        {
            get
            {
                // Each read creates a new lock, which must be disposed to release the shared pixel
                // buffer.
                return new ImageLock(this);
            }
        }

        void IDisposable.Dispose()
        {
        }

        public static IImageFactory Factory
        {
            get
            {
                return new ImageFactory();
            }
        }

        public void Save(Stream stream, ImageFormat imageFormat)
        {
            BitmapEncoder encoder;
            // Any format other than JPEG, PNG or BMP is encoded as TIFF.
            if (imageFormat == ImageFormat.JPEG)
                encoder = new JpegBitmapEncoder();
            else if (imageFormat == ImageFormat.PNG)
                encoder = new PngBitmapEncoder();
            else if (imageFormat == ImageFormat.BMP)
                encoder = new BmpBitmapEncoder();
            else
                encoder = new TiffBitmapEncoder();
            
            // Step: Convert to writable BitmapSource
            if (source is BitmapFrame)
            {
                // A BitmapFrame source is copied into a frozen WriteableBitmap, and that copy is
                // framed for the encoder.
                WriteableBitmap writable = new WriteableBitmap(this.source);
                writable.Freeze();
                encoder.Frames.Add(BitmapFrame.Create(writable));
            }
            else encoder.Frames.Add(BitmapFrame.Create(source));
             
            // Save image to stream
            encoder.Save(stream);
        }

        private class ImageLock : IImageLock
        {
            private WpfImage parent;

            internal ImageLock(WpfImage parent)
            {
                this.parent = parent;

                lock (parent)
                {
                    // Only the first lock allocates and fills the buffer; later locks reuse it, so
                    // all of them see the same memory.
                    if (parent.lockCounter == 0)
                    {
                        parent.pixelData = Marshal.AllocHGlobal(parent.Height * this.Step);
                        // Rows are copied tightly packed using Step, with no padding between rows.
                        parent.source.CopyPixels(Int32Rect.Empty, parent.pixelData, parent.Height * this.Step, this.Step);
                    }
                    parent.lockCounter++;
                }
            }

            public int Step
            {
                get
                {
                    // Bytes per row: a 100 pixel Bgr24 image gives 100 * 3 * 1 = 300, a 100 pixel
                    // Rgba64 image 100 * 4 * 2 = 800.
                    return parent.Width * parent.Channels * (parent.ChannelDepth == ImageChannelDepth.Depth8 ? 1 : 2);
                }
            }

            public IntPtr PixelData
            {
                get { return parent.pixelData; }
            }

            public void Dispose()
            {
                lock(parent)
                {
                    // The buffer is freed only when the last lock is disposed.
                    parent.lockCounter--;
                    if (parent.lockCounter == 0)
                    {
                        Marshal.FreeHGlobal(parent.pixelData);
                    }
                }
                // Suppressing finalization stops the finalizer from decrementing the counter a
                // second time.
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Releases the lock's share of the buffer when a caller never disposes it.
            /// </summary>
            ~ImageLock()
            {
                Dispose();
            }
        }

        /// <summary>
        /// Count of live ImageLocks and their shared unmanaged buffer, which is allocated only
        /// while the count is above zero.
        /// </summary>
        private int lockCounter = 0;
        private IntPtr pixelData;

        private class ImageFactory : IImageFactory
        {
            public IImage Load(Stream stream, ImageFormat hint)
            {
                try
                {
                    if (stream is MemoryStream && stream.Length == 0)
                        // workaorund for bad handling of broken images (zero bytes) by
                        //  existing WPF codecs
                        return null;

                    if (stream.CanSeek)
                    {
                        // Seekable streams are decoded directly.
                        return new WpfImage(stream);
                    }
                    else
                    {
                        // Non-seekable streams are copied into memory and rewound to position 0 so
                        // that decoding starts at the first byte; OnLoad lets mem be disposed
                        // after the image is built.
                        using (MemoryStream mem = new MemoryStream())
                        {
                            stream.CopyTo(mem);
                            mem.Position = 0;
                            return new WpfImage(mem);
                        }
                    }
                }
                catch (ArgumentException)
                {
                    // An ArgumentException during loading yields null, while other exceptions
                    // propagate to the caller.
                    return null;

                }
            }
        }
    }
}
