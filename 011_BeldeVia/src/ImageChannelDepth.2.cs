/*
 * Names two channel depths; Depth8 has the value 0, so it is the default.
 */
namespace BeldeVia
{
    public enum ImageChannelDepth
    {
        Depth8,
        Depth16
    }
}
