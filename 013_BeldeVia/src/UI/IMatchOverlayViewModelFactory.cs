/*
 * Builds the overlay view model for one match of a blue view overlay.
 */
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI
{
    public interface IMatchOverlayViewModelFactory
    {
        IMatchOverlayViewModel Create(IBlueViewOverlayViewModel parent, IMatch match);
    }
}
