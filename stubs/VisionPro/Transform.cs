// Stand-in for the VisionPro SDK's CogTransform2DLinear (not served): own code written from this repo's callers.
using System;

namespace Cognex.VisionPro
{
    /// <summary>
    /// Affine 2-D transform, row-vector form: x' = x*M11 + y*M21 + OffsetX, y' = x*M12 + y*M22 + OffsetY.
    /// </summary>
    public class CogTransform2DLinear
    {
        public CogTransform2DLinear() : this(1, 0, 0, 1, 0, 0)
        {
        }

        public CogTransform2DLinear(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        public double M11 { get; }

        public double M12 { get; }

        public double M21 { get; }

        public double M22 { get; }

        public double OffsetX { get; }

        public double OffsetY { get; }

        /// <summary>Length of the mapped unit X vector.</summary>
        public double ScalingX => Math.Sqrt(M11 * M11 + M12 * M12);

        /// <summary>Length of the mapped unit Y vector.</summary>
        public double ScalingY => Math.Sqrt(M21 * M21 + M22 * M22);

        public void MapPoint(double x, double y, out double mappedX, out double mappedY)
        {
            MapVector(x, y, out mappedX, out mappedY);
            mappedX += OffsetX;
            mappedY += OffsetY;
        }

        /// <summary>Maps a direction: the linear part only, no offset.</summary>
        public void MapVector(double x, double y, out double mappedX, out double mappedY)
        {
            mappedX = x * M11 + y * M21;
            mappedY = x * M12 + y * M22;
        }

        /// <summary>The transform that applies <paramref name="other"/> first and then this one.</summary>
        public CogTransform2DLinear Compose(CogTransform2DLinear other)
        {
            MapPoint(other.OffsetX, other.OffsetY, out var ox, out var oy);
            return new CogTransform2DLinear(
                other.M11 * M11 + other.M12 * M21, other.M11 * M12 + other.M12 * M22,
                other.M21 * M11 + other.M22 * M21, other.M21 * M12 + other.M22 * M22, ox, oy);
        }
    }
}
