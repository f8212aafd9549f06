/*
 * Overlay of one marking: its view overlays, drawn with the given drawing context, and a geometry
 * that clips them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace BeldeVia.UI.ViewModels
{
    public interface IMarkingOverlayViewModel : INotifyPropertyChanged
    {
        IMarking Marking { get; set; }
        IDrawingContext Context { get; set; }
        Geometry ViewsClipGeometry { get; }
        IEnumerable<IViewOverlayViewModel> Views { get; }
    }
}
