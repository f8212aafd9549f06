/*
 * Creates a NewToolSelectViewModel from a license and a tool chain view model, passed straight to
 * its constructor.
 */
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
