/*
 * Sizes are given either as Percent, the default 0, or as Pixel at 1, each with a resource-backed
 * display name.
 */
using RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    public enum UnitsMode
    {
        [DisplayName(typeof(Resources), nameof(Resources.Percent))]
        Percent = 0,

        [DisplayName(typeof(Resources), nameof(Resources.Pixel))]
        Pixel = 1,
    }
}
