using RalteFen.NET.Interfaces;
using Properties = RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    /// <summary>
    /// Object size and shape units.
    /// </summary>
    public enum UnitsMode
    {
        /// <summary>
        /// Values are relative to a fixed shorter axis of the ROI rectangle (50% means in the middle)
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Percent")]
        Percent = 0,

        /// <summary>
        /// Values are absolute in pixels
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Pixel")]
        Pixel = 1
    }
}
