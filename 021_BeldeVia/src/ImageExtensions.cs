/*
 * Checks whether two images are identical: sizes and pixel formats must match, then both bitmaps
 * are locked read-only and their raw memory is compared byte by byte. Both locks are released in a
 * finally block.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace BeldeVia
{
    /// <summary>
    /// This class provides extension methods for <see cref="IImage"/>.
    /// </summary>
    public static class ImageExtensions
    {
        /// <summary>
        /// Checks if the specified image is identical to the object you're calling it on.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool Compare(this IImage image, IImage target)
        {
            Bitmap bitmap = image.Bitmap;
            Bitmap targetBitmap = target.Bitmap;

            // A mismatch in width, height or pixel format returns false before any bitmap is
            // locked.
            if (bitmap.Width != targetBitmap.Width || bitmap.Height != targetBitmap.Height || bitmap.PixelFormat != targetBitmap.PixelFormat)
            {
                return false;
            }

            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
            BitmapData bitmapData2 = targetBitmap.LockBits(new Rectangle(0, 0, targetBitmap.Width, targetBitmap.Height), ImageLockMode.ReadOnly, targetBitmap.PixelFormat);

            try
            {
                unsafe
                {
                    byte* ptr = (byte*)(void*)bitmapData.Scan0;
                    byte* ptr2 = (byte*)(void*)bitmapData2.Scan0;

                    // Equal strides let one offset address the same byte in both buffers. A
                    // mismatch returns false, and the finally block still unlocks both bitmaps.
                    if (bitmapData.Stride != bitmapData2.Stride)
                    {
                        return false;
                    }

                    // For example, width 3 at 24 bits per pixel gives 9 bytes per row padded to a
                    // stride of 12, so 12 × height bytes are compared, padding included.
                    int num = System.Math.Abs(bitmapData.Stride) * bitmap.Height;

                    for (int i = 0; i < num; i++)
                    {
                        if (ptr[i] != ptr2[i])
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                // This runs whether the loop returns early or finishes.
                bitmap.UnlockBits(bitmapData);
                targetBitmap.UnlockBits(bitmapData2);
            }

            return true;
        }
    }
}
