using System;
using System.Collections.ObjectModel;


namespace BeldeVia
{
    /// <summary>
    /// Represents a Match (e.g. Read)
    /// </summary>
    public interface IMatch
    {
        /// <summary>
        /// Model name
        /// </summary>
        string ModelName { get; }

        /// <summary>
        /// Match score
        /// </summary>
        double Score { get; }

        /// <summary>
        /// Matches which are covered by this match. This relationship is defined by matches having overlapping bounding box. 
        /// For Read this is the Read which overlaps with this read. 
        /// For Regex this is the underlying features which make up this match.
        /// </summary>
        IMatch Covers { get; }

        /// <summary>
        /// True if this match is selected.
        /// </summary>
        bool IsSelected { get; }

        /// <summary>
        /// Features which make up this match. 
        /// For Read this is the single character of the match. 
        /// Regex, Sring and Node models have just a single feature which represents the whole match. 
        /// </summary>
        ReadOnlyCollection<IFeature> Features { get; }

        /// <summary>
        /// Feature string of this match.
        /// </summary>
        [Obsolete("FeatureString is deprecated, please cast to the actual Model instance and use the corresponding Property", false)]
        string FeatureString { get; }

        /// <summary>
        /// Purified string.
        /// </summary>
        [Obsolete("PrettifiedString is deprecated, please cast to the actual Model instance and use the corresponding Property", false)]
        string PrettifiedString { get; }

        /// <summary>
        /// Detection location in window coordinates
        /// </summary>
        /// <remarks>Points are ordered as follows: bottom left, bottom right, top right, top left</remarks>
        [Obsolete("Points is deprecated, please cast to the actual Model instance and use the corresponding Property", false)]
        ReadOnlyCollection<Point> Points { get; }

        /// <summary>
        /// Transformation Matrix - translation, shearing and scale of current match.
        /// </summary>
        [Obsolete("Pose is deprecated, please cast to the actual Model instance and use the corresponding Property", false)]
        Matrix Pose { get; }

        /// <summary>
        /// Center position of match
        /// </summary>
        [Obsolete("Position is deprecated, please cast to the actual Model instance and use the corresponding Property", false)]
        Point Position { get; }

        /// <summary>
        /// Orientation of match in degrees from [-180,180]
        /// </summary>
        [Obsolete("Orientation is deprecated, please cast to the actual Model instance and use the corresponding Property", false)]
        double Orientation { get; }

        /// <summary>
        /// Uniform scale of match
        /// </summary>
        [Obsolete("Scale is deprecated, please cast to the actual Model instance and use the corresponding Property", false)]
        double Scale { get; }

        /// <summary>
        /// Aspect ratio of X scale / Y scale
        /// </summary>
        [Obsolete("AspectRatio is deprecated, please cast to the actual Model instance and use the corresponding Property", false)]
        double AspectRatio { get; }

        /// <summary>
        /// Shearing of match
        /// </summary>
        [Obsolete("Shear is deprecated, please cast to the actual Model instance and use the corresponding Property", false)]
        double Shear { get; }
    }
}
