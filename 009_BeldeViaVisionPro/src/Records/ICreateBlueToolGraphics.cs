/*
 * Declares two graphic factories, one for a feature and one for a match, each given the view it
 * was found in.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Matcher;
using Cognex.VisionPro.FGGroup.Graphic;
using Cognex.VisionPro.ImageProcessing;

namespace BeldeVia.VisionPro.Records
{
    public interface ICreateBlueToolGraphics
    {
        ICogGraphic CreateFeatureGraphics(IFeature feature, IView foundIn);

        ICogGraphic CreateModelGraphic(IMatch model, IView foundIn);
    }
}
