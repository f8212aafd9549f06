/*
 * A red view overlay that also exposes the anomaly heat map as an image.
 */
using System.Windows.Media;

namespace BeldeVia.UI.ViewModels
{
    public interface IAnomalyDetectionViewOverlayViewModel : IRedViewOverlayViewModel
    {
        ImageSource HeatMap { get; }
    }
}
