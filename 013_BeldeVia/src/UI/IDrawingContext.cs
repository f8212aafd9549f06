using System.ComponentModel;

namespace BeldeVia.UI
{
    /// <summary>
    /// Rendering settings shared by the overlays of one drawing; changes are notified so bound
    /// overlays redraw.
    /// </summary>
    public interface IDrawingContext : INotifyPropertyChanged
    {
        bool ShowMarkings { get; set; }
        bool ShowHeatmap { get; set; }
        bool PreferSimpleGraphics { get; set; }
        bool AsyncLoading { get; set; }
    }
}
