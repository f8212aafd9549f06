/*
 * Creates a new ToolChainStreamPillViewModel attached to the given tool chain view model on each
 * call.
 */
using NLog;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class StreamPillViewModelFactory : IStreamPillViewModelFactory
    {
        public IToolChainStreamPillViewModel Create(IToolChainViewModel parent)
        {
			return new ToolChainStreamPillViewModel(parent);
        }
    }
}
