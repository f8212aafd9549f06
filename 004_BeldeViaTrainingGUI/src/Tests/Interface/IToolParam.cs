/*
 * Declares the inputs for tool create, select, remove, export, import and clone steps: tool names
 * with integer types, an observable tool list, import and export paths with their resulting names,
 * and a Clone returning Model.ToolParam.
 */
using System.Collections.ObjectModel;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IToolParam
    {
        string ToolName { get; set; }
        string SelectedToolName { get; set; }
        string RemoveToolName { get; set; }
        int RemoveToolType { get; set; }
        int SelectedToolType { get; set; }
        int ToolType { get; set; }

        ObservableCollection<string> ToolList { get; set; }

        string ExportPath { get; set; }
        string ImportPath { get; set; }
        string ImportedToolName { get; set; }
        string ExportedToolName { get; set; }
        string ClonedToolName { get; set; }

        Model.ToolParam Clone();
    }
}
