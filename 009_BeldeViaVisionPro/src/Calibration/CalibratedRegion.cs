using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia.VisionPro.Records;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.QuickBuild;
using Cognex.VisionPro.Inspection;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.Matcher;
using Cognex.VisionPro.OCRMax;
using Cognex.VisionPro.ID;
using Cognex.VisionPro.FGGroup.Graphic;
using Cognex.VisionPro.ToolGroup.Internal;
using Cognex.VisionPro.ToolGroup;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.ResultsAnalysis;
using BeldeVia.VisionPro.Library;

namespace BeldeVia.VisionPro.Calibration
{
    /// <summary>
    /// Presents a wrapped region in calibrated coordinates. Geometry (points, centre, area,
    /// perimeter, size) is mapped through the linear transform, while name, colour, score and
    /// similar values pass through unchanged.
    /// </summary>
    public class CalibratedRegion : IRegion
    {
        private IRegion _region;
        private CogTransform2DLinear _xform;

        /// <summary>
        /// Mapped polygons are built on first access and cached. Changing the wrapped region or the
        /// transform afterwards is not reflected.
        /// </summary>
        private ReadOnlyCollection<Point> _outer;
        private ReadOnlyCollection<ReadOnlyCollection<Point>> _inners;

        /// <summary>
        /// A zero value means "not yet computed", so a region whose true area or perimeter is 0 is
        /// recomputed on every access.
        /// </summary>
        private double _area = 0;
        private double _perimeter = 0;
        private Point? center;

        public CalibratedRegion(IRegion region, CogTransform2DLinear xform)
        {
            _region = region;
            _xform = xform;
        }

        #region Properties

        /// <summary>
        /// Name of this region. It returns the "ClassName" by default.
        /// May be changed by the user to any string.
        /// </summary>
        public string Name
        {
            get
            {
                return _region.Name;
            }
        }

        /// <summary>
        /// Color of this region in the produce tool. 
        /// Any color can be chosen by the user.
        /// </summary>
        public string Color
        {
            get
            {
                return _region.Color;
            }
        }

        /// <summary>
        /// Score of this region.
        /// </summary>
        public double Score
        {
            get
            {
                return _region.Score;
            }
        }

        /// <summary>
        /// Deviation of this region.
        /// </summary>
        public double Deviation
        {
            get
            {
                return _region.Deviation;
            }
        }

        /// <summary>
        /// Area of this region.
        /// </summary>
        public double Area
        {
            get
            {
                // The area is the outer polygon minus each hole. For example, a 10 by 10 outer
                // square with a 2 by 2 hole gives 100 - 4 = 96.
                if(_area == 0)
                {
                    double area = GetArea(Outer);
                    foreach (var inner in Inners)
                    {
                        var innerArea = GetArea(inner);
                        area -= innerArea;
                    }

                    _area = area;
                }
                return _area;
            }
        }
        /// <summary>
        /// Shoelace formula over the closed polygon. The absolute value makes the result
        /// independent of winding direction. Fewer than three points give 0.
        /// </summary>
        private double GetArea(ReadOnlyCollection<Point> points)
        {
            //close the loop
            double area = 0.0;
            for (int k = 0; k < points.Count; k++)
            {
                // The modulo wraps the last vertex back to the first, so the closing edge is
                // included without a repeated point.
                int l = (k + 1) % points.Count;
                area += (points[k].X * points[l].Y);
                area -= (points[k].Y * points[l].X);
            }
            return Math.Abs(area) / 2.0;
        }

