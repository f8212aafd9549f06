/*
 * Presents a pattern match in calibrated space. Features are wrapped in the constructor, while
 * points, position and the covering match are mapped on first read and cached. The pose is
 * composed with the calibration transform once, in Compute, which also splits it into angle,
 * scale, aspect ratio and shear. Orientation, Scale, AspectRatio, Shear and Pose each call Compute
 * first, so any of them may trigger the work and all five values stay consistent.
 */
using Cognex.VisionPro;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using BeldeVia.VisionPro.Library;

namespace BeldeVia.VisionPro.Calibration
{
    public class CalibratedMatch : IMatch
    {
        private IMatch _match;
        private CogTransform2DLinear _xform;

        private ReadOnlyCollection<IFeature> _features;

        /// <summary>
        /// Set once Compute has filled _pose and the four derived values; until then those fields
        /// hold nothing meaningful.
        /// </summary>
        private bool _computed;
        private Matrix _pose;
        private double _angle;
        private double _scale;
        private double _aspectRatio;
        private double _shear;

        private IMatch _covers;

        private ReadOnlyCollection<Point> _points;

        private Point? _position;

        public CalibratedMatch(IMatch match, CogTransform2DLinear xform)
        {
            _match = match;
            _xform = xform;

            var features = new List<IFeature>();
            foreach (var feature in _match.Features)
            {
                features.Add(new CalibratedFeature(feature, _xform));
            }
            _features = new ReadOnlyCollection<IFeature>(features);
        }

        private void Compute()
        {
            if (_computed)
            {
                return;
            }
            
            // Combines the calibration transform with the match pose so that the resulting matrix
            // maps straight into calibrated space.
            _pose = _xform.Compose(_match.Pose.ToLinear2DTransform()).ToMatrixTransform();

            _angle = Math.Atan2(_pose.M12, _pose.M11);

            double cos = Math.Cos(_angle);
            double sin = Math.Sin(_angle);

            // Undoing the rotation leaves scale, aspect ratio and shear. A pure rotation (M11 =
            // cos, M12 = sin, M21 = -sin, M22 = cos) gives scale 1, aspect ratio 1 and shear 0. A
            // uniform scale of 2 with no rotation gives scale 2, aspect ratio 1 and shear 0.
            _scale = (cos * _pose.M22) - (sin * _pose.M21);
            // Both ratios divide by _scale, so a zero scale yields an infinite or NaN aspect ratio
            // and shear.
            _aspectRatio = ((cos * _pose.M11) + (sin * _pose.M12)) / _scale;
            _shear = ((cos * _pose.M21) + (sin * _pose.M22)) / _scale;

            _computed = true;
        }

        public double AspectRatio
        {
            get
            {
                Compute();
                return _aspectRatio;
            }
        }

        public IMatch Covers
        {
            get
            {
                // When the wrapped match covers nothing, null is returned and the check is
                // repeated on every read.
                if (_covers == null && _match.Covers != null)
                {
                    _covers = new CalibratedMatch(_match.Covers, _xform);
                }

                return _covers;
            }
        }

        public ReadOnlyCollection<IFeature> Features => _features;

        public string FeatureString => _match.FeatureString;

        public string PrettifiedString => _match.PrettifiedString;

        public string ModelName => _match.ModelName;

        public double Orientation
        {
            get
            {
                Compute();
                return _angle;
            }
        }

        public ReadOnlyCollection<Point> Points
        {
            get
            {
                // Each source point is mapped once, and the list is kept for later reads.
                if (_points == null)
                {
                    var points = new List<Point>();
                    foreach (var point in _match.Points)
                    {
                        double newX, newY;
                        _xform.MapPoint(point.X, point.Y, out newX, out newY);
                        points.Add(new Point(newX, newY));
                    }

                    _points = new ReadOnlyCollection<Point>(points);
                }

                return _points;
            }
        }

        public Matrix Pose
        {
            get
            {
                Compute();
                return _pose;
            }
        }

        public Point Position
        {
            get
            {
                if (!_position.HasValue)
                {
                    double mappedX, mappedY;
                    _xform.MapPoint(_match.Position.X, _match.Position.Y, out mappedX, out mappedY);

                    _position = new Point(mappedX, mappedY);
                }

                return _position.Value;
            }
        }

        public double Scale
        {
            get
            {
                Compute();
                return _scale;
            }
        }

        public double Score => _match.Score;

        public double Shear
        {
            get
            {
                Compute();
                return _shear;
            }
        }

        public bool IsSelected => _match.IsSelected;
    }
}
