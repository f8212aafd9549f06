using Cognex.VisionPro;

namespace BeldeVia.VisionPro.Library
{
    /// <summary>
    /// Converts between the engine's pose matrix and the VisionPro linear transform; both use
    /// x' = x*M11 + y*M21 + OffsetX, y' = x*M12 + y*M22 + OffsetY, so the six numbers carry over.
    /// </summary>
    public static class TransformExtensions
    {
        public static CogTransform2DLinear ToLinear2DTransform(this Matrix matrix)
        {
            return new CogTransform2DLinear(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
        }

        public static Matrix ToMatrixTransform(this CogTransform2DLinear transform)
        {
            return new Matrix(transform.M11, transform.M12, transform.M21, transform.M22, transform.OffsetX, transform.OffsetY);
        }
    }
}
