/*
 * Tool-model view model for a blue read tool that offers two model kinds to add, regex and string,
 * each with a localized name and description.
 */
using BeldeVia.Training;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public class BlueReadToolModelsViewModel : ToolModelsViewModelBase
    {
        public BlueReadToolModelsViewModel(IBlueTool tool)
            : base(tool)
        {
            // Each entry gets its own command, but every one routes to the base class's
            // ExecuteAddModelCommand, which receives the model type as its argument.
            AvailableModelTypes.Add(new AvailableModelType(
                ModelType.Regex,
                BeldeVia.UI.Properties.Resources.ModelEditor_RegexModel,
                BeldeVia.UI.Properties.Resources.ModelEditor_RegexModelDescription,
                new RelayCommand<ModelType>(ExecuteAddModelCommand)));

            AvailableModelTypes.Add(new AvailableModelType(
                ModelType.String,
                BeldeVia.UI.Properties.Resources.ModelEditor_StringModel,
                BeldeVia.UI.Properties.Resources.ModelEditor_StringModelDescription,
                new RelayCommand<ModelType>(ExecuteAddModelCommand)));
        }
    }
}
