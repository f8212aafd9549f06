using System.Collections.Generic;

namespace BeldeVia
{
    /// <summary>
    /// A red parameters object.
    /// </summary>
    public interface IRedParameters : IToolParameters, IParameters
    {
        /// <summary>
        /// Sets the thesholds for all channels to the parameters.
        /// This method expects an occurrence of all region names.
        /// </summary>
        IReadOnlyDictionary<string, double> RegionThresholds { get; set; }
        /// <summary>
        /// Sets the colors for all channels to the parameters.
        /// This method expects an occurrence of all region names.
        /// </summary>
        IReadOnlyDictionary<string, string> RegionColors { get; set; }
        /// <summary>
        /// Some parameters such as threshold or active state can be set for either colored or simple regions. 
        /// </summary>
        bool SimpleRegions { get; set; }
        /// <summary>
        /// The number of iterations for the random sampling process.
        /// </summary>
        [ParameterType(1, "", "[1,10]")]
        int SamplingIterations { get; set; }
        /// <summary>
        /// A regular expression on the region name. If set, only matching regions will be considered during training.
        /// </summary>
        string RegionFilter { get; set; }
        /// <summary>
        /// Defines how threshold values should be automatically set.
        /// - "SimpleRegionsIndependent": set simple regions, using thresholds for each region separately.
        /// - "SimpleRegionsCommon": set simple regions, using average of thresholds for all regions combined.
        /// - "ColoredRegions": set colored regions, using thresholds for each region separately.
        /// </summary>
        AutoThresholdMode AutoThresholdMode { get; set; }
        /// <summary>
        /// Flag that indicates if calculated threshold values for every region can replace the values for different channels. 
        /// </summary>
        bool AutoThresholdOn { get; set; }
    }
}
