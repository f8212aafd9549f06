/*
 * Declares one method producing an image from an image, red view and rectangles.
 */
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.Display;

namespace BeldeVia.VisionPro
{
    public interface IHeatMapConverter
    {
        ICogImage ApplyHeatMapToImage(ICogImage image, IRedView redView, IList<CogRectangle> regions);
    }
}
