/*
 * Creates a new ToolChainToolPillViewModel for the given tool inside the given tool chain view
 * model on each call.
 */
using NLog;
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
