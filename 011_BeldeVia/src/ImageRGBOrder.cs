using RalteFen.NET.Interfaces;

namespace BeldeVia
{
    /// <summary>
    /// Image RGB color mapping mode of single or multi channel image.
    /// </summary>
    public enum ImageRGBOrder
    {
        /// <summary>
        /// Red Green Blue color mapping
        /// </summary>
        RGB = 1,

        /// <summary>
        /// Blue Green Red color mapping
        /// </summary>
        BGR = 2,

        /// <summary>
        /// Used for images with a single channel (grayscale)
        /// </summary>
        None = -1
    }
}
