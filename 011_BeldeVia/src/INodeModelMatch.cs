using System.Collections.ObjectModel;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Represents a Node Match.
    /// </summary>
    public interface INodeModelMatch : IReadModelMatch, IMatch
    {
        /// <summary>
        /// Contains the positions of the nodes in the node match in image coordinates.
        /// </summary>
        ReadOnlyCollection<Point> NodePoints { get; }

        /// <summary>
        /// Transformation Matrix - translation, shearing and scale of current match.
        /// </summary>
        Matrix Pose { get; }

        /// <summary>
        /// Orientation of match in degrees from [-180,180]
        /// </summary>
        double Orientation { get; }

        /// <summary>
        /// Uniform scale of match
        /// </summary>
        double Scale { get; }

        /// <summary>
        /// Aspect ratio of X scale / Y scale
        /// </summary>
        double AspectRatio { get; }

        /// <summary>
        /// Shearing of match
        /// </summary>
        double Shear { get; }
    }
}
