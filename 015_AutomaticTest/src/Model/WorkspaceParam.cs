/*
 * Holds workspace-management inputs as bindable, JSON-serializable state: a workspace name, a list
 * of workspace names, open, import, export and runtime paths, a flag for creating a runtime
 * workspace, and the name for a cloned workspace. Each setter writes its field and raises
 * PropertyChanged without checks. Clone copies every property and gives the copy its own list
 * collection.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;

namespace AutomaticTest.Model
{
    public class WorkspaceParam : ObservableObject, IWorkspaceParam
    {
        private string _workspaceName;
        /// <summary>
        /// WorkspaceList carries [JsonProperty] like the other properties. Reassigning it raises
        /// PropertyChanged, while adding or removing items raises only the collection's
        /// CollectionChanged event.
        /// </summary>
        private ObservableCollection<string> _workspaceList;
        /// <summary>
        /// The paths are plain strings that nothing here checks for existence, and RuntimePath is
        /// stored independently of CanCreateRuntimeWorkspace.
        /// </summary>
        private string _openPath;
        private string _importPath;
        private string _exportPath;
        private string _runtimePath;
        private bool _canCreateRuntimeWorkspace;
        private string _clonedWorkspaceName;

        [JsonProperty]
        public string WorkspaceName
        {
            get
            {
                return _workspaceName;
            }

            set
            {
                _workspaceName = value;
                RaisePropertyChanged(nameof(WorkspaceName));
            }
        }

        [JsonProperty]
        public ObservableCollection<string> WorkspaceList
        {
            get
            {
                return _workspaceList;
            }

            set
            {
                _workspaceList = value;
                RaisePropertyChanged(nameof(WorkspaceList));
            }
        }

        [JsonProperty]
        public string OpenPath
        {
            get
            {
                return _openPath;
            }

            set
            {
                _openPath = value;
                RaisePropertyChanged(nameof(OpenPath));
            }
        }

        [JsonProperty]
        public string ImportPath
        {
            get
            {
                return _importPath;
            }

            set
            {
                _importPath = value;
                RaisePropertyChanged(nameof(ImportPath));
            }
        }

        [JsonProperty]
        public string ExportPath
        {
            get
            {
                return _exportPath;
            }

            set
            {
                _exportPath = value;
                RaisePropertyChanged(nameof(ExportPath));
            }
        }
        [JsonProperty]
        public string RuntimePath
        {
            get
            {
                return _runtimePath;
            }

            set
            {
                _runtimePath = value;
                RaisePropertyChanged(nameof(RuntimePath));
            }
        }

        [JsonProperty]
        public bool CanCreateRuntimeWorkspace
        {
            get
            {
                return _canCreateRuntimeWorkspace;
            }

            set
            {
                _canCreateRuntimeWorkspace = value;
                RaisePropertyChanged(nameof(CanCreateRuntimeWorkspace));
            }
        }
        [JsonProperty]
        public string ClonedWorkspaceName
        {
            get
            {
                return _clonedWorkspaceName;
            }

            set
            {
                _clonedWorkspaceName = value;
                RaisePropertyChanged(nameof(ClonedWorkspaceName));
            }
        }
        public WorkspaceParam Clone()
        {
            // Items are copied into a fresh collection so the clone's list can change without
            // altering the source; a null WorkspaceList becomes an empty collection, so a source
            // with null gives a clone with Count 0.
            ObservableCollection<String> list = new ObservableCollection<string>();
            if (WorkspaceList != null)
            {
                foreach (var item in WorkspaceList)
                {
                    list.Add(item);
                }
            }
            // The setters run on the new instance before it has subscribers; a property added
            // later must be listed here, or the clone keeps its default value.
            return new WorkspaceParam()
            {
                ExportPath = ExportPath,
                ImportPath = ImportPath,
                OpenPath = OpenPath,
                WorkspaceList = list,
                WorkspaceName = WorkspaceName,
                RuntimePath = RuntimePath,
                CanCreateRuntimeWorkspace = CanCreateRuntimeWorkspace,
                ClonedWorkspaceName = ClonedWorkspaceName,
            };
        }
    }
}
