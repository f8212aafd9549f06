/*
 * Match overlay of a read model match, with its bounding rectangle and feature string.
 */
namespace BeldeVia.UI.ViewModels
{
    public interface IReadMatchOverlayViewModel : IMatchOverlayViewModel
    {
        new IReadModelMatch Match { get; set; }
        System.Windows.Rect BoundingRect { get; }
        string FeatureString { get; set; }
    }
}
