/*
 * Three masking modes numbered 0 to 2, each with a resource-backed display name; Transparent is
 * the default value.
 */
using RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    public enum MaskingMode
    {
        [DisplayName(typeof(Resources), nameof(Resources.Transparent))]
        Transparent = 0,

        [DisplayName(typeof(Resources), nameof(Resources.Mask))]
        Mask = 1,

        [DisplayName(typeof(Resources), nameof(Resources.Overlay))]
        Overlay = 2,

    }
}
