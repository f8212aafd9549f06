/*
 * Owner of a blue view overlay that also offers a command for copying the selection.
 */
namespace BeldeVia.UI.ViewModels
{
    public interface IBlueViewOverlayViewModelParent : IViewOverlayViewModelParent
    {
        IRelayCommand CopySelectionCommand { get; }
    }
}
