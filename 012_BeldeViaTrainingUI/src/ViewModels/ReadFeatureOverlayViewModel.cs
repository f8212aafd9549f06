/*
 * Adds IReadFeatureOverlayViewModel to the feature overlay, passing the constructor arguments on
 * unchanged.
 */
namespace BeldeVia.Training.UI.ViewModels
{
    public class ReadFeatureOverlayViewModel : FeatureOverlayViewModel, IReadFeatureOverlayViewModel
    {
        public ReadFeatureOverlayViewModel(IBlueViewOverlayViewModel parent, bool isLabeled)
            : base(parent, isLabeled)
        {
        }
    }
}
