/*
 * Opens one model editor window per tool and tracks it in OpenModelEditors. Show first looks for
 * an editor already bound to the same tool and brings it forward. Only on a miss does it build a
 * new view and view model through the service locator, link them both ways, show the window and
 * record it. Repeated calls for one tool therefore reuse a single window.
 */
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class ModelEditorService : IModelEditorService
    {
        public ICollection<IToolModelsViewModel> OpenModelEditors { get; } = new List<IToolModelsViewModel>();

        /// <summary>
        /// Show the model editor for the specified tool
        /// </summary>
        /// <param name="tool">The tool to open the editor for</param>
        /// <returns></returns>
        public IToolModelsViewModel Show(IBlueTool tool)
        {
            // SingleOrDefault throws if two entries share a tool, so the list must hold at most
            // one editor per tool. Show only adds after a miss, which keeps that rule for its own
            // additions.
            IToolModelsViewModel modelsViewModel = OpenModelEditors.SingleOrDefault((editor) => editor.Tool == tool);
            if (modelsViewModel != null)
            {
                modelsViewModel.View.Show();
                return modelsViewModel;
            }

            var editorView = ServiceLocator.Instance.GetNewInstance<IModelEditorView>();
            // The factory is looked up by the text of the tool's Type, so each tool type can have
            // its own view model factory.
            modelsViewModel = ServiceLocator.Instance
                .GetNewInstance<IToolModelsViewModelFactory>(tool.Type.ToString())
                .Create(tool);
            // The view gets the view model as its data context, and the view model keeps a
            // reference back to the view. A later Show for the same tool re-shows the window
            // through that back reference.
            editorView.ViewModel = modelsViewModel;
            modelsViewModel.View = editorView;
            editorView.Show();

            // keep track
            OpenModelEditors.Add(modelsViewModel);

            return modelsViewModel;
        }
    }
}
