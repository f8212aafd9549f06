/*
 * Training settings for the standard green tool: probability threshold, class colors, resize size
 * and manual resize switch, outlier switch with a strategy, heat map switch, and a read-only
 * maximum buffer size.
 */
using System;
using System.Collections.Generic;

namespace BeldeVia.Training
{
    public interface IGreenStandardParameters : IToolParametersStandard
    {
        /// <summary>
        /// Declared as float here, while the runtime counterpart declares a double
        /// ProbabilityThreshold.
        /// </summary>
        float ProbabilityThreshold { get; set; }
        [Obsolete("not yet implemented")]
        IReadOnlyDictionary<string, double> ClassThresholds { get; set; }
        [Obsolete("not yet implemented")]
        IReadOnlyDictionary<string, double> ClassUncertainties { get; set; }
        
        IReadOnlyDictionary<string, string> ClassColors { get; set; }

        Size MaxBufferSize { get; }

        Size ResizeSize { get; set; }

        bool IsResizeManualMode { get; set; }

        bool OutlierOn { get; set; }

        OutlierStrategy OutlierStrategy { get; set; }

        bool HeatMapOn { get; set; }
    }
}
