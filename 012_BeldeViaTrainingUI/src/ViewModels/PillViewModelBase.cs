using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class PillViewModelBase : ViewModelBase, IPillViewModelBase
    {
        /// <summary>
        /// Passing false stops this view model from registering itself as a command target.
        /// </summary>
        public PillViewModelBase() :
            base(false)
        {
            // ViewModelBase regards itself as binding target for commands by default and thus registers it as listener for command events.
            // Since e.g. this PillViewModels won't be UI controls and thus are not going to be bound as command targets, they don't need and
            // should not register itselves as listener for command events.
        }
    }
}
