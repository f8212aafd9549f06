using System;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Common search space parameters for model types.
    /// </summary>
    public interface IModelSearchSpace
    {
        /// <summary>
        /// Horizontal search space [-1,1]
        /// </summary>
        [ParameterType(100.0, "%", "")]
        Interval X { get; set; }

        /// <summary>
        /// Option to clamp results according X interval. This results in matching that are partially out of window or ROI to not be returned.
        /// </summary>
        bool ClampX { get; set; }

        /// <summary>
        /// Vertical search space [-1,1]
        /// </summary>
        [ParameterType(100.0, "%", "")]
        Interval Y { get; set; }

        /// <summary>
        /// Option to clamp results according Y interval. This results in matching that are partially out of window or ROI to not be returned.
        /// </summary>
        bool ClampY { get; set; }

        /// <summary>
        /// Angle search space [-pi,pi] (input in deg)
        /// </summary>
        [ParameterType(180.0 / Math.PI, "°", "")]
        Interval Angle { get; set; }

        /// <summary>
        /// Option to clamp results according Angle interval. This results in matching that are partially out of window or ROI to not be returned.
        /// </summary>
        bool ClampAngle { get; set; }
    }
}
