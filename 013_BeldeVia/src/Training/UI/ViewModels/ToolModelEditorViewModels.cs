/*
 * Two model-list view models for blue tools. Each one registers the model types its tool can add,
 * and every entry calls the base ExecuteAddModelCommand with its ModelType.
 */
using BeldeVia.UI;
using System;

namespace BeldeVia.Training.UI.ViewModels
{
    public class BlueReadToolModelsViewModel : ToolModelsViewModelBase
    {
        public BlueReadToolModelsViewModel(IBlueTool tool) : base(tool)
        {
            // The read variant offers regex and then string models; the other offers only layout.
            AvailableModelTypes.Add(new AvailableModelType(ModelType.Regex, Properties.Resources.ModelEditor_RegexModel,
                Properties.Resources.ModelEditor_RegexModelDescription,
                new RelayCommand<ModelType>(ExecuteAddModelCommand)));
            AvailableModelTypes.Add(new AvailableModelType(ModelType.String, Properties.Resources.ModelEditor_StringModel,
                Properties.Resources.ModelEditor_StringModelDescription,
                new RelayCommand<ModelType>(ExecuteAddModelCommand)));
        }

    }

    public class BlueToolModelsViewModel : ToolModelsViewModelBase
    {
        public BlueToolModelsViewModel(IBlueTool tool) : base(tool)
        {
            AvailableModelTypes.Add(new AvailableModelType(ModelType.Layout,
                Properties.Resources.ModelEditor_LayoutModel, Properties.Resources.ModelEditor_LayoutModelDescription,
                new RelayCommand<ModelType>(ExecuteAddModelCommand)));
        }

    }
}
