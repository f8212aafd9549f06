using System;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// This interface allows locked data access to IPlanarImage.
    /// </summary>
    public interface IPlanarImageLock : IImageLock, IDisposable
    {
        /// <summary>
        /// Array of Pointers to Pixel Data for each plane. If step&gt;0, pixel[0] points to top-left corner.
        /// </summary>
        IntPtr[] PixelDatas { get; }

        /// <summary>
        /// step in bytes.
        /// </summary>
        Int32[] Steps { get; }
    }
}
