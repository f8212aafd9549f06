using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace BeldeVia
{
    /// <summary>
    /// Interface with all IRedView properties, plus IRedLabeledView.
    /// </summary>
    public interface IRedLabeledView : IRedView, ILabeledView
    {
        /// <summary>
        /// Named regions, found in every frame.
        /// </summary>
        ReadOnlyCollection<IRegion> LabeledRegions { get; }


        /// <summary>
        /// Returns the background value for each channel.
        /// </summary>
        /// <returns></returns>
        ReadOnlyDictionary<string, double> Background { get; }

        /// <summary>
        /// Returns the labeled regions metrics. This XMLElement is provided by tool and lists several metrics used to understand the performance of the labeled regions.
        /// </summary>
        XmlElement Metrics { get; }

        /// <summary>
        /// List of Checks that were run on Metrics.
        /// </summary>
        ReadOnlyCollection<ILabelCheckResult> LabelCheckResults { get; }

        /// <summary>
        /// Similar to Metric when a the toool uses a label comparision to evaluate label quality. Range from 0 to 1, 0 will be no texture on any region, while 1 means full texture everywhere. This one will be affected by the regions with 0 coverage and raise flag if any detected.
        /// </summary>
        double LabelQuality { get; }

        /// <summary>
        /// True is any regions were labeled
        /// </summary>
        bool HasLabeledRegion { get; }
    }
}
