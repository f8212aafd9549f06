/*
 * Declares a service whose Show returns a tool models view model for an IBlueTool, and which
 * exposes the open model editors as a collection.
 */
using System.Collections.Generic;
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI
{
	public interface IModelEditorService
	{
		IToolModelsViewModel Show(IBlueTool tool);

        ICollection<IToolModelsViewModel> OpenModelEditors { get; }
    }
}
