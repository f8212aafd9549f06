/*
 * Four levels, None at 0 through Advanced at 3, each tagged with a DisplayName attribute naming
 * its resource entry; None is the default value.
 */
using RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    public enum PerformanceLevel
    {
        [DisplayName(typeof(Resources), nameof(Resources.None))]
        None = 0,

        [DisplayName(typeof(Resources), nameof(Resources.Base))]
        Base = 1,

        [DisplayName(typeof(Resources), nameof(Resources.Standard))]
        Standard = 2,

        [DisplayName(typeof(Resources), nameof(Resources.Advanced))]
        Advanced = 3,
    }
}
