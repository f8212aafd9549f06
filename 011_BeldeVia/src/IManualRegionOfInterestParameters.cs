namespace BeldeVia
{
    /// <summary>
    /// The parameters of a manual region of interest.
    /// </summary>
    public interface IManualRegionOfInterestParameters : IRegionOfInterestParameters
    {
        /// <summary>
        /// Defines how the manual region of interest is placed relative to the pixel perfect inspection
        /// tool. The mode of operation is defined by a number, where the following numbers have the following
        /// meaning: 0 = Position and size of the ROI are defined with the points or with one of the
        /// convenience functions described above. 1 = Place the ROI at the position and size of the PP tool,
        /// which will be elongated by 2 * Border in each direction (see below). 2 = Place the ROI at the
        /// position and size of the PP tool, defining the ROI as the complement of the PP tool, i.e. it will
        /// view the shape of the PP tool outside, with border ring width Border in each direction. In this
        /// case a mask image has to be provided as description of the inspection area, which can be created
        /// for example using the given convenience functions.
        /// Each of the above modes will set ROI points in image coordinates.
        /// </summary>
        ManualRegionOfInterestMode Mode { get; set; }

        /// <summary>
        /// Defines the units of the ROI <see cref="Offset"/> and <see cref="Size"/> parameters. The value can be one of the following "px" or "pix": The offset or size is measured in pixels (independent of the camera resolution). "%" or "image": The offset and size are measured in percent of the actual image size. "mm" or "cal": The offset and size are measured in calibrated units, according to the mapping parameters defined by <see cref="IImageChannel2.Calibration"/>. These parameters must be set either when the image is acquired by the camera or via the set_calibration() function described below. Example for units.xml In order to enable compatibility with Raltefen Toolkit 7.2 scripts, the following values are also supported here: 1 is like "%", 2 is like "px", 4 is like "cal".
        /// </summary>
        UnitsMode Units { get; set; }

        /// <summary>
        /// The offset of the ROI and the size can be defined with these parameters, with the units defined
        /// by the Units parameter described above. The semantic of the offset and of the size must not be
        /// defined using the units. For example, when the units are "mm", the Offset parameter defines the
        /// center of the ROI in millimeters, the x and y size define the size of the ROI in the x and y
        /// dimension, also specified in millimeters. However the "mm" in the name is not implied, using the
        /// accompanying angle can lead to geometrically wrong patterns in the ROI.
        /// </summary>
        [ParameterType(1e2, "%", "")]
        Point Offset { get; set; }
        /// <summary>
        /// The offset of the ROI and the size can be defined with these parameters, with the units defined
        /// by the Units parameter described above. The semantic of the offset and of the size must not be
        /// defined using the units. For example, when the units are "mm", the Offset parameter defines the
        /// center of the ROI in millimeters, the x and y size define the size of the ROI in the x and y
        /// dimension, also specified in millimeters. However the "mm" in the name is not implied, using the
        /// accompanying angle can lead to geometrically wrong patterns in the ROI.
        /// </summary>
        [ParameterType(1e2, "%", "")]
        Size Size { get; set; }

        /// <summary>
        /// The rotation angle is by default specified in degrees. The angle must not be defined by using the units.
        /// </summary>
        [ParameterType(180.0 / System.Math.PI, "°", "")]
        double Angle { get; set; }

        /// <summary>
        /// This parameter defines a rectangular grid area where the ROI will be divided into. Inspection
        /// tools usually operate on the basis of views. If the ROI consists of more than one view, it can
        /// happen that a bad part is only detected on one view, but the detection as a bad part is not
        /// reported by the model.
        /// </summary>
        Size SplittingGrid { get; set; }

        /// <summary>
        /// Raised with the parameter name when a parameter changes.
        /// </summary>
        event ParameterChangedHandler Changed;
    }
}
