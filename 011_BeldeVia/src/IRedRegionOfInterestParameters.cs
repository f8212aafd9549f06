using System;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Parameters for a Red-Tool specific RegionOfInterest.
    /// </summary>
    public interface IRedRegionOfInterestParameters : IRegionOfInterestParameters
    {
        /// <summary>
        /// Enables or disables extraction of regions, only relevant in training.
        /// </summary>
        bool ExtractRegions { get; set; }

        /// <summary>
        /// Filter expression to restrict the matching areas to regions of interest only. Valid examples are "tag==A" and "tag1==A or tag2==B and tag3==A".
        /// </summary>
        String RegionFilter { get; set; }

        /// <summary>
        /// Units Mode of scale.
        /// </summary>
        UnitsMode Units { get; set; }

        /// <summary>
        /// size of input border around ROI.
        /// </summary>
        [ParameterType(100, "%", "")]
        Point Border { get; set; }

        /// <summary>
        /// Flag that control masking during regions generation.
        /// </summary>
        bool MaskRegions { get; set; }

        /// <summary>
        /// Flag to determine if regions match filter expression.
        /// </summary>
        bool FailOnFilter { get; set; }

        /// <summary>
        /// Filter expression for fail mask.
        /// </summary>
        string FailFilter { get; set; }

        /// <summary>
        /// Flag to determine whether mask of regions is recycled.
        /// </summary>
        bool RecycleMask { get; set; }

        /// <summary>
        /// Flag to determine whether mask of regions is inverted during recycling.
        /// </summary>
        bool InvertMask { get; set; }

        /// <summary>
        /// Value for grow or shrink of region of interest when using mask of regions.
        /// </summary>
        int GrowShrinkMask { get; set; }
    }
}
