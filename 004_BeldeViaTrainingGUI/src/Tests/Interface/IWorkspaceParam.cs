/*
 * Declares a workspace name, an observable list of workspace names, open, import and export paths,
 * and a Clone returning Model.WorkspaceParam.
 */
using System.Collections.ObjectModel;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IWorkspaceParam
    {
        string WorkspaceName { get; set; }
        ObservableCollection<string> WorkspaceList { get; set; }


        string OpenPath { get; set; }
        string ImportPath { get; set; }
        string ExportPath { get; set; }

        Model.WorkspaceParam Clone();
    }
}
