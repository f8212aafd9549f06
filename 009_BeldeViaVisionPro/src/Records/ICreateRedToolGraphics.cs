/*
 * Declares region graphic creation for a red view and a heat-map step over an image.
 */
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.FGGroup.Graphic;

namespace BeldeVia.VisionPro.Records
{
    public interface ICreateRedToolGraphics
    {
        ICogGraphic CreateRegionGraphic(IRegion region, IRedView foundIn);

        /// <summary>
        /// The lookup maps each red view to its graphics.
        /// </summary>
        ICogImage ApplyHeatMapToImage(ICogImage image, IDictionary<IRedView, IEnumerable<ICogGraphic>> lookup);
    }
}
