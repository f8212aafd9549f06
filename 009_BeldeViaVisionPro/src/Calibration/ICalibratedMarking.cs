/*
 * Declares Init, taking a marking and a Cognex linear transform.
 */
using Cognex.VisionPro;

namespace BeldeVia.VisionPro.Calibration
{
    public interface ICalibratedMarking
    {
        void Init(IMarking marking, CogTransform2DLinear xform);
    }
}
