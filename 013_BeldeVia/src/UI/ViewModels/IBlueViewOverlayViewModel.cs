/*
 * Overlay of a blue view that holds its feature and match overlay view models in observable
 * collections. BlueViewControl draws each feature at its position and shows its IsSelected.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BeldeVia.UI.ViewModels
{
    public interface IBlueViewOverlayViewModel : IViewOverlayViewModel
    {
        /// <summary>
        /// Narrows the base Parent to the blue parent, which carries the copy-selection command.
        /// </summary>
        new IBlueViewOverlayViewModelParent Parent { get; }
        IBlueView GetView();
        ObservableCollection<IFeatureOverlayViewModel> Features { get; }
        ObservableCollection<IMatchOverlayViewModel> Matches { get; }
        List<IFeatureOverlayViewModel> SelectableFeatures { get; }
        IEnumerable<IFeatureOverlayViewModel> SelectedFeatures { get; }
        void OnMouseDown(Point position);
        double LastAngleRadians { get; set; }
        Size LastSize { get; set; }
        string LastFeatureName { get; set; }
        Point? LastRightClickedPositionInView { get; set; }
        IRelayCommand ClearSelection { get; }
    }
}
