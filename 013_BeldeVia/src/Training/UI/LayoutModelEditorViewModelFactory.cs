/*
 * Builds a LayoutModelEditorViewModel for the given tool and model, passing both straight to its
 * constructor.
 */
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class LayoutModelEditorViewModelFactory : IModelEditorViewModelFactory
    {
        public IModelEditorViewModel Create(IBlueTool tool, IModel model)
        {
            return new LayoutModelEditorViewModel(tool, model);
        }
    }
}
