/*
 * Overlay of a red view: its region overlays, with separate selected and selected-labeled regions,
 * the box drawn around the pick, the state shown, and overall, filtered and per-class scores and
 * thresholds.
 */
using System.Collections.ObjectModel;

namespace BeldeVia.UI.ViewModels
{
    public interface IRedViewOverlayViewModel : IViewOverlayViewModel
    {
        IRedView GetView();
        ObservableCollection<IRegionOverlayViewModel> Regions { get; }
        IRegionOverlayViewModel SelectedRegion { get; set; }
        IRegionOverlayViewModel SelectedLabeledRegion { get; set; }
        /// <summary>
        /// The box's IsLabeled tells which of the two region lists the selection was picked from.
        /// </summary>
        RegionBoundingBoxModel RegionBoundingBox { get; set; }
        IRelayCommand LabeledRegionSelectionChangedCommand { get; }
        IRelayCommand RegionSelectionChangedCommand { get; }
        RedViewState State { get; }
        bool MulticlassDisplay { get; }
        double Score { get; }
        ReadOnlyDictionary<string, double> Scores { get; }
        double FilteredScore { get; }
        ReadOnlyDictionary<string, double> FilteredScores { get; }
        ReadOnlyDictionary<string, double> RegionThresholds { get; }
        bool Processed { get; }
    }
}
