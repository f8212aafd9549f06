/*
 * One region of a layout match overlay, placed by its origin and size and flagged as correct or
 * not.
 */
namespace BeldeVia.UI.ViewModels
{
    public interface ILayoutMatchOverlayRegionViewModel : IViewModelBase
    {
        ILayoutMatchOverlayViewModel Parent { get; }
        IDrawingContext Context { get; }
        Point Origin { get; }
        Size Size { get; }
        ILayoutModelMatchRegion Region { get; }
        bool IsCorrect { get; }
    }
}
