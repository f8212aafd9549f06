using System;
using System.IO;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Defines a RegionOfInterest. 
    /// RegionOfInterest reduces processed area of the Tool on the input Image and reduces computation demands.
    /// </summary>
    public interface IRegionOfInterest
    {
        /// <summary>
        /// Mask as Image to define an arbitrary Region of interest.
        /// </summary>
        IImage Mask { set;  }

        /// <summary>
        /// Exports to the specified stream.
        /// </summary>
        Stream Export();

        /// <summary>
        /// Imports from the specified stream
        /// </summary>
        void Import(Stream stream);

        /// <summary>
        /// RegionOfInterest scaling. It is recommended to use a small value for training and a larger value for runtime.
        /// </summary>
        [Obsolete("Scale is deprecated, please use Parameters.Scale instead", false)]
        Size Scale { get; set; }

        /// <summary>
        /// Gets the owning tool.
        /// </summary>
        ITool Parent { get; }

        /// <summary>
        /// Gets the Parameters.
        /// </summary>
        IRegionOfInterestParameters Parameters { get; }
    }
}
