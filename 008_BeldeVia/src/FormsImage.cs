/*
 * Wraps a GDI+ bitmap as an engine image. The factory loads one from a stream, and the properties
 * derive channel count and depth from the pixel format. Lock holds the pixels for direct access
 * until the lock is disposed. Saving maps the engine's format choice onto a GDI+ encoder.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace BeldeVia
{
    /// <summary>
    /// Image held in a System.Drawing bitmap (GDI pixel layout: BGR, 8 bit per channel).
    /// </summary>
    public class FormsImage : IImage
    {
        private readonly Bitmap bitmap;

        public FormsImage(Stream stream)
        {
            // The bitmap is copied so it no longer needs the stream, which the caller may close.
            using (var loaded = new Bitmap(stream))
                bitmap = new Bitmap(loaded);
        }

        public int Width => bitmap.Width;

        public int Height => bitmap.Height;

        /// <summary>
        /// Channel count is inferred from the pixel format: indexed and 16-bit grey count as one,
        /// the alpha formats as four, and every other format as three.
        /// </summary>
        public int Channels
        {
            get
            {
                switch (bitmap.PixelFormat)
                {
                    case PixelFormat.Format8bppIndexed:
                    case PixelFormat.Format16bppGrayScale:
                        return 1;
                    case PixelFormat.Format32bppArgb:
                    case PixelFormat.Format32bppPArgb:
                    case PixelFormat.Format64bppArgb:
                        return 4;
                    default:
                        return 3;
                }
            }
        }

        /// <summary>
        /// Bits per pixel divided by channels, where above 8 means 16-bit channels; Format48bppRgb
        /// gives 48 / 3 = 16, while Format24bppRgb gives 24 / 3 = 8.
        /// </summary>
        public ImageChannelDepth ChannelDepth => System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat) / Channels > 8 ? ImageChannelDepth.Depth16 : ImageChannelDepth.Depth8;

        public Bitmap Bitmap => bitmap;

        public ImageRGBOrder RGBOrder => ImageRGBOrder.BGR;

        /// <summary>
        /// Each read locks the whole bitmap again, so every lock taken must be disposed before the
        /// next one.
        /// </summary>
        public IImageLock Lock => new BitmapLock(bitmap);

        public void Save(Stream stream, ImageFormat imageFormat)
        {
            System.Drawing.Imaging.ImageFormat format;
            switch (imageFormat)
            {
                case ImageFormat.BMP: format = System.Drawing.Imaging.ImageFormat.Bmp; break;
                case ImageFormat.JPEG: format = System.Drawing.Imaging.ImageFormat.Jpeg; break;
                case ImageFormat.TIFF: format = System.Drawing.Imaging.ImageFormat.Tiff; break;
                // PNG is the fallback for any format not matched above.
                default: format = System.Drawing.Imaging.ImageFormat.Png; break;
            }
            bitmap.Save(stream, format);
        }

        public void Dispose()
        {
            bitmap.Dispose();
        }

        /// <summary>
        /// Loads images through System.Drawing. An empty memory stream or an unreadable image gives null.
        /// </summary>
        public static IImageFactory Factory => new ImageFactory();

        private class ImageFactory : IImageFactory
        {
            public IImage Load(Stream stream, ImageFormat hint)
            {
                // An empty memory stream is answered with null before GDI+ sees it; other streams
                // are not length-checked.
                if (stream is MemoryStream && stream.Length == 0)
                    return null;
                try
                {
                    return new FormsImage(stream);
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
        }

        private class BitmapLock : IImageLock
        {
            private readonly Bitmap bitmap;
            private readonly BitmapData data;

            internal BitmapLock(Bitmap bitmap)
            {
                this.bitmap = bitmap;
                // The whole bitmap stays locked in its own pixel format from here until Dispose
                // unlocks it.
                data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
            }

            /// <summary>
            /// Stride is padded to a multiple of four bytes: a 24-bit row 5 pixels wide holds 15
            /// bytes but steps 16.
            /// </summary>
            public int Step => data.Stride;

            public IntPtr PixelData => data.Scan0;

            public void Dispose()
            {
                bitmap.UnlockBits(data);
            }
        }
    }
}
