// Stand-in for the VisionPro SDK's graphics, shapes and records (not served): own code written from this repo's callers.
using System.Collections.Generic;
using System.Linq;

namespace Cognex.VisionPro
{
    /// <summary>Graphic colours; the value is the 0xRRGGBB colour.</summary>
    public enum CogColorConstants
    {
        Red = 0xFF0000,
        Green = 0x00FF00,
        Blue = 0x0000FF,
    }

    /// <summary>What a mapped shape takes over from its source: All = geometry plus colour and space name.</summary>
    public enum CogCopyShapeConstants
    {
        All,
    }

    public interface ICogGraphic
    {
        CogColorConstants Color { get; set; }
    }

    public interface ICogShape : ICogGraphic
    {
        /// <summary>Name of the coordinate space the shape's coordinates are in ("#" = the image's root space).</summary>
        string SelectedSpaceName { get; set; }
    }

    /// <summary>One node of a result tree: a label, the content it shows (graphic or image) and its children.</summary>
    public interface ICogRecord
    {
        string Annotation { get; set; }

        object Content { get; set; }

        IList<ICogRecord> SubRecords { get; }
    }

    /// <summary>Axis-aligned rectangle.</summary>
    public class CogRectangle : ICogShape
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public CogColorConstants Color { get; set; }

        public string SelectedSpaceName { get; set; }

        /// <summary>The rectangle's corners mapped through the transform (a polygon in general).</summary>
        public ICogShape Map(CogTransform2DLinear transform, CogCopyShapeConstants mode)
        {
            var corners = new[] { (X, Y), (X + Width, Y), (X + Width, Y + Height), (X, Y + Height) };
            var polygon = new CogPolygon(corners.Select(c =>
            {
                transform.MapPoint(c.Item1, c.Item2, out var x, out var y);
                return (x, y);
            }));
            if (mode == CogCopyShapeConstants.All)
            {
                polygon.Color = Color;
                polygon.SelectedSpaceName = SelectedSpaceName;
            }
            return polygon;
        }
    }

    /// <summary>A text label whose top-left corner is at X, Y.</summary>
    public class CogGraphicLabel : ICogShape
    {
        public double X { get; set; }

        public double Y { get; set; }

        public string Text { get; set; }

        public CogColorConstants Color { get; set; }

        public string SelectedSpaceName { get; set; }
    }

    /// <summary>Closed polygon; the result of mapping a shape.</summary>
    public class CogPolygon : ICogShape
    {
        public CogPolygon(IEnumerable<(double X, double Y)> vertices) => Vertices = vertices.ToArray();

        public (double X, double Y)[] Vertices { get; }

        public CogColorConstants Color { get; set; }

        public string SelectedSpaceName { get; set; }
    }
}
