using System.Linq;
using Cognex.VisionPro;

namespace BeldeVia.VisionPro.Records
{
    /// <summary>
    /// Draws a feature as a box of its size around its position and a model match as the box around its
    /// features, in blue, in the image's root space (results carry image positions).
    /// </summary>
    public class DefaultBlueToolGraphicCreator : ICreateBlueToolGraphics
    {
        public ICogGraphic CreateFeatureGraphics(IFeature feature, IView foundIn)
        {
            return Box(feature.Position.X - feature.Size.Width / 2, feature.Position.Y - feature.Size.Height / 2,
                       feature.Position.X + feature.Size.Width / 2, feature.Position.Y + feature.Size.Height / 2);
        }

        /// <summary>A match without features gets no graphic.</summary>
        public ICogGraphic CreateModelGraphic(IMatch model, IView foundIn)
        {
            var boxes = model.Features.Select(f => (CogRectangle)CreateFeatureGraphics(f, foundIn)).ToList();
            if (boxes.Count == 0)
            {
                return null;
            }

            return Box(boxes.Min(b => b.X), boxes.Min(b => b.Y), boxes.Max(b => b.X + b.Width), boxes.Max(b => b.Y + b.Height));
        }

        private static CogRectangle Box(double left, double top, double right, double bottom)
        {
            return new CogRectangle
            {
                SelectedSpaceName = "#",
                X = left,
                Y = top,
                Width = right - left,
                Height = bottom - top,
                Color = CogColorConstants.Blue
            };
        }
    }
}
