/*
 * Exposes the red view's heat map as a WPF image. The image is converted on first read, and each
 * Update clears it and notifies bindings so the next read converts the current view's map.
 */
using System.Windows.Media;

namespace BeldeVia.UI.ViewModels
{
    public class AnomalyDetectionViewOverlayViewModel : RedViewOverlayViewModel, IAnomalyDetectionViewOverlayViewModel
    {
        private ImageSource imageSource = null;

        public AnomalyDetectionViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {
        }

        public override void Update()
        {
            base.Update();
            imageSource = null;
            RaisePropertyChanged(nameof(HeatMap));
        }

        public ImageSource HeatMap
        {
            get
            {
                var view = GetView();
                // The cache stays null while there is no view or no heat map, so later reads retry
                // the conversion.
                if (imageSource == null && view != null && view.HasHeatMap) imageSource = view.HeatMap.BitmapSource();
                return imageSource;
            }
        }
    }
}
