/*
 * Builds the overlay view model for one region of a red view overlay.
 */
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI
{
    public interface IRegionOverlayViewModelFactory
    {
        IRegionOverlayViewModel Create(IRedViewOverlayViewModel parent, IRegion region);
    }
}
