/*
 * Chooses where a manual region of interest comes from; the first three values take display text
 * from resource entries, while FullImage carries no DisplayName attribute.
 */
using RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    public enum ManualRegionOfInterestMode
    {
        [DisplayName(typeof(Resources), nameof(Resources.Internal))]
        Internal = 0,

        [DisplayName(typeof(Resources), nameof(Resources.External_Fixture))]
        External = 1,

        [DisplayName(typeof(Resources), nameof(Resources.External_ROI))]
        ExternalSize = 2,

        /// <summary>The region is the whole image (new value).</summary>
        FullImage = 3,
    }
}
