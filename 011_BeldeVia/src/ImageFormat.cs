namespace BeldeVia
{
    /// <summary>
    /// Open standard of the image files.
    /// </summary>
    public enum ImageFormat
    {
        /// <summary>
        /// Portable Network Graphics https://en.wikipedia.org/wiki/Portable_Network_Graphics
        /// </summary>
        PNG = 1,

        /// <summary>
        /// Bitmap Image File https://en.wikipedia.org/wiki/BMP_file_format
        /// </summary>
        BMP = 2,

        /// <summary>
        /// Joint Photographic Experts Group https://en.wikipedia.org/wiki/JPEG
        /// </summary>
        JPEG = 3,

        /// <summary>
        /// Tag Image File Format https://en.wikipedia.org/wiki/Tagged_Image_File_Format
        /// </summary>
        TIFF = 4,

        /// <summary>
        /// The RalteFen Image Format. See <see cref="IStream.CreateWritableBuffer(int, int, ImageFormat, RaltefenPixelFormat, ImageRGBOrder)"/>
        /// </summary>
        NATIVE = 5,

        /// <summary>
        /// Raw memory. See <see cref="IStream.CreateWritableBuffer(int, int, ImageFormat, RaltefenPixelFormat, ImageRGBOrder)"/>
        /// </summary>
        RAW = 6
    }
}
