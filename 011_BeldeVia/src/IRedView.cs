using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Represents the result of a Red-Tool operation on one sample.
    /// </summary>
    public interface IRedView : IView
    {
        /// <summary>
        /// Indicates whether a HeatMap is present.
        /// </summary>
        bool HasHeatMap { get; }

        /// <summary>
        /// HeatMap is a color-coded verification image (more reddish = more suspicious). 
        /// In extraction mode a separate HeatMap is created per region. Check whether a HeatMap is present before accessing.
        /// </summary>
        IImage HeatMap { get; }

        /// <summary>
        /// Each entry in ScoreMaps contains the score map for a particular category. The value in each pixel corresponds to the probability that the pixel belongs to the particular category. Only exists for segmentation networks.
        /// </summary>
        ReadOnlyCollection<IMap> ScoreMaps { get; }
        
        /// <summary>
        /// Each entry in FilteredScoreMaps contains the score map for a particular category after applying an application-specific filter. Only exists for segmentation networks.
        /// </summary>
        ReadOnlyCollection<IMap> FilteredScoreMaps { get; }

        /// <summary>
        /// If the Red-Tool used extraction to create sub-regions, then this contains those regions.
        /// </summary>
        ReadOnlyCollection<IRegion> Regions { get; }

        /// <summary>
        /// Score of the view. For verification trained system a score of 1 means 100% confident that there are no flaws. For verification score of 0 means 100% confident that there are flaws.
        /// For overlap trained systems a score of 1 means 'in line with the expectation' and lower scores indicate deviation.
        /// For most use-cases the score is equivalent to the 'deviation' (except for overlays where the score is output as a percent, thus 0.1 in Tool Result equals 10 in Deviation / HeatMaps). 
        /// On the right is a list of scores for each functionality. On the top the overall score of the Sample is provided. 
        /// This is also used for decisioning in the Red tool when no explicit FilterExpression is set.
        /// </summary>
        double Score { get; }

        /// <summary>
        /// Same as 'Score' but with the application of filters.
        /// </summary>
        double FilteredScore { get; }

        /// <summary>
        /// Alias for Score.
        /// </summary>
        [Obsolete("Deviation is an alias for Score, please use Score")]
        double Deviation { get; }

        /// <summary>
        /// List of Regions with their scores.
        /// </summary>
        /// <seealso cref="BeldeVia.IRegion"/>
        ReadOnlyDictionary<string, double> Scores { get; }

        /// <summary>
        /// Scores of the regions left after filtering, by region name.
        /// </summary>
        ReadOnlyDictionary<string, double> FilteredScores { get; }
        
        /// <summary>
        /// Thresholds for each region
        /// </summary>
        ReadOnlyDictionary<string, double> RegionThresholds { get; }

        /// <summary>
        /// Uncertainty of the tool determines how certain the tool was in its decisioning. Only existed in models that were created with a BeldeVia version higher than 2.1.6301.
        /// </summary>
        double Uncertainty { get; }


        /// <summary>
        /// Flags whether or not the image has ALEncoding (default false), only has values if view was created with a model created with a BeldeVia version higher than 2.1.6301
        /// </summary>
        bool ALEncoded { get; }
        
    }
}
