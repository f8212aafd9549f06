/*
 * Contract for a control that displays one sample, with zoom reset, zoom and pan freezing, and an
 * image effect.
 */
using BeldeVia;

namespace BeldeVia.UI
{
    public interface ISampleViewer
    {
        ISample Sample { get; set; }
        string ToolName { get; set; }
        int ViewIndex { get; set; }
        void ResetZoom();
        bool IsZoomPanFrozen { get; set; }
        System.Windows.Media.Effects.Effect ImageEffect { get; set; }
    }
}
