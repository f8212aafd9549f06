// Stand-in for the VisionPro SDK's images and pixel memory (not served): own code written from this repo's callers.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cognex.VisionPro
{
    public enum CogImageDataModeConstants
    {
        Read,
        ReadWrite,
    }

    /// <summary>The coordinate spaces of an image; carried from image to image.</summary>
    public class CogCoordinateSpaceTree
    {
    }

    public interface ICogImage
    {
        int Width { get; }

        int Height { get; }

        CogCoordinateSpaceTree CoordinateSpaceTree { get; set; }

        CogTransform2DLinear PixelFromRootTransform { get; set; }

        Bitmap ToBitmap();
    }

    public interface ICogImage16Root
    {
    }

    /// <summary>A window onto 8-bit pixels; Stride is in bytes. Valid while the image lives.</summary>
    public interface ICogImage8PixelMemory : IDisposable
    {
        IntPtr Scan0 { get; }

        int Stride { get; }

        int Width { get; }

        int Height { get; }
    }

    /// <summary>A window onto 16-bit pixels; Stride is in pixels. Valid while the image lives.</summary>
    public interface ICogImage16PixelMemory : IDisposable
    {
        IntPtr Scan0 { get; }

        int Stride { get; }

        int Width { get; }

        int Height { get; }
    }

    public interface ICogImage8GreyData : ICogImage
    {
        ICogImage8PixelMemory Get8GreyPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height);
    }

    public interface ICogImage16GreyData : ICogImage
    {
        ICogImage16PixelMemory Get16GreyPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height);
    }

    public interface ICogImage24PlanarColorData : ICogImage
    {
        /// <summary>The red, green and blue planes of the region.</summary>
        void Get24PlanarColorPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height,
            out ICogImage8PixelMemory red, out ICogImage8PixelMemory green, out ICogImage8PixelMemory blue);
    }

    /// <summary>One pinned pixel plane, rows padded to 4 bytes.</summary>
    internal sealed class Plane
    {
        private readonly byte[] data;
        private GCHandle handle;

        public Plane(int width, int height, int bytesPerPixel)
        {
            Width = width;
            Height = height;
            BytesPerPixel = bytesPerPixel;
            Stride = (width * bytesPerPixel + 3) & ~3;
            data = new byte[Stride * height];
            handle = GCHandle.Alloc(data, GCHandleType.Pinned);
        }

        ~Plane() => handle.Free();

        public int Width { get; }

        public int Height { get; }

        public int BytesPerPixel { get; }

        public int Stride { get; }

        public IntPtr Scan0 => handle.AddrOfPinnedObject();
    }

    internal sealed class PixelMemory : ICogImage8PixelMemory, ICogImage16PixelMemory
    {
        private Plane plane;

        public PixelMemory(Plane plane, int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > plane.Width || y + height > plane.Height)
                throw new ArgumentOutOfRangeException(nameof(x), $"Region {x},{y} {width}x{height} lies outside the {plane.Width}x{plane.Height} image.");
            this.plane = plane;
            Scan0 = plane.Scan0 + y * plane.Stride + x * plane.BytesPerPixel;
            Width = width;
            Height = height;
        }

        public IntPtr Scan0 { get; }

        public int Stride => plane.Stride / plane.BytesPerPixel;

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// Dispose does nothing here, so the window onto the pixels still works after it, unlike
        /// VisionPro, which releases the pixel memory on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>Common part of the images: planes, size and coordinate spaces.</summary>
    public abstract class CogImageBase : ICogImage
    {
        internal readonly Plane[] Planes;

        private protected CogImageBase(int width, int height, int planes, int bytesPerPixel)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentOutOfRangeException(nameof(width), "Image size must be positive.");
            Planes = Enumerable.Range(0, planes).Select(_ => new Plane(width, height, bytesPerPixel)).ToArray();
        }

        public int Width => Planes[0].Width;

        public int Height => Planes[0].Height;

        public CogCoordinateSpaceTree CoordinateSpaceTree { get; set; } = new CogCoordinateSpaceTree();

        public CogTransform2DLinear PixelFromRootTransform { get; set; } = new CogTransform2DLinear();

        public abstract Bitmap ToBitmap();

        /// <summary>Copies every row of a bitmap (read in the given format) through rowAction(y, row pointer).</summary>
        private protected static unsafe void ReadRows(Bitmap bitmap, PixelFormat format, Action<int, IntPtr> rowAction)
        {
            var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, format);
            try
            {
                for (int y = 0; y < bitmap.Height; y++)
                    rowAction(y, data.Scan0 + y * data.Stride);
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }

        private protected Bitmap WriteRows(PixelFormat format, Action<int, IntPtr> rowAction)
        {
            var bitmap = new Bitmap(Width, Height, format);
            var data = bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, format);
            try
            {
                for (int y = 0; y < Height; y++)
                    rowAction(y, data.Scan0 + y * data.Stride);
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }

        private protected unsafe byte* Row(int plane, int y) => (byte*)Planes[plane].Scan0 + y * Planes[plane].Stride;

        /// <summary>Grey value of each palette index of an 8 bpp bitmap (identity for a grey palette).</summary>
        private protected static byte[] GreyPalette(Bitmap bitmap) =>
            Enumerable.Range(0, 256).Select(i => i < bitmap.Palette.Entries.Length ? Grey(bitmap.Palette.Entries[i].R, bitmap.Palette.Entries[i].G, bitmap.Palette.Entries[i].B) : (byte)i).ToArray();

        private protected static byte Grey(int r, int g, int b) => (byte)((299 * r + 587 * g + 114 * b + 500) / 1000);

        /// <summary>Grey values of any bitmap: palette-mapped for 8 bpp indexed, else luminance of 24-bit RGB.</summary>
        private protected static unsafe void ReadGrey(Bitmap bitmap, Action<int, int, byte> set)
        {
            if (bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                var lut = GreyPalette(bitmap);
                ReadRows(bitmap, PixelFormat.Format8bppIndexed, (y, row) =>
                {
                    for (int x = 0; x < bitmap.Width; x++)
                        set(x, y, lut[((byte*)row)[x]]);
                });
            }
            else
            {
                ReadRows(bitmap, PixelFormat.Format24bppRgb, (y, row) =>
                {
                    var p = (byte*)row;
                    for (int x = 0; x < bitmap.Width; x++, p += 3)
                        set(x, y, Grey(p[2], p[1], p[0]));
                });
            }
        }
    }

    public class CogImage8Grey : CogImageBase, ICogImage8GreyData
    {
        public CogImage8Grey(int width, int height) : base(width, height, 1, 1)
        {
        }

        public unsafe CogImage8Grey(Bitmap bitmap) : this(bitmap.Width, bitmap.Height) => ReadGrey(bitmap, (x, y, v) => Row(0, y)[x] = v);

        public ICogImage8PixelMemory Get8GreyPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height) => new PixelMemory(Planes[0], x, y, width, height);

        /// <summary>An 8 bpp indexed bitmap with a grey palette.</summary>
        public override unsafe Bitmap ToBitmap()
        {
            var bitmap = WriteRows(PixelFormat.Format8bppIndexed, (y, row) => Buffer.MemoryCopy(Row(0, y), (void*)row, Width, Width));
            var palette = bitmap.Palette;
            for (int i = 0; i < palette.Entries.Length; i++)
                palette.Entries[i] = Color.FromArgb(i, i, i);
            bitmap.Palette = palette;
            return bitmap;
        }
    }

    public class CogImage16Grey : CogImageBase, ICogImage16GreyData
    {
        public CogImage16Grey(int width, int height) : base(width, height, 1, 2)
        {
        }

        /// <summary>16 bpp grey bitmaps are copied as they are; other bitmaps are read as 8-bit grey scaled to 16 bits.</summary>
        public unsafe CogImage16Grey(Bitmap bitmap) : this(bitmap.Width, bitmap.Height)
        {
            if (bitmap.PixelFormat == PixelFormat.Format16bppGrayScale)
                ReadRows(bitmap, PixelFormat.Format16bppGrayScale, (y, row) => Buffer.MemoryCopy((void*)row, Row(0, y), Width * 2, Width * 2));
            else
                ReadGrey(bitmap, (x, y, v) => ((ushort*)Row(0, y))[x] = (ushort)(v * 257));
        }

        public ICogImage16PixelMemory Get16GreyPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height) => new PixelMemory(Planes[0], x, y, width, height);

        /// <summary>A 16 bpp grey bitmap holding the pixels unchanged.</summary>
        public override unsafe Bitmap ToBitmap() =>
            WriteRows(PixelFormat.Format16bppGrayScale, (y, row) => Buffer.MemoryCopy(Row(0, y), (void*)row, Width * 2, Width * 2));
    }

    public class CogImage24PlanarColor : CogImageBase, ICogImage24PlanarColorData
    {
        public CogImage24PlanarColor(int width, int height) : base(width, height, 3, 1)
        {
        }

        public unsafe CogImage24PlanarColor(Bitmap bitmap) : this(bitmap.Width, bitmap.Height) =>
            ReadRows(bitmap, PixelFormat.Format24bppRgb, (y, row) =>
            {
                byte* p = (byte*)row, r = Row(0, y), g = Row(1, y), b = Row(2, y);
                for (int x = 0; x < Width; x++, p += 3)
                {
                    b[x] = p[0];
                    g[x] = p[1];
                    r[x] = p[2];
                }
            });

        public void Get24PlanarColorPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height,
            out ICogImage8PixelMemory red, out ICogImage8PixelMemory green, out ICogImage8PixelMemory blue)
        {
            red = new PixelMemory(Planes[0], x, y, width, height);
            green = new PixelMemory(Planes[1], x, y, width, height);
            blue = new PixelMemory(Planes[2], x, y, width, height);
        }

        /// <summary>A 24 bpp RGB bitmap (bytes in blue, green, red order).</summary>
        public override unsafe Bitmap ToBitmap() =>
            WriteRows(PixelFormat.Format24bppRgb, (y, row) =>
            {
                byte* p = (byte*)row, r = Row(0, y), g = Row(1, y), b = Row(2, y);
                for (int x = 0; x < Width; x++, p += 3)
                {
                    p[0] = b[x];
                    p[1] = g[x];
                    p[2] = r[x];
                }
            });
    }
}
