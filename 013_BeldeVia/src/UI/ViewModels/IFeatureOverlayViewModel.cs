/*
 * One feature box of a blue view overlay, with its geometry, selection state and mouse handling.
 * ClosestSideDragThumb names the side whose resize handle is nearest to the pointer.
 */
namespace BeldeVia.UI.ViewModels
{
    public interface IFeatureOverlayViewModel : IViewModelBase
    {
        /// <summary>
        /// The blue overlay holding this feature; the factory that creates this overlay is given
        /// the same parent.
        /// </summary>
        IBlueViewOverlayViewModel Parent { get; }
        IDrawingContext Context { get; }
        IFeature Feature { get; set; }
        bool IsSelected { get; set; }
        int Index { get; }
        string Name { get; set; }
        Size Size { get; set; }
        double FeatureAngleDegrees { get; set; }
        Point Position { get; set; }
        IMatchOverlayViewModel Match { get; set; }
        double Left { get; }
        double Right { get; }
        double Top { get; }
        double Bottom { get; }
        double Width { get; }
        double Height { get; }
        double HalfWidth { get; }
        double HalfHeight { get; }
        bool OrientedFeatures { get; }
        bool ScaledFeatures { get; }
        bool NonUniformlyScaledFeatures { get; }
        SideDragThumb ClosestSideDragThumb { get; set; }
        void OnMouseDown(bool toggleSelection);
        void OnMouseMove(Vector deltaMouseOffset);
        void OnMouseUp(bool mouseMoved);
    }
}
