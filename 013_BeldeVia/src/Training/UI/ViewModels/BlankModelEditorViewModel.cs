/*
 * Passes null as the second base-constructor argument, alongside the tool.
 */
namespace BeldeVia.Training.UI.ViewModels
{
    public class BlankModelEditorViewModel : ModelEditorViewModelBase
    {
        public BlankModelEditorViewModel(IBlueTool tool)
            : base(tool, null)
        {
        }
    }
}
