/*
 * Runtime settings for the standard red tool: per-region thresholds, class colors, region
 * simplification, filtering and smoothing, a batch optimization switch, and auto-threshold mode
 * and switch.
 */
using System.Collections.Generic;

namespace BeldeVia.Runtime
{
    public interface IRedStandardParameters : IToolParametersStandard
    {
        IReadOnlyDictionary<string, double> RegionThresholds { get; set; }
        IReadOnlyDictionary<string, string> ClassColors { get; set; }
        bool SimpleRegions { get; set; }
        string RegionFilter { get; set; }

        bool OptimizedBatchSizeOn { get; set; }

        bool RegionSmoothing { get; set; }
        AutoThresholdMode AutoThresholdMode { get; set; }

        bool AutoThresholdOn { get; set; }
    }
}
