/*
 * Creates a new NewToolSelectViewModel from the license and the tool chain view model on every
 * call, passing both through unchecked.
 */
using NLog;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class NewToolSelectViewModelFactory : INewToolSelectViewModelFactory
    {
        public INewToolSelectViewModel Create(ILicense license, IToolChainViewModel toolChain)
        {
			return new NewToolSelectViewModel(license, toolChain);
        }
    }
}
