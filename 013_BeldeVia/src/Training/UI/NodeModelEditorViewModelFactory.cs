/*
 * Builds a NodeModelEditorViewModel for the given tool and model, passing both straight to its
 * constructor.
 */
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class NodeModelEditorViewModelFactory : IModelEditorViewModelFactory
    {
        public IModelEditorViewModel Create(IBlueTool tool, IModel model)
        {
            return new NodeModelEditorViewModel(tool, model);
        }
    }
}
