/*
 * Color channel order; None is -1, so default value 0 matches no member.
 */
namespace BeldeVia
{
    public enum ImageRGBOrder
    {
        RGB = 1,
        BGR = 2,
        None = -1
    }
}
