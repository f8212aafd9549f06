using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace BeldeVia
{
    /// <summary>
    /// Image held as one block of interleaved pixel memory (BGR or BGRA, 8 or 16 bit per channel)
    /// with a row step in bytes. Derived classes own the memory.
    /// </summary>
    public abstract class RawImage : IImage
    {
        public abstract int Width { get; }

        public abstract int Height { get; }

        public abstract int Channels { get; }

        public abstract ImageChannelDepth ChannelDepth { get; }

        protected abstract IntPtr Data { get; }

        protected abstract int Step { get; }

        /// <summary>
        /// Format the image should travel in when it is serialized.
        /// </summary>
        public ImageFormat SerializationFormatHint { get; protected set; }

        /// <summary>
        /// When set, a fourth channel is kept as alpha in <see cref="Bitmap"/>.
        /// </summary>
        public bool Transparency { get; set; }

        public ImageRGBOrder RGBOrder => ImageRGBOrder.BGR;

        public IImageLock Lock => new RawLock(this);

        /// <summary>
        /// A copy of the pixels as a GDI bitmap; only 8 bit images with 1, 3 or 4 channels.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                if (ChannelDepth != ImageChannelDepth.Depth8 || Channels == 2 || Channels > 4)
                    throw new NotSupportedException();
                var format = Channels == 1 ? PixelFormat.Format8bppIndexed : Channels == 3 ? PixelFormat.Format24bppRgb
                    : Transparency ? PixelFormat.Format32bppArgb : PixelFormat.Format32bppRgb;
                var result = new Bitmap(Width, Height, format);
                var data = result.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, format);
                var row = new byte[Width * Channels];
                for (int y = 0; y < Height; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(Data + y * Step, row, 0, row.Length);
                    System.Runtime.InteropServices.Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
                result.UnlockBits(data);
                if (Channels == 1)
                {
                    var palette = result.Palette;
                    for (int i = 0; i < palette.Entries.Length; i++)
                        palette.Entries[i] = Color.FromArgb(i, i, i);
                    result.Palette = palette;
                }
                return result;
            }
        }

        public abstract void Save(System.IO.Stream stream, ImageFormat imageFormat);

        public virtual void Dispose()
        {
        }

        private class RawLock : IImageLock
        {
            private readonly RawImage image;

            internal RawLock(RawImage image)
            {
                this.image = image;
            }

            public int Step => image.Step;

            public IntPtr PixelData => image.Data;

            public void Dispose()
            {
            }
        }
    }

    /// <summary>
    /// Raw image of computed data such as a heat map.
    /// </summary>
    public abstract class DataImage : RawImage
    {
    }
}
