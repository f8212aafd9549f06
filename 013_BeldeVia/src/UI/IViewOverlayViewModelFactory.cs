/*
 * Creates the overlay view model for a tool's view, drawn with a shared drawing context.
 */
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI
{
    public interface IViewOverlayViewModelFactory
    {
        IViewOverlayViewModel Create(IViewOverlayViewModelParent parent, ITool tool, IView view, IDrawingContext context);
    }
}
