using RalteFen.NET.Interfaces;
using Properties = RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    /// <summary>
    /// Defines the masking mode for an ROI.
    /// </summary>
    public enum MaskingMode
    {
        /// <summary>
        /// The area is masked transparently.
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Transparent")]
        Transparent = 0,

        /// <summary>
        /// The region is added to the mask.
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Mask")]
        Mask = 1,

        /// <summary>
        /// The region is only visible in the mask.
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Overlay")]
        Overlay = 2
    }
}
