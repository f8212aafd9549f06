/*
 * Overlay of one tool view, drawn with a drawing context and placed by Pose. The bitmap renderer
 * applies Pose as the overlay's render transform.
 */
using System.Windows;
using System.Windows.Media;

namespace BeldeVia.UI.ViewModels
{
    public interface IViewOverlayViewModel : IViewModelBase
    {
        void Update();
        void Initialize(IView view);
        IView View { get; }
        /// <summary>
        /// Null when the overlay is drawn without a tool viewer.
        /// </summary>
        IViewOverlayViewModelParent Parent { get; }
        ITool Tool { get; }
        IDrawingContext Context { get; }
        ImageSource MaskImage { get; }
        System.Windows.Media.Matrix Pose { get; }
        System.Windows.Media.Matrix RelPose { get; }
        System.Windows.Media.Matrix RefPose { get; }
        System.Windows.Media.Matrix InvPose { get; }
        Rect SelectionRectangle { get; set; }
    }
}
