using BeldeVia.UI;

namespace BeldeVia.UI.ViewModels {

    /// <summary>
    /// Shared base joining MVVM Light's view model with IViewModelBase.
    /// </summary>
    public class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase, IViewModelBase
    {
        public override void Cleanup()
        {
            base.Cleanup();
        }
    }
}
