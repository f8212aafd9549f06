/*
 * Base for view records. It builds the view's region-of-interest rectangle and hands it to Record
 * with the label "View".
 */
using Cognex.VisionPro;
using BeldeVia.VisionPro.Library;

namespace BeldeVia.VisionPro.Records
{
    public abstract class ViewRecord : Record
    {
        protected ViewRecord(IView view, CogColorConstants color)
            : base(CreateROIGraphic(view, color), "View")
        {
        }

        private static ICogShape CreateROIGraphic(IView view, CogColorConstants color)
        {
            // The rectangle spans the view size from the origin, for example 200 by 100, and is
            // then mapped by the view pose into place.
            return new CogRectangle
            {
                SelectedSpaceName = "#",
                Width = view.Size.Width,
                Height = view.Size.Height,
                Color = color,
                X = 0,
                Y = 0
            }.Map(view.Pose.ToLinear2DTransform(), CogCopyShapeConstants.All);
        }
    }
}
