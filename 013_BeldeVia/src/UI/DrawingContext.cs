using GalaSoft.MvvmLight;

namespace BeldeVia.UI
{
    /// <summary>
    /// Markings are shown by default; heat map, simplified graphics and asynchronous image loading
    /// are off.
    /// </summary>
    public class DrawingContext : ObservableObject, IDrawingContext
    {
        private bool _ShowMarkings = true;
        private bool _ShowHeatmap;
        private bool _PreferSimpleGraphics;
        private bool _AsyncLoading;

        public bool ShowMarkings { get => _ShowMarkings; set => Set(ref _ShowMarkings, value); }
        public bool ShowHeatmap { get => _ShowHeatmap; set => Set(ref _ShowHeatmap, value); }
        public bool PreferSimpleGraphics { get => _PreferSimpleGraphics; set => Set(ref _PreferSimpleGraphics, value); }
        public bool AsyncLoading { get => _AsyncLoading; set => Set(ref _AsyncLoading, value); }
    }
}
