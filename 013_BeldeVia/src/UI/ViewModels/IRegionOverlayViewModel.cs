/*
 * One region of a red view overlay, with its index, name, outline polygon, empty flag and
 * selection state.
 */
using System.Windows.Media;

namespace BeldeVia.UI.ViewModels
{
    public interface IRegionOverlayViewModel : IViewModelBase
    {
        IRedViewOverlayViewModel Parent { get; }
        IRegion Region { get; set; }
        int Index { get; }
        string Name { get; set; }
        bool IsEmpty { get; }
        Geometry Polygon { get; }
        bool IsSelected { get; set; }
    }
}
