/*
 * Builds region overlays for Red views; calls that arrive through the base factory signature are
 * forwarded to the training overload with isLabeled false.
 */
using System;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class RegionOverlayViewModelFactory : BeldeVia.UI.RegionOverlayViewModelFactory, IRegionOverlayViewModelFactory
    {
        public override BeldeVia.UI.ViewModels.IRegionOverlayViewModel Create(BeldeVia.UI.ViewModels.IRedViewOverlayViewModel parent, BeldeVia.IRegion region)
        {
            // A parent that is null or lacks the training interface makes this cast yield null, so
            // the call throws instead of forwarding.
            var derivedParent = parent as IRedViewOverlayViewModel;

            if (derivedParent != null)
            {
                return Create(derivedParent, region, false);
            }

            throw new InvalidOperationException("Cannot create training view model within a base class context");
        }

        public IRegionOverlayViewModel Create(IRedViewOverlayViewModel parent, IRegion region, bool isLabeled)
        {
            return new RegionOverlayViewModel(parent, isLabeled) {Region = region};
        }
    }
}
