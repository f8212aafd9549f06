// Stand-in for AForge.Imaging.Filters (not served): own code written from this repo's callers.
using System;
using System.Drawing.Imaging;

namespace AForge.Imaging.Filters
{
    /// <summary>A filter that rewrites the image's own pixel memory.</summary>
    public abstract class InPlaceFilter
    {
        public void ApplyInPlace(UnmanagedImage image)
        {
            var pixels = image.Read();
            Process(pixels, image);
            image.Write(pixels);
        }

        protected abstract void Process(byte[] pixels, UnmanagedImage image);

        /// <summary>3x3 minimum (erode) or maximum (dilate) of an 8-bit grey image; pixels outside the image are ignored.</summary>
        internal static void Morph(byte[] pixels, UnmanagedImage image, bool max)
        {
            if (image.PixelFormat != PixelFormat.Format8bppIndexed)
                throw new NotSupportedException("Only 8 bpp grey images are supported: " + image.PixelFormat);
            Morph(pixels, image.Width, image.Height, image.Stride, max);
        }

        internal static void Morph(byte[] pixels, int w, int h, int s, bool max)
        {
            var src = (byte[])pixels.Clone();
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int v = max ? 0 : 255;
                    for (int yy = Math.Max(0, y - 1); yy <= Math.Min(h - 1, y + 1); yy++)
                        for (int xx = Math.Max(0, x - 1); xx <= Math.Min(w - 1, x + 1); xx++)
                            v = max ? Math.Max(v, src[yy * s + xx]) : Math.Min(v, src[yy * s + xx]);
                    pixels[y * s + x] = (byte)v;
                }
        }

        /// <summary>Binary result: any nonzero pixel becomes 255.</summary>
        internal static void Binarize(byte[] pixels, UnmanagedImage image)
        {
            for (int y = 0; y < image.Height; y++)
                for (int x = 0, i = y * image.Stride; x < image.Width; x++, i++)
                    if (pixels[i] != 0)
                        pixels[i] = 255;
        }
    }

    /// <summary>Gaussian smoothing of every channel of 8, 24 or 32 bpp images with a separable kernel.</summary>
    public class GaussianBlur : InPlaceFilter
    {
        public GaussianBlur() : this(1.0, 5)
        {
        }

        public GaussianBlur(double sigma, int size)
        {
            Sigma = sigma;
            Size = size | 1;
        }

        public double Sigma { get; }

        public int Size { get; }

        protected override void Process(byte[] pixels, UnmanagedImage image)
        {
            int bpp = image.BytesPerPixel, r = Size / 2, w = image.Width, h = image.Height, s = image.Stride;
            if (bpp != 1 && bpp != 3 && bpp != 4)
                throw new NotSupportedException("Unsupported pixel format: " + image.PixelFormat);
            var kernel = new double[Size];
            for (int i = 0; i < Size; i++)
                kernel[i] = Math.Exp(-(i - r) * (i - r) / (2 * Sigma * Sigma));
            var tmp = new double[pixels.Length];
            Pass(r, kernel, w, h, (x, y, c) => pixels[y * s + x * bpp + c], (x, y, c, v) => tmp[y * s + x * bpp + c] = v, bpp, true);
            Pass(r, kernel, w, h, (x, y, c) => tmp[y * s + x * bpp + c], (x, y, c, v) => pixels[y * s + x * bpp + c] = (byte)Math.Min(255, (int)(v + 0.5)), bpp, false);
        }

        /// <summary>One 1-D pass; taps outside the image are left out and the weights renormalised.</summary>
        private static void Pass(int r, double[] kernel, int w, int h, Func<int, int, int, double> get, Action<int, int, int, double> set, int bpp, bool horizontal)
        {
            int len = horizontal ? w : h;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    for (int c = 0; c < bpp; c++)
                    {
                        double sum = 0, weight = 0;
                        int p = horizontal ? x : y;
                        for (int k = Math.Max(-r, -p); k <= Math.Min(r, len - 1 - p); k++)
                        {
                            sum += kernel[k + r] * (horizontal ? get(x + k, y, c) : get(x, y + k, c));
                            weight += kernel[k + r];
                        }
                        set(x, y, c, sum / weight);
                    }
        }
    }

    /// <summary>Binary erosion with a 3x3 square: a pixel keeps its value only if it and its neighbours are
    /// nonzero, else it becomes 0 (a 0/1 mask stays 0/1, as FloodFill reads it).</summary>
    public class BinaryErosion3x3 : InPlaceFilter
    {
        protected override void Process(byte[] pixels, UnmanagedImage image)
        {
            Morph(pixels, image, false);
        }
    }

    /// <summary>Binary dilatation with a 3x3 square: a pixel becomes 255 if it or a neighbour is nonzero.</summary>
    public class BinaryDilatation3x3 : InPlaceFilter
    {
        protected override void Process(byte[] pixels, UnmanagedImage image)
        {
            Morph(pixels, image, true);
            Binarize(pixels, image);
        }
    }

    /// <summary>Morphological closing with a 3x3 square: dilatation then erosion, on grey values, over a
    /// one-pixel border of 0 so shapes are not grown along the image edge.</summary>
    public class Closing : InPlaceFilter
    {
        protected override void Process(byte[] pixels, UnmanagedImage image)
        {
            if (image.PixelFormat != PixelFormat.Format8bppIndexed)
                throw new NotSupportedException("Only 8 bpp grey images are supported: " + image.PixelFormat);
            int w = image.Width + 2, h = image.Height + 2;
            var padded = new byte[w * h];
            for (int y = 0; y < image.Height; y++)
                Array.Copy(pixels, y * image.Stride, padded, (y + 1) * w + 1, image.Width);
            Morph(padded, w, h, w, true);
            Morph(padded, w, h, w, false);
            for (int y = 0; y < image.Height; y++)
                Array.Copy(padded, (y + 1) * w + 1, pixels, y * image.Stride, image.Width);
        }
    }
}
