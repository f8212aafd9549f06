/*
 * Turns the view's heat map into a WPF image source for the overlay. It converts the map on the
 * first read and caches the result. Update drops the cache and raises a change notification, so
 * bindings read the map again after each run.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using BeldeVia.UI;

namespace BeldeVia.UI.ViewModels
{
    public class AnomalyDetectionViewOverlayViewModel : RedViewOverlayViewModel, IAnomalyDetectionViewOverlayViewModel
    {
        private System.Windows.Media.ImageSource imageSource = null;

        public AnomalyDetectionViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {
        }

        public override void Update()
        {
            base.Update();
            imageSource = null; // Otherwise it will return the old heatmap after a run
            RaisePropertyChanged("HeatMap");
        }

        public System.Windows.Media.ImageSource HeatMap
        {
            get
            {
                var view = GetView();

                // When there is no view or no heat map, the cache stays null, so the next read
                // tries the conversion again.
                if (imageSource == null && view != null && view.HasHeatMap)
                    imageSource = view.HeatMap.BitmapSource();

                return imageSource;
            }
        }
    }
}
