using System.Collections.ObjectModel;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Class for a Red-Tool region.
    /// </summary>
    public interface IRegion
    {
        /// <summary>
        /// Returns the suggested name or class of the region.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns Color as Hex code.
        /// </summary>
        string Color { get; }

        /// <summary>
        /// Score of the region.
        /// </summary>
        double Score { get; }

        /// <summary>
        /// Deviation of region, identical to Score.
        /// </summary>
        double Deviation { get; }

        /// <summary>
        /// Area of region in pixel.
        /// </summary>
        double Area { get; }

        /// <summary>
        /// Returns perimeter of region in pixel.
        /// </summary>
        double Perimeter { get; }

        /// <summary>
        /// Returns a value of how compact (distance to Center / Max distance to edge compared to boundingbox) the shape is.
        /// 2 is a square and higher values are elongated.
        /// </summary>
        double Compactness { get; }

        /// <summary>
        /// Return percentage covering verification image
        /// </summary>
        double Coverage { get; }

        /// <summary>
        /// Width of region in pixels.
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Height of region in pixels.
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Position of region in pixel.
        /// </summary>
        Point Center { get; }

        /// <summary>
        /// All points defining the outline of the region.
        /// </summary>
        ReadOnlyCollection<Point> Outer { get; }

        /// <summary>
        /// Ignored.
        /// </summary>
        ReadOnlyCollection<ReadOnlyCollection<Point>> Inners { get; }

        /// <summary>
        /// true if this region is selected.
        /// </summary>
        bool IsSelected { get; }

        /// <summary>
        /// if true overlapping regions are covered by this one.
        /// </summary>
        ReadOnlyCollection<IRegion> Covers { get; }
    }
}
