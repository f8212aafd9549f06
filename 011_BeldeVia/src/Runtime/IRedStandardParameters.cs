/*
 * Runtime Red standard-tool parameters: per-region thresholds and class colors keyed by string,
 * region filtering and smoothing, batch optimization and automatic thresholding, with change
 * notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Runtime
{
    public interface IRedStandardParameters : IToolParametersStandard, IParameters, INotifyPropertyChanged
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
