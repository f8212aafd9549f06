namespace BeldeVia
{
    /// <summary>
    /// Values start at 1, so 0 is not a defined format.
    /// </summary>
    public enum ImageFormat
    {
        PNG = 1,
        BMP = 2,
        JPEG = 3,
        TIFF = 4,
        NATIVE = 5,
        RAW = 6,

        // Hints a caller gives an image rather than file formats (engine numbers unknown).
        Auto = 0,
        Invalid = -1,
        Mono8 = 7,
        Rgb8 = 8,
        Rgba8 = 9,
        Grayscale = 10,
        NET_IMAGE = 11
    }
}
