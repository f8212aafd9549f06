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
        RAW = 6
    }
}
