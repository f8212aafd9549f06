/*
 * Declares members that create a tag graphic and adjust a tag record's graphic visibility, offset
 * and position.
 */
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.Matcher;
using Cognex.VisionPro.FGGroup.Graphic;
using Cognex.VisionPro.ImageProcessing;

namespace BeldeVia.VisionPro.Records
{
    public interface ICreateGreenToolGraphics
    {
        ICogGraphic CreateTagGraphic(ITag tag, IView foundIn, out Point anchor);

        void SetGraphicVisibilityAndOffset(TagRecord recordToModify, bool visible, int offset);

        void ResetGraphicPosition(TagRecord recordToModify);

        /// <summary>
        /// Heat maps arrive keyed by Matrix, with one image per key.
        /// </summary>
        ICogImage ApplyHeatMapToImage(ICogImage image, IDictionary<Matrix, IImage> heatMaps);
    }
}
