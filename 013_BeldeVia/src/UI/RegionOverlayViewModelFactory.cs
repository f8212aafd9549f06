/*
 * Wraps one region in a RegionOverlayViewModel under the given parent, assigning Region after
 * construction.
 */
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI;

public class RegionOverlayViewModelFactory : IRegionOverlayViewModelFactory
{
    public virtual IRegionOverlayViewModel Create(IRedViewOverlayViewModel parent, IRegion region)
    {
        return new RegionOverlayViewModel(parent) { Region = region };
    }
}
