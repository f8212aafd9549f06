/*
 * Tool-model view model for a blue tool whose only addable model kind is the layout model, offered
 * with a localized name and description and routed to the base add-model command.
 */
using BeldeVia.Training;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public class BlueToolModelsViewModel : ToolModelsViewModelBase
    {
        public BlueToolModelsViewModel(IBlueTool tool)
            : base(tool)
        {
            AvailableModelTypes.Add(new AvailableModelType(
                ModelType.Layout,
                BeldeVia.UI.Properties.Resources.ModelEditor_LayoutModel,
                BeldeVia.UI.Properties.Resources.ModelEditor_LayoutModelDescription,
                new RelayCommand<ModelType>(ExecuteAddModelCommand)));
        }
    }
}
