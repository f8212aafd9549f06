using RalteFen.NET.Interfaces;
using Properties = RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    /// <summary>
    /// Defines the dependency mode between the manual Region of Interest and the input activity.
    /// </summary>
    public enum ManualRegionOfInterestMode
    {
        /// <summary>
        /// The manual Region of Interest is in aligned mode, its position and orientation are relative to the input activity.
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Internal")]
        Internal = 0,

        /// <summary>
        /// The manual Region of Interest is in fixture mode, its position and orientation are absolute in the input activity.
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "External_Fixture")]
        External = 1,

        /// <summary>
        /// The manual Region of Interest size is in external mode, its dimensions are absolute.
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "External_ROI")]
        ExternalSize = 2
    }
}
