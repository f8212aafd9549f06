namespace BeldeVia
{
    /// <summary>
    /// Standard channel depth for a per channel image.
    /// </summary>
    public enum ImageChannelDepth
    {
        /// <summary>
        /// 8 bits per channel (1 byte per pixel if one channel).
        /// </summary>
        Depth8 = 0,

        /// <summary>
        /// 16 bits per channel (2 bytes per pixel if one channel).
        /// </summary>
        Depth16 = 1
    }
}
