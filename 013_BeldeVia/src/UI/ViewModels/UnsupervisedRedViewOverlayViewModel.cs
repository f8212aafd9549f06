namespace BeldeVia.UI.ViewModels
{
    /// <summary>
    /// Overlay for red views of the unsupervised mode, whose result is the heat map.
    /// </summary>
    public class UnsupervisedRedViewOverlayViewModel : AnomalyDetectionViewOverlayViewModel
    {
        public UnsupervisedRedViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {
        }
    }
}
