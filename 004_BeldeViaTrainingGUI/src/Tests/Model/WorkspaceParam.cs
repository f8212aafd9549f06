/*
 * Holds a workspace test step's settings: a workspace name, a list of workspace names, and open,
 * import and export paths, each raising a change notification on every set. The scenario view
 * model refills WorkspaceList from the main window's workspaces when the open-workspace step is
 * selected, sets ImportPath from a workspace file dialog and ExportPath from a folder dialog.
 * Clone copies the scalar values and rebuilds the list.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class WorkspaceParam : GalaSoft.MvvmLight.ObservableObject, IWorkspaceParam
    {
        #region Member Variables
        private string _workspaceName;
        /// <summary>
        /// Refilled in place by the scenario view model, which clears it and re-adds display names
        /// on each selection.
        /// </summary>
        private ObservableCollection<string> _workspaceList;
        private string _openPath;
        private string _importPath;
        private string _exportPath;
        #endregion

        #region Properties
        [JsonProperty]
        public string WorkspaceName
        {
            get { return _workspaceName; }
            set { _workspaceName = value; RaisePropertyChanged("WorkspaceName"); }
        }
        [JsonProperty]
        public ObservableCollection<string> WorkspaceList
        {
            get { return _workspaceList; }
            set { _workspaceList = value; RaisePropertyChanged("WorkspaceList"); }
        }
        [JsonProperty]
        public string OpenPath
        {
            get { return _openPath; }
            set { _openPath = value; RaisePropertyChanged("OpenPath"); }
        }
        [JsonProperty]
        public string ImportPath
        {
            get { return _importPath; }
            set { _importPath = value; RaisePropertyChanged("ImportPath"); }
        }
        [JsonProperty]
        public string ExportPath
        {
            get { return _exportPath; }
            set { _exportPath = value; RaisePropertyChanged("ExportPath"); }
        }
        #endregion

        #region Method
        public WorkspaceParam Clone()
        {
            // Copying into a new collection keeps later edits to either list separate; a null list
            // clones to an empty one.
            ObservableCollection <string> tempCollection = new ObservableCollection<string>();

            if (this.WorkspaceList != null)
            {
                foreach (var item in this.WorkspaceList)
                {
                    tempCollection.Add(item);
                }
            }

            return new WorkspaceParam
            {
                ExportPath = this.ExportPath,
                ImportPath = this.ImportPath,
                OpenPath = this.OpenPath,
                WorkspaceList = tempCollection,
                WorkspaceName = this.WorkspaceName
            };
        }
        #endregion
    }
}
