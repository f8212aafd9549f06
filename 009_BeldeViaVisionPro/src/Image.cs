/*
 * Wraps a VisionPro ICogImage behind the program's IImage interface and converts other IImage
 * kinds back into ICogImage. The Image class reads size, channel count and depth from the wrapped
 * image's runtime interface. It exposes the pixels as a WPF BitmapSource, rebuilt on every read,
 * and as raw plane pointers through a nested lock object. It saves by encoding that BitmapSource.
 * ImageExtensions goes the other way: it dispatches on the concrete IImage type and either builds
 * a VisionPro image from a GDI+ bitmap or allocates one and copies pixel rows into its memory. The
 * supported layouts are 8-bit grey, 16-bit grey and 24-bit planar color.
 */
namespace BeldeVia.VisionPro
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Cognex.VisionPro;
    using BeldeVia;
    using ImageFormat = BeldeVia.ImageFormat;
    using PixelFormat = System.Drawing.Imaging.PixelFormat;
    using PointF = System.Windows.Point;

    /// <summary>
    ///     Class for representing a VisionPro image and its properties.
    /// </summary>
    public class Image : IImage
    {
        /// <summary>
        ///     The internal image.
        /// </summary>
        internal Cognex.VisionPro.ICogImage _image;

        /// <summary>
        ///     Initializes a new instance of the <see cref="Image" /> class for given <see cref="ICogImage" />.
        /// </summary>
        /// <param name="image">The image.</param>
        public Image(ICogImage image)
        {
            // The image is kept by reference, and every property below reads from it live; Dispose
            // does nothing with it.
            _image = image;
        }

        /// <summary>
        ///     Gets the internal image.
        /// </summary>
        public ICogImage InternalImage => _image;

        /// <summary>
        ///     Gets the width of the image.
        /// </summary>
        /// <value>
        ///     The width of the image.
        /// </value>
        public int Width => _image.Width;

        /// <summary>
        ///     Gets the height of the image.
        /// </summary>
        /// <value>
        ///     The height of the image.
        /// </value>
        public int Height => _image.Height;

        /// <summary>
        ///     Gets the channels of the image.
        /// </summary>
        /// <value>
        ///     The channels of the image.
        /// </value>
        public int Channels => _image is ICogImage24PlanarColorData ? 3 : 1;

        /// <summary>
        ///     Gets the channel depth of the image.
        /// </summary>
        /// <value>
        ///     The channels of the image depth.
        /// </value>
        public ImageChannelDepth ChannelDepth
        {
            get
            {
                // Only these four interfaces are recognized: 24-bit planar color counts as 8 bits
                // per channel, and both 16-bit grey data and ICogImage16Root report 16 bits. Any
                // other type throws rather than guessing a depth.
                if (_image is ICogImage8GreyData) return ImageChannelDepth.Depth8;
                if (_image is ICogImage24PlanarColorData) return ImageChannelDepth.Depth8;
                if (_image is ICogImage16GreyData) return ImageChannelDepth.Depth16;
                if (_image is ICogImage16Root) return ImageChannelDepth.Depth16;
                throw new NotSupportedException($"unsupported image type {_image.GetType()}");
            }
        }

        /// <summary>
        ///     Gets the bitmap image.
        /// </summary>
        /// <value>
        ///     The bitmap image.
        /// </value>
        public Bitmap Bitmap => _image.ToBitmap();

        /// <summary>
        ///     Gets the bitmap source for wpf usage.
        /// </summary>
        /// <value>
        ///     The bitmap source.
        /// </value>
        public BitmapSource BitmapSource
        {
            get
            {
                // Color images go through a GDI+ bitmap made by ToBitmap, and each read of this
                // property does that conversion again.
                if (Channels == 3)
                {
                    // The WPF format is fixed at Bgr24, while stride and row count come from the
                    // locked bitmap, so the buffer size is Stride × Height; for example, 480 rows
                    // padded to 1920 bytes give 921600 bytes.
                    var format = System.Windows.Media.PixelFormats.Bgr24;
                    using (var bitmap = Bitmap)
                    {
                    var bitmapdata = bitmap.LockBits(
                                                     new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                                     ImageLockMode.ReadOnly,
                                                     bitmap.PixelFormat);

                    // The source must be built while the bits are locked, because Scan0 is only
                    // valid until UnlockBits and until the using block disposes the bitmap.
                    var source = BitmapSource.Create(
                                                     bitmapdata.Width,
                                                     bitmapdata.Height,
                                                     96,
                                                     96,
                                                     format,
                                                     null,
                                                     bitmapdata.Scan0,
                                                     bitmapdata.Stride * bitmapdata.Height,
                                                     bitmapdata.Stride);

                    bitmap.UnlockBits(bitmapdata);
                    return source;
                    }
                }

                BitmapSource bitmapsource;

                // Grey images skip GDI+ and read the VisionPro pixel memory directly, chosen by
                // ChannelDepth, which throws for unrecognized image types.
                if (ChannelDepth == ImageChannelDepth.Depth8)
                {
                    var format = System.Windows.Media.PixelFormats.Gray8;
                    // The pixel memory is requested read-only for the whole image and disposed by
                    // the using block, after the BitmapSource has been built from its Scan0.
                    using (var data = ((ICogImage8GreyData)InternalImage).Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, InternalImage.Width, InternalImage.Height))
                    {
                        bitmapsource = BitmapSource.Create(
                                                           InternalImage.Width,
                                                           InternalImage.Height,
                                                           96,
                                                           96,
                                                           format,
                                                           null,
                                                           data.Scan0,
                                                           data.Stride * InternalImage.Height,
                                                           data.Stride);
                    }
                }
                else
                {
                    // The code treats the 16-bit memory's Stride as a count of pixels and doubles
                    // it to get bytes, so a stride of 1024 gives 2048 bytes per row and 2048 ×
                    // Height for the buffer.
                    var format = System.Windows.Media.PixelFormats.Gray16;
                    using (var data = ((ICogImage16GreyData)InternalImage).Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, InternalImage.Width, InternalImage.Height))
                    {
                        bitmapsource = BitmapSource.Create(
                                                           InternalImage.Width,
                                                           InternalImage.Height,
                                                           96,
                                                           96,
                                                           format,
                                                           null,
                                                           data.Scan0,
                                                           data.Stride * 2 * InternalImage.Height,
                                                           data.Stride * 2);
                    }
                }

                return bitmapsource;
            }
        }

        /// <summary>
        ///     Returns an image lock object for low leven pixel data access (see <see cref="IImageLock" />)
        /// </summary>
        public IImageLock Lock => new ImageLock(this);

        /// <summary>
        ///     Gets the RGB order of the image.
        /// </summary>
        /// <value>
        ///     The RGB order of the image.
        /// </value>
        public ImageRGBOrder RGBOrder => (ImageRGBOrder)(-1);

        /// <summary>
        ///     Saves the image to a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="imageFormat">The image format.</param>
        public void Save(Stream stream, ImageFormat imageFormat)
        {
            // JPEG, PNG and BMP map to their own encoders; any other ImageFormat value falls
            // through to TIFF.
            BitmapEncoder imageEncoder;
            if (imageFormat == ImageFormat.JPEG)
            {
                imageEncoder = new JpegBitmapEncoder();
            }
            else if (imageFormat == ImageFormat.PNG)
            {
                imageEncoder = new PngBitmapEncoder();
            }
            else if (imageFormat == ImageFormat.BMP)
            {
                imageEncoder = new BmpBitmapEncoder();
            }
            else
            {
                imageEncoder = new TiffBitmapEncoder();
            }

            // The BitmapSource property builds a new object on every read, so this test and the
            // Create call each trigger their own conversion. A source that is already a
            // BitmapFrame is first copied into a frozen WriteableBitmap.
            if (BitmapSource is BitmapFrame)
            {
                var tempBitmap = new WriteableBitmap(BitmapSource);
                tempBitmap.Freeze();
                imageEncoder.Frames.Add(BitmapFrame.Create(tempBitmap));
            }
            else
            {
                imageEncoder.Frames.Add(BitmapFrame.Create(BitmapSource));
            }
            imageEncoder.Save(stream);
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Holds VisionPro pixel memory for the parent image from construction until Dispose,
        /// giving raw pointers and row strides to code that reads pixels directly. A new instance
        /// is created on every read of the Lock property.
        /// </summary>
        private class ImageLock : IPlanarImageLock
        {
            private readonly Image parent;

            /// <summary>
            /// mem80, mem81 and mem82 receive the red, green and blue planes of a color image from
            /// Get24PlanarColorPixelMemory. For 8-bit grey only mem80 is set, and mem160 is set
            /// only for 16-bit grey.
            /// </summary>
            private readonly ICogImage8PixelMemory mem80;

            private readonly ICogImage8PixelMemory mem81;

            private readonly ICogImage8PixelMemory mem82;

            private readonly ICogImage16PixelMemory mem160;

            internal ImageLock(Image parent)
            {
                this.parent = parent;

                // Memory is acquired read-only over the full image. The accessors below repeat
                // these type tests and read whichever fields this branch filled.
                if (parent._image is ICogImage8GreyData)
                {
                    mem80 = ((ICogImage8GreyData)parent._image).Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, parent.Width, parent.Height);
                }
                else if (parent._image is ICogImage16GreyData)
                {
                    mem160 = ((ICogImage16GreyData)parent._image).Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, parent.Width, parent.Height);
                }
                else if (parent._image is ICogImage24PlanarColorData)
                {
                    ((ICogImage24PlanarColorData)parent._image).Get24PlanarColorPixelMemory(CogImageDataModeConstants.Read, 0, 0, parent.Width, parent.Height, out mem80, out mem81, out mem82);
                }
                else
                {
                    throw new NotSupportedException($"unsupported image type {parent._image.GetType()}");
                }
            }

            /// <summary>
            /// Step is the row length in bytes for single-plane images and throws for color, whose
            /// three planes are reached through Steps.
            /// </summary>
            public int Step
            {
                get
                {
                    if (parent._image is ICogImage8GreyData)
                    {
                        return mem80.Stride;
                    }

                    if (parent._image is ICogImage16GreyData)
                    {
                        // 16-bit Stride is treated as pixels, so a stride of 1000 becomes 2000
                        // bytes.
                        return mem160.Stride * 2;
                    }

                    throw new NotSupportedException("Step Property not supported with multi channels images");
                }
            }

            public int[] Steps
            {
                get
                {
                    if ((parent._image is ICogImage8GreyData) || (parent._image is ICogImage16GreyData))
                    {
                        return new[] { Step };
                    }
                    // For color the three plane strides are listed red, green, blue.
                    return new[] { mem80.Stride, mem81.Stride, mem82.Stride };
                }
            }

            public IntPtr PixelData
            {
                get
                {
                    if (parent._image is ICogImage8GreyData)
                    {
                        return mem80.Scan0;
                    }

                    if (parent._image is ICogImage16GreyData)
                    {
                        return mem160.Scan0;
                    }

                    throw new NotSupportedException("PixelData Property not supported with multi channels images");
                }
            }

            /// <summary>
            /// Color planes are returned blue first (mem82, mem81, mem80), a BGR plane order, while
            /// grey images give the single pointer from PixelData.
            /// </summary>
            public IntPtr[] PixelDatas =>
                (parent._image is ICogImage8GreyData || parent._image is ICogImage16GreyData)
                    ? (new[] { PixelData })
                    : (new[] { mem82.Scan0, mem81.Scan0, mem80.Scan0 });

            /// <summary>
            /// The null-conditional calls dispose only the memory objects the constructor actually
            /// acquired.
            /// </summary>
            public void Dispose()
            {
                mem80?.Dispose();
                mem81?.Dispose();
                mem82?.Dispose();
                mem160?.Dispose();
            }
        }
    }

    /// <summary>
    ///     Provides extension methods for images.
    /// </summary>
    public static class ImageExtensions
    {
        /// <summary>
        ///     Recovers the VisionPro.Net image for an IImage.
        /// </summary>
        /// <param name="source">The source image.</param>
        /// <returns>The VisionPro image.</returns>
        public static ICogImage ToCogImage(IImage source)
        {
            // The runtime type decides which typed overload runs, and the casts make overload
            // resolution pick the specific extension method instead of this one. Unrecognized
            // types throw NotImplementedException with a resource message naming the type.
            if (source is BeldeVia.Local.LibraryImage)
                return ToCogImage(source as BeldeVia.Local.LibraryImage);
            if (source is BeldeVia.UI.WpfImage)
                return ToCogImage(source as BeldeVia.UI.WpfImage);
            if (source is FormsImage)
                return ToCogImage(source as FormsImage);
            throw new NotImplementedException(string.Format(RalteFen.NET.VisionPro.Properties.Resources._0DoesNotImplementToCogImage, source.GetType()));
        }

        /// <summary>
        ///     Recovers the VisionPro.Net image for a WindowsForms image.
        /// </summary>
        /// <param name="source">The source image.</param>
        /// <returns>The VisionPro image.</returns>
        public static ICogImage ToCogImage(this FormsImage source)
        {
            // Built from the source's GDI+ bitmap: one channel picks 16-bit or 8-bit grey by
            // ChannelDepth, three channels give planar color, and any other count throws.
            switch (source.Channels)
            {
                case 1:
                    if (source.ChannelDepth == ImageChannelDepth.Depth16)
                        return new CogImage16Grey(source.Bitmap);
                    return new CogImage8Grey(source.Bitmap);
                case 3:
                    return new CogImage24PlanarColor(source.Bitmap);
                default:
                    throw new NotSupportedException("Unsupported image type given");
            }
        }

        /// <summary>
        ///     Recovers the VisionPro.Net Image for a RawImage.
        /// </summary>
        /// <param name="source">The source image.</param>
        /// <returns>The VisionPro image.</returns>
        public static ICogImage ToCogImage(this RawImage source)
        {
            // Always throws, whatever the raw image holds.
            throw new NotImplementedException(RalteFen.NET.VisionPro.Properties.Resources.RawImageConversionToCogImageNotSupported);
        }

        /// <summary>
        ///     Recovers the VisionPro.Net Image for a Wpf image.
        /// </summary>
        /// <param name="source">The source image.</param>
        /// <returns>The VisionPro image.</returns>
        public static unsafe ICogImage ToCogImage(this BeldeVia.UI.WpfImage source)
        {
            // Grey images are copied from the locked source into freshly allocated VisionPro
            // memory, while color images go through the GDI+ bitmap.
            switch (source.Channels)
            {
                case 1:
                    if (source.ChannelDepth == ImageChannelDepth.Depth16)
                    {
                        // The source lock is held for the whole copy and released by the using
                        // block; the destination memory is disposed by hand just before returning.
                        using (var src = source.Lock)
                        {
                            var image = new CogImage16Grey(source.Width, source.Height);
                            var dstMem = image.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, source.Width, source.Height);

                            // When the source row length in bytes equals the destination's (Stride
                            // × 2 for 16-bit), both buffers have the same row layout and one block
                            // copy of Height × Step bytes suffices. For example, 480 rows of 2048
                            // bytes copy 983040 bytes at once.
                            if (src.Step == dstMem.Stride * 2)
                            {
                                var size = source.Height * src.Step;
                                System.Buffer.MemoryCopy(src.PixelData.ToPointer(), dstMem.Scan0.ToPointer(), size, size);
                            }
                            else
                            {
                                unsafe
                                {
                                    // Otherwise rows are copied one at a time: each copy moves
                                    // src.Step bytes into a destination row allowed Stride × 2
                                    // bytes. The source pointer then advances Step / 2 shorts and
                                    // the destination Stride shorts, each being one row.
                                    var srcPtr = (short*)src.PixelData;
                                    var dstPtr = (short*)dstMem.Scan0;

                                    for (var i = 0; i < source.Height; i++)
                                    {
                                        System.Buffer.MemoryCopy(srcPtr, dstPtr, dstMem.Stride * 2, src.Step);
                                        srcPtr += src.Step / 2;
                                        dstPtr += dstMem.Stride;
                                    }
                                }
                            }

                            dstMem.Dispose();
                            return image;
                        }
                    }

                    using (var src = source.Lock)
                    {
                        var image = new CogImage8Grey(source.Width, source.Height);
                        var dstMem = image.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, source.Width, source.Height);

                        // 8-bit rows use the same scheme with byte pointers, and here Stride is
                        // compared directly since it is already in bytes.
                        if (src.Step == dstMem.Stride)
                        {
                            var size = source.Height * dstMem.Stride;
                            System.Buffer.MemoryCopy(src.PixelData.ToPointer(), dstMem.Scan0.ToPointer(), size, size);
                        }
                        else
                        {
                            unsafe
                            {
                                // Each row moves src.Step bytes into a destination row allowed
                                // Stride bytes, and both pointers advance by their own row length.
                                var srcPtr = (byte*)src.PixelData;
                                var dstPtr = (byte*)dstMem.Scan0;

                                for (var i = 0; i < source.Height; i++)
                                {
                                    System.Buffer.MemoryCopy(srcPtr, dstPtr, dstMem.Stride, src.Step);
                                    srcPtr += src.Step;
                                    dstPtr += dstMem.Stride;
                                }
                            }
                        }

                        dstMem.Dispose();
                        return image;
                    }

                case 3:
                    return new CogImage24PlanarColor(source.Bitmap);
                default:
                    throw new NotSupportedException("Unsupported image type given");
            }
        }

        /// <summary>
        ///     Recovers the VisionPro.Net Image for a RalteFen Library image.
        /// </summary>
        /// <param name="source">The source image.</param>
        /// <returns>The VisionPro image.</returns>
        public static ICogImage ToCogImage(this BeldeVia.Local.LibraryImage source)
        {
            // The library image copies itself natively into the destination planes, given the
            // destination row length in bytes and one pointer per plane.
            switch (source.Channels)
            {
                case 1:
                    if (source.ChannelDepth == ImageChannelDepth.Depth16)
                    {
                        var image = new CogImage16Grey(source.Width, source.Height);
                        var dstMem = image.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, source.Width, source.Height);

                        // As with other 16-bit memory here, the stride is doubled to get bytes per
                        // row.
                        source.NativeCopy((uint)(dstMem.Stride * 2), new[] { dstMem.Scan0 });
                        dstMem.Dispose();
                        return image;
                    }
                    else
                    {
                        var image = new CogImage8Grey(source.Width, source.Height);
                        var dstMem = image.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, source.Width, source.Height);

                        source.NativeCopy((uint)dstMem.Stride, new[] { dstMem.Scan0 });
                        dstMem.Dispose();
                        return image;
                    }

                case 3:
                    {
                        var image = new CogImage24PlanarColor(source.Width, source.Height);
                        // The out parameters come back red, green, blue, and the red plane's
                        // stride is the one passed for all three planes.
                        image.Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, source.Width, source.Height, out var red, out var green, out var blue);

                        // notice the inverted order due to libraryimage being bgr
                        source.NativeCopy((uint)red.Stride, new[] { blue.Scan0, green.Scan0, red.Scan0 });
                        // Each plane's memory is released once the native copy has finished.
                        red.Dispose();
                        green.Dispose();
                        blue.Dispose();
                        return image;
                    }

                default:
                    // Channel counts other than one or three are rejected.
                    throw new NotSupportedException("Unsupported image type given");
            }
        }
    }
}
