namespace BeldeVia.UI.ViewModels
{
    /// <summary>
    /// Owner of a view overlay (the tool viewer); null for overlays drawn without one.
    /// </summary>
    public interface IViewOverlayViewModelParent
    {
    }
}
