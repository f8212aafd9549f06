/*
 * Picks the parameters view model by the tool's runtime type, trying blue, then red, then green.
 */
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class ToolParametersViewModelFactory : IToolParametersViewModelFactory
    {
        public IToolParametersViewModel Create(ITool tool)
        {
            if (tool is IBlueTool)
                return new BlueToolParametersViewModel(tool as IBlueTool);
            if (tool is IRedTool)
                return new RedToolParametersViewModel(tool as IRedTool);
            if (tool is IGreenTool)
                return new GreenToolParametersViewModel(tool as IGreenTool);

            // There is no generic fallback, so any other tool, or null, yields null, and callers
            // must handle a missing view model.
            return null;
        }
    }
}
