/*
 * Match overlay of a layout model match, holding its region overlays and a count of the correct
 * ones.
 */
using System.Collections.ObjectModel;

namespace BeldeVia.UI.ViewModels
{
    public interface ILayoutMatchOverlayViewModel : IMatchOverlayViewModel
    {
        new ILayoutModelMatch Match { get; set; }
        ObservableCollection<ILayoutMatchOverlayRegionViewModel> Regions { get; }
        int CorrectRegionsCount { get; }
    }
}
