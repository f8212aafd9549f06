/*
 * Builds the overlay view model for one feature, using the read variant when the tool owning the
 * parent's view has ToolType BlueRead and the general one otherwise; Feature is assigned after
 * construction.
 */
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI;

public class FeatureOverlayViewModelFactory : IFeatureOverlayViewModelFactory
{
    public virtual IFeatureOverlayViewModel Create(IBlueViewOverlayViewModel parent, IFeature feature)
    {
        return parent.View.Parent.ToolType == ToolType.BlueRead ?
            new ReadFeatureOverlayViewModel(parent) { Feature = feature } : 
            new FeatureOverlayViewModel(parent) { Feature = feature };
    }
}
