/*
 * Wraps a WPF BitmapSource as the program's IImage, reading size, channel count, bit depth and
 * colour order from its pixel format. Images with 8 bits per channel can be converted to GDI+
 * bitmaps, and any image can be encoded as JPEG, PNG, BMP or TIFF. Raw pixels are reached through
 * Lock, whose reference-counted locks share one unmanaged copy of the pixels that exists only
 * while a lock is undisposed. The nested factory builds instances from streams, returning null for
 * empty or undecodable input.
 */
using System;
using Gdip = System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using Wpf = System.Windows.Media.Imaging;
using Wpm = System.Windows.Media;

namespace BeldeVia.UI
{
    public class WpfImage : IImage, IDisposable
    {
        private Wpf.BitmapSource source;
        /// <summary>
        /// Number of undisposed ImageLock objects; pixelData holds a valid buffer only while this
        /// is above zero.
        /// </summary>
        int lockCounter = 0;
        IntPtr pixelData;

        public WpfImage(string filename)
        {
            using (FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // OnLoad decodes the whole image now, so the file can close when the using block
                // ends; PreservePixelFormat keeps the format that Channels and RGBOrder inspect.
                source = Wpf.BitmapFrame.Create(file, Wpf.BitmapCreateOptions.IgnoreColorProfile | Wpf.BitmapCreateOptions.PreservePixelFormat, Wpf.BitmapCacheOption.OnLoad);
            }
            source.Freeze();
        }

        public WpfImage(Stream stream) : this(Wpf.BitmapFrame.Create(stream, Wpf.BitmapCreateOptions.IgnoreColorProfile | Wpf.BitmapCreateOptions.PreservePixelFormat, Wpf.BitmapCacheOption.OnLoad))
        {
            source.Freeze();
        }

        public WpfImage(Wpf.BitmapSource source)
        {
            this.source = source;
        }

        public int Width
        {
            get { return source.PixelWidth; }
        }

        public int Height
        {
            get { return source.PixelHeight; }
        }

        public int Channels
        {
            get
            {
                // Formats outside these lists, such as Bgr565 or Gray32Float, make Channels throw,
                // and with it ChannelDepth, Bitmap and the lock's Step.
                if (source.Format == Wpm.PixelFormats.Gray8 || source.Format == Wpm.PixelFormats.Indexed8 || source.Format == Wpm.PixelFormats.Gray16)
                    return 1;
                else if (source.Format == Wpm.PixelFormats.Rgb24 || source.Format == Wpm.PixelFormats.Bgr24 || source.Format == Wpm.PixelFormats.Rgb48)
                    return 3;
                else if (source.Format == Wpm.PixelFormats.Bgr32 || source.Format == Wpm.PixelFormats.Bgra32 || source.Format == Wpm.PixelFormats.Pbgra32 || source.Format == Wpm.PixelFormats.Rgba64)
                    return 4;
                else
                    throw new NotSupportedException("unsupported pixel format " + source.Format);
            }
        }

        public ImageChannelDepth ChannelDepth
        {
            get
            {
                // Bits per channel from the format: Bgra32 gives 32 / 4 = 8, so Depth8; Rgb48
                // gives 48 / 3 = 16 and Gray16 gives 16 / 1 = 16, both Depth16.
                return source.Format.BitsPerPixel / Channels == 8 ? ImageChannelDepth.Depth8 : ImageChannelDepth.Depth16;
            }
        }