        /// <summary>
        /// The horizontal width of this region.
        /// </summary>
        public int Width
        {
            get
            {
                if (Outer != null && Outer.Count > 0)
                {
                    // The bounding-box extent is truncated to an int, so a calibrated width of 0.9
                    // reports 0. Results in calibrated units can be small, so this truncation
                    // matters.
                    return (int)(Outer.Max(o => o.X) - Outer.Min(o => o.X));
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The vertical height of this region.
        /// </summary>
        public int Height
        {
            get
            {
                if (Outer != null && Outer.Count > 0)
                {
                    return (int)(Outer.Max(o => o.Y) - Outer.Min(o => o.Y));
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Perimeter of this region.
        /// </summary>
        public double Perimeter
        {
            get
            {
                // Sums edge lengths of the outer polygon only. Holes do not add to the perimeter.
                if(_perimeter == 0)
                {
                    var points = this.Outer;
                    double overallPerimeter = 0.0;

                    //close the loop
                    for (int i = 0; i < points.Count; ++i)
                    {
                        int k = (i + 1) % points.Count;
                        double w = (points[k].X - points[i].X);
                        double h = (points[k].Y - points[i].Y);
                        overallPerimeter += Math.Sqrt(w * w + h * h);
                    }

                    _perimeter = overallPerimeter;
                }
                return _perimeter;
            }
        }

        /// <summary>
        /// Compactness of this region. It describes how "physically compact" a region is.
        /// The perfect compactness of 1 stands for a circularly shaped region.
        /// A value near 0 means that the region is very long and narrow.
        /// </summary>
        public double Compactness
        {
            get
            {
                var perimeter = this.Perimeter;
                // Equals 4*pi*A/P^2, which is 1 for a circle. A 10 by 10 square gives
                // 4*pi*100/1600 ≈ 0.785. A zero perimeter yields NaN or infinity, not an
                // exception.
                return (4.0 * Math.PI * this.Area) / (perimeter * perimeter);
            }
        }

        /// <summary>
        /// The coverage of a region is how much of a patch is covered by this region.
        /// Usually, this value is between 0 and 1. But if the same coverage is present
        /// in many heat maps, it can exceed 1. Coverage can be apparently negative in rare
        /// cases because of the regression at the heat map border.
        /// </summary>
        public double Coverage
        {
            get
            {
                return _region.Coverage;
            }
        }

        /// <summary>
        /// Center of the bounding box of this region.
        /// </summary>
        public Point Center
        {
            get
            {
                // Only the wrapped centre is mapped. A linear transform maps a bounding-box centre
                // consistently only if it has no rotation or skew; otherwise this can differ from
                // the centre of the mapped box.
                if(center == null)
                {
                    double x, y;
                    _xform.MapPoint(_region.Center.X, _region.Center.Y, out x, out y);
                    center = new Point(x, y);
                }
                return center.Value;
            }
        }

        /// <summary>
        /// The outer polygon in image or aligned coordinates of this region.
        /// </summary>
        public ReadOnlyCollection<Point> Outer
        {
            get 
            {
                if (_outer == null)
                {
                    var outer = new List<Point>();
                    foreach (var ogPoint in _region.Outer)
                    {
                        double x, y;
                        _xform.MapPoint(ogPoint.X, ogPoint.Y, out x, out y);
                        outer.Add(new Point(x, y));
                    }
                    // The mapped points are wrapped read-only so callers cannot alter the cached
                    // polygon.
                    _outer = new ReadOnlyCollection<Point>(outer);
                }
                return _outer;
            }
        }

        /// <summary>
        /// The inner polygons in image or aligned coordinates of this region.
        /// </summary>
        public ReadOnlyCollection<ReadOnlyCollection<Point>> Inners
        {
            get
            {
                if(_inners == null)
                {
                    var inners = new List<ReadOnlyCollection<Point>>();
                    
                    foreach (var ogInner in _region.Inners)
                    {
                        var inner = new List<Point>();
                        foreach (var ogPoint in ogInner)
                        {
                            double x, y;
                            _xform.MapPoint(ogPoint.X, ogPoint.Y, out x, out y);
                            inner.Add(new Point(x, y));
                        }
                        inners.Add(new ReadOnlyCollection<Point>(inner));
                    }
                    // Holes keep the order and point order of the wrapped region.
                    _inners = new ReadOnlyCollection<ReadOnlyCollection<Point>>(inners);
                }
                return _inners;
            }
        }

        /// <summary>
        /// A region that is selected has to be marked in some way.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _region.IsSelected;
            }
        }

        /// <summary>
        /// Covered regions are returned as the wrapped region holds them, not mapped into
        /// calibrated coordinates.
        /// </summary>
        public ReadOnlyCollection<IRegion> Covers
        {
            get
            {
                return _region.Covers;
            }
        }

        #endregion
    }
}
