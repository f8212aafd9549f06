/*
 * Performance tiers with values rising from None (0) to Advanced (3).
 */
using RalteFen.NET.Interfaces;
using Properties = RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    public enum PerformanceLevel
    {
        /// <summary>
        /// Each DisplayName attribute gives a key that is looked up in Properties.Resources for the
        /// label shown.
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "None")]
        None = 0,

        [DisplayName(typeof(Properties.Resources), "Base")]
        Base = 1,

        [DisplayName(typeof(Properties.Resources), "Standard")]
        Standard = 2,

        [DisplayName(typeof(Properties.Resources), "Advanced")]
        Advanced = 3
    }
}
