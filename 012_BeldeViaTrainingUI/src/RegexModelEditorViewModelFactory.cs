/*
 * Returns a new RegexModelEditorViewModel built from the given tool and model each time Create
 * runs.
 */
using NLog;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class RegexModelEditorViewModelFactory : IModelEditorViewModelFactory
    {
		public IModelEditorViewModel Create(IBlueTool tool, IModel model)
        {
			return new RegexModelEditorViewModel(tool, model);
        }
    }
}