        public System.Drawing.Bitmap Bitmap
        {
            get
            {
                if (source == null)
                    return null;
                // Only 8-bit channels are converted; one channel maps to an 8-bit indexed bitmap,
                // three to 24-bit RGB and four to 32-bit ARGB.
                if (ChannelDepth != ImageChannelDepth.Depth8 || Channels == 2)
                    throw new NotSupportedException();
                Gdip.PixelFormat Gformat = Channels == 1 ? Gdip.PixelFormat.Format8bppIndexed : (Channels == 3 ? Gdip.PixelFormat.Format24bppRgb : Gdip.PixelFormat.Format32bppArgb);
                var target = new System.Drawing.Bitmap(Width, Height, Gformat);
                var data = target.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, target.Size), Gdip.ImageLockMode.WriteOnly, Gformat);
                // GDI+ stores 24-bit pixels in blue, green, red byte order, so Rgb24 sources are
                // converted to Bgr24 before copying; the other accepted formats are copied as they
                // are.
                Wpf.BitmapSource copySource = source.Format == Wpm.PixelFormats.Rgb24 ? new Wpf.FormatConvertedBitmap(source, Wpm.PixelFormats.Bgr24, null, 0) : source;
                copySource.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                target.UnlockBits(data);
                if (target.PixelFormat == Gdip.PixelFormat.Format8bppIndexed)
                {
                    var pal = target.Palette;
                    // Fills the palette with a grey ramp, entry i being (i, i, i); an Indexed8
                    // source's own palette is not carried over.
                    for (int i = 0; i < pal.Entries.Length; ++i)
                        pal.Entries[i] = System.Drawing.Color.FromArgb(i, i, i);
                    target.Palette = pal;
                }
                return target;
            }
        }

        public ImageRGBOrder RGBOrder
        {
            get
            {
                if (source.Format == Wpm.PixelFormats.Rgb24 || source.Format == Wpm.PixelFormats.Rgb48 || source.Format == Wpm.PixelFormats.Rgb128Float || source.Format == Wpm.PixelFormats.Rgba64 || source.Format == Wpm.PixelFormats.Prgba64 || source.Format == Wpm.PixelFormats.Rgba128Float || source.Format == Wpm.PixelFormats.Prgba128Float)
                    return ImageRGBOrder.RGB;
                else if (source.Format == Wpm.PixelFormats.Bgr24 || source.Format == Wpm.PixelFormats.Bgr32 || source.Format == Wpm.PixelFormats.Bgr565 || source.Format == Wpm.PixelFormats.Bgr555 || source.Format == Wpm.PixelFormats.Bgr101010 || source.Format == Wpm.PixelFormats.Bgra32 || source.Format == Wpm.PixelFormats.Pbgra32)
                    return ImageRGBOrder.BGR;
                else
                    return (ImageRGBOrder)(-1);
            }
        }

        public Wpf.BitmapSource BitmapSource
        {
            get { return source; }
            set { source = value; }
        }

        public IImageLock Lock
        {
            // Each read creates a new lock, which must be disposed to release its share of the
            // pixel buffer.
            get { return new ImageLock(this); }
        }

        void IDisposable.Dispose()
        {
        }

        private class ImageLock : IImageLock
        {
            WpfImage parent;

            public int Step
            {
                // Bytes per row without padding; for example, a 100-pixel-wide Rgb48 image gives
                // 100 * 3 * 2 = 600.
                get { return parent.Width * parent.Channels * (parent.ChannelDepth == ImageChannelDepth.Depth8 ? 1 : 2); }
            }

            public IntPtr PixelData
            {
                get { return parent.pixelData; }
            }

            internal ImageLock(WpfImage parent)
            {
                this.parent = parent;
                lock (parent)
                {
                    // Only the first lock allocates Height * Step bytes of unmanaged memory and
                    // copies the pixels into it; later locks share that buffer, and the last
                    // Dispose frees it.
                    if (parent.lockCounter == 0)
                    {
                        parent.pixelData = Marshal.AllocHGlobal(parent.Height * Step);
                        parent.source.CopyPixels(Int32Rect.Empty, parent.pixelData, parent.Height * Step, Step);
                    }
                    ++parent.lockCounter;
                }
            }
            public void Dispose()
            {
                lock (parent)
                {
                    --parent.lockCounter;
                    if (parent.lockCounter == 0)
                    {
                        Marshal.FreeHGlobal(parent.pixelData);
                    }
                }
                GC.SuppressFinalize(this);
            }
            ~ImageLock()
            {
                Dispose();
            }
        }

        private class ImageFactory : IImageFactory
        {
            public IImage Load(Stream stream, ImageFormat hint)
            {
                try
                {
                    // An empty MemoryStream is reported as no image rather than passed to the
                    // decoder.
                    if (stream is System.IO.MemoryStream && stream.Length == 0)
                       return null;

                    if (stream.CanSeek)
                        return new WpfImage(stream);

                    // Non-seekable streams are first copied into memory and rewound; OnLoad
                    // decoding lets that buffer be disposed when the using block ends.
                    using (var memory = new System.IO.MemoryStream())
                    {
                        stream.CopyTo(memory);
                        memory.Position = 0;
                        return new WpfImage(memory);
                    }
                }
                catch (ArgumentException)
                {
                    // Decoding failures that surface as ArgumentException become a null result;
                    // other exceptions propagate.
                    return null;
                }
            }
        }
        public void Save(Stream stream, ImageFormat imageFormat)
        {
            Wpf.BitmapEncoder encoder;
            // JPEG, PNG and BMP get their own encoders; any other format is written as TIFF.
            if (imageFormat == ImageFormat.JPEG)
                encoder = new Wpf.JpegBitmapEncoder();
            else if (imageFormat == ImageFormat.PNG)
                encoder = new Wpf.PngBitmapEncoder();
            else if (imageFormat == ImageFormat.BMP)
                encoder = new Wpf.BmpBitmapEncoder();
            else
                encoder = new Wpf.TiffBitmapEncoder();
            // A BitmapFrame source is first copied into a frozen WriteableBitmap, and the encoder
            // gets a frame built from that copy.
            if (source is Wpf.BitmapFrame)
            {
                var bitmap = new Wpf.WriteableBitmap(source);
                bitmap.Freeze();
                encoder.Frames.Add(Wpf.BitmapFrame.Create(bitmap));
            }
            else
                encoder.Frames.Add(Wpf.BitmapFrame.Create(source));
            encoder.Save(stream);
        }

        public static IImageFactory Factory
        {
            get
            {
                return new ImageFactory();  
            }
        }
    }
}
