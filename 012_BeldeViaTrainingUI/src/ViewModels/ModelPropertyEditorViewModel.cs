/*
 * Empty view model for the model property editor, built without the default dispatcher.
 */
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ModelPropertyEditorViewModel : ViewModelBase
    {
        public ModelPropertyEditorViewModel() : base(useDefaultDispatcher:false) { }
    }
}
