using RalteFen.NET.Interfaces;
using Properties = RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    /// <summary>
    /// Describes possible license types (features) for a FrontEnd RalteFen License.
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// No RalteFen license found
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Unavailable")]
        Unavailable = 0,

        /// <summary>
        /// Access to BeldeVia.Runtime
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Runtime")]
        Runtime = 1,

        /// <summary>
        /// Full access to BeldeVia.Training
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Training")]
        Training = 2,

        /// <summary>
        /// Full access to BeldeVia.Runtime and BeldeVia.Training
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "LicenseType_RalteFenInternal")]
        RalteFenInternal = 3,

        /// <summary>
        /// Access to BeldeVia.Training. RedTool and Anomaly Detection Tool can only be used for labeling or labeling + export and not to analyze or train regions
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "LincenseType_LabelingOnly")]
        LabelingOnly = 4,

        /// <summary>
        /// The display name comes from a resource key; keep the key text exactly as it is, since a
        /// changed key no longer matches its resource.
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "LincenseType_TrainRedGreenFocusedOnly")]
        TrainRedGreenFocusedOnly = 5,

        /// <summary>
        /// Member numbers are fixed; give a new license type a new number. Unavailable is 0, so an
        /// unset LicenseType reads as Unavailable.
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "LincenseType_RuntimeRedGreenFocusedOnly")]
        RuntimeRedGreenFocusedOnly = 6,
    }
}
