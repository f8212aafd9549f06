/*
 * Builds the overlay view model for one feature of a blue view overlay.
 */
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI
{
    public interface IFeatureOverlayViewModelFactory
    {
        IFeatureOverlayViewModel Create(IBlueViewOverlayViewModel parent, IFeature feature);
    }
}
