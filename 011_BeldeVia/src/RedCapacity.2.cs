/*
 * Capacity sizes run from Huge at 0 to Tiny at 4, so higher numbers name smaller sizes; Huge is
 * the default, and display names come from resources.
 */
using RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    public enum RedCapacity
    {
        [DisplayName(typeof(Resources), nameof(Resources.Huge))]
        Huge = 0,

        [DisplayName(typeof(Resources), nameof(Resources.Large))]
        Large = 1,

        [DisplayName(typeof(Resources), nameof(Resources.Medium))]
        Medium = 2,

        [DisplayName(typeof(Resources), nameof(Resources.Small))]
        Small = 3,

        [DisplayName(typeof(Resources), nameof(Resources.Tiny))]
        Tiny = 4
    }
}
