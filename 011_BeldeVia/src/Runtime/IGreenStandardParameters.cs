/*
 * Runtime Green standard-tool parameters: a double probability threshold, per-tag thresholds and
 * colors keyed by tag name, and a batch size, with change notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Runtime
{
    public interface IGreenStandardParameters : IToolParametersStandard, IParameters, INotifyPropertyChanged
    {
        double ProbabilityThreshold { get; set; }

        /// <summary>
        /// The read-only dictionary type has no mutating members, so changing values means
        /// assigning a whole map through the setter.
        /// </summary>
        IReadOnlyDictionary<string, double> TagThresholds { get; set; }

        /// <summary>
        /// not yet implemented
        /// </summary>
        [Obsolete("not yet implemented", false)]
        IReadOnlyDictionary<string, double> TagUncertainties { get; set; }

        IReadOnlyDictionary<string, string> TagColors { get; set; }

        int BatchSize { get; set; }
    }
}
