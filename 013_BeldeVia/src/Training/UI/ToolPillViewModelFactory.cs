/*
 * Builds a ToolChainToolPillViewModel from the parent tool chain view model and a tool, passing
 * both straight through.
 */
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class ToolPillViewModelFactory : IToolPillViewModelFactory
    {
        public IToolChainToolPillViewModel Create(IToolChainViewModel parent, ITool tool)
        {
            return new ToolChainToolPillViewModel(parent, tool);
        }
    }
}
