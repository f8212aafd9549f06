using System;
using System.Collections.Generic;
using System.ComponentModel;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Training
{
    /// <summary>
    /// GreenStandard Parameters
    /// </summary>
    public interface IGreenStandardParameters : IToolParametersStandard, IParameters, INotifyPropertyChanged
    {
        /// <summary>
        /// A float here but a double in the runtime interface of the same name; convert when moving
        /// values between them.
        /// </summary>
        float ProbabilityThreshold { get; set; }

        IReadOnlyDictionary<string, double> TagThresholds { get; set; }

        /// <summary>
        /// not yet implemented
        /// </summary>
        [Obsolete("not yet implemented", false)]
        IReadOnlyDictionary<string, double> TagUncertainties { get; set; }

        /// <summary>
        /// A read-only dictionary here, while IGreenToolParameters.TagColors is a mutable
        /// Dictionary; replace the whole map to change an entry.
        /// </summary>
        IReadOnlyDictionary<string, string> TagColors { get; set; }

        /// <summary>
        /// Max Buffer Size
        /// </summary>
        Size MaxBufferSize { get; }

        /// <summary>
        /// Resize
        /// </summary>
        Size ResizeSize { get; set; }

        /// <summary>
        /// Set Resize Manual
        /// </summary>
        bool IsResizeManualMode { get; set; }

        /// <summary>
        /// Outlier Image Selection
        /// </summary>
        bool OutlierOn { get; set; }

        /// <summary>
        /// Outlier Image Selection Strategy
        /// </summary>
        OutlierStrategy OutlierStrategy { get; set; }

        /// <summary>
        /// If true, generate heat map image after segmentation
        /// </summary>
        bool HeatMapOn { get; set; }
    }
}
