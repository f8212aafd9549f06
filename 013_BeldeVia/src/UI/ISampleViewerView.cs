namespace BeldeVia.UI
{
    /// <summary>
    /// The view showing a sample viewer view model.
    /// </summary>
    public interface ISampleViewerView
    {
        void ResetZoom();
    }
}
