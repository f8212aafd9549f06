using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Wpf = System.Windows;

namespace BeldeVia
{
    /// <summary>
    /// Conversions between the engine's geometry and image types and their WPF counterparts.
    /// </summary>
    public static class WpfExtensions
    {
        public static Wpf.Point wpf(this Point p) => new Wpf.Point(p.X, p.Y);
        public static Wpf.Point toPoint(this Point p) => p.wpf();
        public static Wpf.Vector wpf(this Vector v) => new Wpf.Vector(v.X, v.Y);
        public static Wpf.Size wpf(this Size s) => s.IsEmpty ? Wpf.Size.Empty : new Wpf.Size(s.Width, s.Height);
        public static Wpf.Size toSize(this Size s) => s.wpf();
        public static Wpf.Vector toVector(this Size s) => new Wpf.Vector(s.Width, s.Height);
        public static System.Windows.Media.Matrix wpf(this Matrix m) => new System.Windows.Media.Matrix(m.M11, m.M12, m.M21, m.M22, m.OffsetX, m.OffsetY);
        public static System.Windows.Media.Matrix toMatrix(this Matrix m) => m.wpf();

        public static Point raltefen(this Wpf.Point p) => new Point(p.X, p.Y);
        public static Vector raltefen(this Wpf.Vector v) => new Vector(v.X, v.Y);
        public static Size raltefen(this Wpf.Size s) => s.IsEmpty ? Size.Empty : new Size(s.Width, s.Height);
        public static Matrix raltefen(this System.Windows.Media.Matrix m) => new Matrix(m.M11, m.M12, m.M21, m.M22, m.OffsetX, m.OffsetY);

        /// <summary>
        /// The image as a WPF bitmap: a WPF-backed image hands out its own source, any other image
        /// is copied from its locked pixels (gray, RGB/BGR or four channels, 8 or 16 bit). Null for
        /// a null image.
        /// </summary>
        public static BitmapSource BitmapSource(this IImage image)
        {
            switch (image)
            {
                case null: return null;
                case UI.WpfImage w: return w.BitmapSource;
                case WpfImage w: return w.BitmapSource;
            }
            bool bit16 = image.ChannelDepth != ImageChannelDepth.Depth8;
            bool rgb = image.RGBOrder == ImageRGBOrder.RGB;
            PixelFormat format;
            switch (image.Channels)
            {
                case 1: format = bit16 ? PixelFormats.Gray16 : PixelFormats.Gray8; break;
                case 3: format = bit16 ? PixelFormats.Rgb48 : (rgb ? PixelFormats.Rgb24 : PixelFormats.Bgr24); break;
                case 4: format = bit16 ? PixelFormats.Rgba64 : PixelFormats.Bgra32; break;
                default: throw new NotSupportedException("unsupported channel count " + image.Channels);
            }
            using (var l = image.Lock)
            {
                var bmp = Wpf.Media.Imaging.BitmapSource.Create(image.Width, image.Height, 96, 96, format, null, l.PixelData, l.Step * image.Height, l.Step);
                bmp.Freeze();
                return bmp;
            }
        }

        /// <summary>
        /// A mask as an opacity mask: each pixel's gray value (first channel) becomes the alpha of
        /// an otherwise black pixel, so 0 is transparent and 255 opaque.
        /// </summary>
        public static BitmapSource ToOpacityMask(this BitmapSource mask)
        {
            var gray = new FormatConvertedBitmap(mask, PixelFormats.Gray8, null, 0);
            int w = gray.PixelWidth, h = gray.PixelHeight;
            var src = new byte[w * h];
            gray.CopyPixels(src, w, 0);
            var dst = new byte[w * h * 4];
            for (int i = 0; i < src.Length; i++)
                dst[i * 4 + 3] = src[i];
            var result = Wpf.Media.Imaging.BitmapSource.Create(w, h, mask.DpiX, mask.DpiY, PixelFormats.Bgra32, null, dst, w * 4);
            result.Freeze();
            return result;
        }
    }
}
