/*
 * Enumerates license kinds with fixed integer values, each tagged with a DisplayName attribute
 * that points at a resource entry supplying its shown text.
 */
using RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    public enum LicenseType
    {
        /// <summary>
        /// Unavailable is 0, so an unset LicenseType reads as Unavailable.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.Unavailable))]
        Unavailable = 0,

        [DisplayName(typeof(Resources), nameof(Resources.Runtime))]
        Runtime = 1,
        
        [DisplayName(typeof(Resources), nameof(Resources.Training))]
        Training = 2,

        [DisplayName(typeof(Resources), nameof(Resources.LicenseType_RalteFenInternal))]
        RalteFenInternal = 3,

        [DisplayName(typeof(Resources), nameof(Resources.LincenseType_LabelingOnly))]
        LabelingOnly = 4,

        /// <summary>
        /// The two focused-only kinds pair a training value at 5 with a runtime value at 6.
        /// </summary>
        [DisplayName(typeof(Resources), nameof(Resources.LincenseType_TrainRedGreenFocusedOnly))]
        TrainRedGreenFocusedOnly = 5,

        [DisplayName(typeof(Resources), nameof(Resources.LincenseType_RuntimeRedGreenFocusedOnly))]
        RuntimeRedGreenFocusedOnly = 6,
    }
}
