/*
 * Extends the base feature overlay factory so that calls made through the base signature reach the
 * training overload, which picks a read-specific overlay for BlueRead tools.
 */
using System;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class FeatureOverlayViewModelFactory : BeldeVia.UI.FeatureOverlayViewModelFactory, IFeatureOverlayViewModelFactory
    {
        public override BeldeVia.UI.ViewModels.IFeatureOverlayViewModel Create(BeldeVia.UI.ViewModels.IBlueViewOverlayViewModel parent, BeldeVia.IFeature feature)
        {
            // The base override works only when the parent also implements the training
            // IBlueViewOverlayViewModel; it then forwards with isLabeled false, and otherwise it
            // throws.
            var derivedParent = parent as IBlueViewOverlayViewModel;

            if (derivedParent != null)
            {
                return Create(derivedParent, feature, false);
            }

            throw new InvalidOperationException("Cannot create training view model within a base class context");
        }

        public IFeatureOverlayViewModel Create(IBlueViewOverlayViewModel parent, IFeature feature, bool isLabeled)
        {
            // Reaches through parent.View.Parent to get the tool type, so parent, its View and
            // that View's Parent must all be non-null.
            if (parent.View.Parent.ToolType == ToolType.BlueRead)
            {
                return new ReadFeatureOverlayViewModel(parent, isLabeled) { Feature = feature };
            }
            else
            {
                return new FeatureOverlayViewModel(parent, isLabeled) { Feature = feature };
            }
        }
    }
}
