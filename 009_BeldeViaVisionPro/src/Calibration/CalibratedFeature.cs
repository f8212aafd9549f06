/*
 * Presents one feature in calibrated coordinates by mapping its angle, position and size through a
 * linear transform. Angle, position and the covering feature are computed on first read and
 * cached, so later changes to the wrapped feature are not seen. Name, score and selection pass
 * through.
 */
using System;
using Cognex.VisionPro;

namespace BeldeVia.VisionPro.Calibration
{
    public class CalibratedFeature : IFeature
    {
        private IFeature _feature;
        private CogTransform2DLinear _xform;

        private double? _angle;

        private IFeature _covers;

        private Point? _position;

        public CalibratedFeature(IFeature feature, CogTransform2DLinear xform)
        {
            _feature = feature;
            _xform = xform;
        }

        /// <summary>
        /// If this is an oriented feature, this will be the angle, in radians.
        /// </summary>
        public double Angle
        {
            get
            {
                if (!_angle.HasValue)
                {
                    double cosX, sinX;
                    // The unit direction vector is mapped without translation and its angle is
                    // recovered with Atan2; for example, angle 0 under a 90-degree rotation maps
                    // (1, 0) to (0, 1), giving pi/2.
                    _xform.MapVector(Math.Cos(_feature.Angle), Math.Sin(_feature.Angle), out cosX, out sinX);

                    _angle = Math.Atan2(sinX, cosX);
                }

                return _angle.Value;
            }
        }

        public IFeature Covers
        {
            get
            {
                // When the wrapped feature covers nothing, null is returned and the check is
                // repeated on every read.
                if (_covers == null && _feature.Covers != null)
                {
                    _covers = new CalibratedFeature(_feature.Covers, _xform);
                }

                return _covers;
            }
        }

        [Obsolete]
        public char Id => _feature.Id;

        public string Name => _feature.Name;

        public Point Position
        {
            get
            {
                if (!_position.HasValue)
                {
                    double mappedX, mappedY;
                    _xform.MapPoint(_feature.Position.X, _feature.Position.Y, out mappedX, out mappedY);

                    _position = new Point(mappedX, mappedY);
                }

                return _position.Value;
            }
        }

        /// <summary>
        /// This is the score of the feature.
        /// </summary>
        public double Score => _feature.Score;

        /// <summary>
        /// Scales each side by the transform's X and Y scaling, so 10 by 4 with both scalings at
        /// 0.5 gives 5 by 2. The result is recomputed on every read.
        /// </summary>
        public Size Size => new Size(_feature.Size.Width * _xform.ScalingX, _feature.Size.Height * _xform.ScalingY);

        public bool IsSelected => _feature.IsSelected;
    }
}
