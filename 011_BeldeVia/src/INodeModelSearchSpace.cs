#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Search space for node pattern. 
    /// Limits the area in which matching will be done, thereby increasing node accuracy and performance.
    /// Also gets adjusted when manipulating search space.
    /// Search space will be clamped according to Model size after any manipulations to prevent invalid inputs.
    /// </summary>
    public interface INodeModelSearchSpace : IModelSearchSpace
    {
        /// <summary>
        /// Scale search space [0,inf].
        /// </summary>
        Interval Scale { get; set; }

        /// <summary>
        /// Option to clamp results according Scale interval. This results in matching that are partially out of window or ROI to not be returned.
        /// </summary>
        bool ClampScale { get; set; }

        /// <summary>
        /// Aspect Ratio search space [0,inf].
        /// </summary>
        Interval AspectRatio { get; set; }

        /// <summary>
        /// Option to clamp results according AspectRatio interval. This results in matching that are partially out of window or ROI to not be returned.
        /// </summary>
        bool ClampAspectRatio { get; set; }

        /// <summary>
        /// Shear search space []
        /// </summary>
        Interval Shear { get; set; }

        /// <summary>
        /// Option to clamp results according Shear interval. This results in matching that are partially out of window or ROI to not be returned.
        /// </summary>
        bool ClampShear { get; set; }
    }
}
