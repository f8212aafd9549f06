/*
 * Read match overlay of a node model match, drawn as point lists placed by a pose with a given
 * stroke thickness.
 */
using System.Windows.Media;

namespace BeldeVia.UI.ViewModels
{
    public interface INodeMatchOverlayViewModel : IReadMatchOverlayViewModel
    {
        new INodeModelMatch Match { get; set; }
        System.Windows.Media.Matrix Pose { get; }
        PointCollection Points { get; }
        PointCollection FeaturePoints { get; }
        double StrokeThickness { get; }
    }
}
