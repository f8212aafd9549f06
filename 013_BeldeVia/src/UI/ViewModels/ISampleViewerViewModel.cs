/*
 * View model of the sample viewer, registered in the service locator. It holds the sample shown,
 * the chosen tool and view index, flags that hide the overlay, view or panel, the zoom and pan
 * state, and the marking overlay of the current view.
 */
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace BeldeVia.UI.ViewModels
{
    public interface ISampleViewerViewModel : IViewModelBase
    {
        ISample Sample { get; set; }
        string ToolName { get; set; }
        int ViewIndex { get; set; }
        void ResetZoom();
        bool IsZoomPanFrozen { get; set; }
        Effect ImageEffect { get; set; }
        /// <summary>
        /// The view that shows this model, which offers ResetZoom.
        /// </summary>
        ISampleViewerView View { get; set; }
        bool AutoSelectTool { get; set; }
        bool HideOverlay { get; set; }
        bool HideView { get; set; }
        bool HidePanel { get; set; }
        bool ShowHeatmap { get; set; }
        double ViewWidth { get; }
        double ViewHeight { get; }
        BitmapSource BitmapSource { get; }
        IMarking Marking { get; }
        IMarkingOverlayViewModel MarkingModel { get; }
        System.Windows.Media.Matrix ViewPose { get; }
        /// <summary>
        /// Raised with the tool that has been selected.
        /// </summary>
        event ToolSelectedHandler ToolSelected;
    }
}
