using System;
using System.ComponentModel;

namespace BeldeVia
{
    /// <summary>
    /// <para>
    ///     IRedRegionOfInterest defines the mode of operation for the RED-DLL region of interest. 
    /// </para>
    /// </summary>
    public interface IRedRegionOfInterest : IRegionOfInterest
    {
        /// <summary>
        /// The tool parameters
        /// </summary>
        IRedRegionOfInterestParameters Parameters { get; }

        /// <summary>
        /// This flag defines the source of the mask that is to be applied on imagery for the purpose of 
        /// refining the search for the regions of interest. When it’s set to 0 (false), the mask can be 
        /// created within the tool at the Designer or applied as landmarks. When the flag is set to 1 
        /// (true), the mask must be set by the custom Python script. In this case, the ROI concept must 
        /// also be subclassed and a means to supply the view configuration as implemented for the found 
        /// ROI must be provided.
        /// </summary>
        [System.Obsolete("ExtractRegions is deprecated, please use Parameters.ExtractRegions instead")]
        bool ExtractRegions { get; set; }

        /// <summary>
        /// Used when ExtractRegions is true. A regular expression on region names.
        /// </summary>
        [System.Obsolete("RegionFilter is deprecated, please use Parameters.RegionFilter instead")]
        string RegionFilter { get; set; }

        /// <summary>
        /// Defines the units of the ROI Border parameters. The value can be one of the following: "px" or "pix": 
        /// The offset or size is measured in pixels (independent of the camera resolution). "%" or "image": 
        /// The offset and size are measured in percent of the actual image size. The semantic of Offset, 
        /// Size, and Angle must not be defined using the units.
        /// </summary>
        [System.Obsolete("Units is deprecated, please use Parameters.Units instead")]
        UnitsMode Units { get; set; }
        /// <summary>
        /// Used when ExtractRegions is true. An addition around the actual mask, can be useful for the 
        /// mask to be slightly larger or smaller on one of the edges.
        /// </summary>
        [System.Obsolete("Border is deprecated, please use Parameters.Border instead")]
        [ParameterType(100, "%", "")]
        Point Border { get; set; }
        /// <summary>
        /// Flag that indicates if the mask must also be applied to the imagery being processed. In some 
        /// cases, this is required because of the way averaging is applied, so the correct ROI is trained.
        /// </summary>
        [System.Obsolete("MaskRegions is deprecated, please use Parameters.MaskRegions instead")]
        bool MaskRegions { get; set; }
        /// <summary>
        /// Used when MaskRegions is true. Flag that indicates if a failure on a ROI shall be considered 
        /// Rejecting. if false, Every ROI failing will return a <see cref="IView"/> with 
        /// <see cref="IView.State"/> == "Rejecting". In this case, <see cref="IRedLabeledView.LabeledRegions"/>
        /// will be empty and <see cref="IRedLabeledView.HasLabeledRegion"/> will be set to false. 
        /// If true, any failure will mark all regions as masked. This is useful if the mask will 
        /// reappear on the next sample so it is smoothed out.
        /// You may consider to have this one to true if your IRedRegionOfInterest will also return True for recycling. 
        /// Unless you have for some cases to have specific behaviour and <see cref="ExtractRegions"/> to false, as in this
        /// sample: you might want to have this to False in case all regions needs to be 
        /// found in the IRedRegionOfInterest regardless of RED results, in such a way that you will be able to detect failure for one or several
        /// regions: you won't recycle when one region fails.
        /// </summary>
        [System.Obsolete("FailOnFilter is deprecated, please use Parameters.FailOnFilter instead")]
        bool FailOnFilter { get; set; }
        /// <summary>
        /// Used when FailOnFilter is true. Regular expression matching region names that should be 
        /// always considered failures if not found on a ROI.
        /// </summary>
        [System.Obsolete("FailFilter is deprecated, please use Parameters.FailFilter instead")]
        string FailFilter { get; set; }
        /// <summary>
        /// Used when ExtractRegions is true. Flag that activates the use of a previous mask if the 
        /// current one cannot be determined. The use case for this is where only one region can 
        /// be used for ROI and that region isn’t found.
        /// </summary>
        [System.Obsolete("RecycleMask is deprecated, please use Parameters.RecycleMask instead")]
        bool RecycleMask { get; set; }
        /// <summary>
        /// Used when ExtractRegions is true. Mask polarity flag. If false, any area outside of 
        /// the region will be also part of the mask. If true, only within the regions.
        /// </summary>
        [System.Obsolete("InvertMask is deprecated, please use Parameters.InvertMask instead")]
        bool InvertMask { get; set; }

        /// <summary>
        /// Used when ExtractRegions is true. Pixel offset perpendicular to the edge of the mask to make 
        /// the RED-DLL region bigger or smaller. This is meant as a tolerance away 
        /// from the mask, meaning being too close can cause false detections.
        /// </summary>
        [System.Obsolete("GrowShrinkMask is deprecated, please use Parameters.GrowShrinkMask instead")]
        int GrowShrinkMask { get; set; }
    }

}
