// Stand-in for AForge.Imaging's UnmanagedImage (not served): own code written from this repo's callers.
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge.Imaging
{
    /// <summary>An image over pixel memory owned by the caller; filters change that memory in place.</summary>
    public class UnmanagedImage
    {
        public UnmanagedImage(IntPtr imageData, int width, int height, int stride, PixelFormat pixelFormat)
        {
            ImageData = imageData;
            Width = width;
            Height = height;
            Stride = stride;
            PixelFormat = pixelFormat;
        }

        public IntPtr ImageData { get; }

        public int Width { get; }

        public int Height { get; }

        public int Stride { get; }

        public PixelFormat PixelFormat { get; }

        internal int BytesPerPixel => System.Drawing.Image.GetPixelFormatSize(PixelFormat) / 8;

        internal byte[] Read()
        {
            var buffer = new byte[Stride * Height];
            Marshal.Copy(ImageData, buffer, 0, buffer.Length);
            return buffer;
        }

        internal void Write(byte[] buffer) => Marshal.Copy(buffer, 0, ImageData, buffer.Length);
    }
}
