/*
 * Handler for ISampleViewerViewModel.ToolSelected, given the tool that was chosen.
 */
namespace BeldeVia.UI.ViewModels
{
    public delegate void ToolSelectedHandler(ITool tool);
}
