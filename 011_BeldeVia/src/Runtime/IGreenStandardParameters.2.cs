/*
 * Runtime settings that add a double ProbabilityThreshold, a class-to-color string map and a
 * settable BatchSize to the standard tool parameters.
 */
using System;
using System.Collections.Generic;

namespace BeldeVia.Runtime
{
    public interface IGreenStandardParameters : IToolParametersStandard
    {
        double ProbabilityThreshold { get; set; }
        [Obsolete("not yet implemented")]
        IReadOnlyDictionary<string, double> ClassThresholds { get; set; }
        [Obsolete("not yet implemented")]
        IReadOnlyDictionary<string, double> ClassUncertainties { get; set; }
        
        IReadOnlyDictionary<string, string> ClassColors { get; set; }

        int BatchSize { get; set; }
    }
}
