/*
 * Feature overlay for read models; it adds nothing to the base interface.
 */
namespace BeldeVia.UI.ViewModels
{
    public interface IReadFeatureOverlayViewModel : IFeatureOverlayViewModel
    {
    }
}
