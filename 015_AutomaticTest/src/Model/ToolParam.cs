/*
 * Holds tool-management inputs as bindable state: the current tool name and type, a list of tool
 * names, a selected tool, a tool to remove, import and export paths, and the names of imported,
 * exported and cloned tools. Each setter writes its field and raises PropertyChanged without
 * checks. Clone copies every property and puts the list items into a new collection, so the copy's
 * list can change without affecting the source.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;

namespace AutomaticTest.Model
{
    public class ToolParam : ObservableObject, IToolParam
    {
        private string _toolName;
        /// <summary>
        /// Reassigning ToolList raises PropertyChanged; adding or removing names raises only the
        /// collection's CollectionChanged event.
        /// </summary>
        private ObservableCollection<string> _toolList;
        /// <summary>
        /// The name and type pairs (ToolName and ToolType, SelectedToolName and SelectedToolType,
        /// RemoveToolName and RemoveToolType) are stored separately; setting a name does not update
        /// its type, so each pair stays consistent only if both halves are set.
        /// </summary>
        private int _toolType;
        private string _selectedToolName;
        private string _removeToolName;
        private int _removeToolType;
        private int _selectedToolType;
        /// <summary>
        /// The paths are plain strings; nothing here checks that they exist or are well formed.
        /// </summary>
        private string _exportPath;
        private string _importPath;
        private string _importedToolName;
        private string _exportedToolName;
        private string _clonedToolName;

        [JsonProperty]
        public string ToolName
        {
            get
            {
                return _toolName;
            }

            set
            {
                _toolName = value;
                RaisePropertyChanged(nameof(ToolName));
            }
        }

        /// <summary>
        /// Unlike the other properties, ToolList carries no [JsonProperty]; it is still public, so
        /// whether it is written depends on the serializer settings in use.
        /// </summary>
        public ObservableCollection<string> ToolList
        {
            get
            {
                return _toolList;
            }

            set
            {
                _toolList = value;
                RaisePropertyChanged(nameof(ToolList));
            }
        }
        [JsonProperty]
        public int ToolType
        {
            get
            {
                return _toolType;
            }

            set
            {
                _toolType = value;
                RaisePropertyChanged(nameof(ToolType));
            }
        }

        [JsonProperty]
        public string SelectedToolName
        {
            get
            {
                return _selectedToolName;
            }

            set
            {
                _selectedToolName = value;
                RaisePropertyChanged(nameof(SelectedToolName));
            }
        }

        [JsonProperty]
        public string RemoveToolName
        {
            get
            {
                return _removeToolName;
            }

            set
            {
                _removeToolName = value;
                RaisePropertyChanged(nameof(RemoveToolName));
            }
        }

        [JsonProperty]
        public int RemoveToolType
        {
            get
            {
                return _removeToolType;
            }

            set
            {
                _removeToolType = value;
                RaisePropertyChanged(nameof(RemoveToolType));
            }
        }

        [JsonProperty]
        public int SelectedToolType
        {
            get
            {
                return _selectedToolType;
            }

            set
            {
                _selectedToolType = value;
                RaisePropertyChanged(nameof(SelectedToolType));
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
        public string ImportedToolName
        {
            get
            {
                return _importedToolName;
            }

            set
            {
                _importedToolName = value;
                RaisePropertyChanged(nameof(ImportedToolName));
            }
        }
        [JsonProperty]
        public string ExportedToolName
        {
            get
            {
                return _exportedToolName;
            }

            set
            {
                _exportedToolName = value;
                RaisePropertyChanged(nameof(ExportedToolName));
            }
        }
        [JsonProperty]
        public string ClonedToolName
        {
            get
            {
                return _clonedToolName;
            }

            set
            {
                _clonedToolName = value;
                RaisePropertyChanged(nameof(ClonedToolName));
            }
        }
        /// <summary>
        /// Returns a copy that can be changed without touching the source.
        /// </summary>
        public ToolParam Clone()
        {
            // Items are copied one by one into a fresh collection, so adding to the clone's list
            // leaves the source's list alone; a null ToolList becomes an empty list, so null in
            // gives Count 0 out.
            ObservableCollection<String> list = new ObservableCollection<string>();
            if (ToolList != null)
            {
                foreach (var item in ToolList)
                {
                    list.Add(item);
                }
            }
            // The object initializer runs each setter on the new instance and raises
            // PropertyChanged before anyone has subscribed; a new property must be added here, or
            // the clone keeps its default value.
            return new ToolParam()
            {
                ToolList = list,
                ToolName = ToolName,
                ToolType = ToolType,
                SelectedToolName = SelectedToolName,
                SelectedToolType = SelectedToolType,
                RemoveToolName = RemoveToolName,
                RemoveToolType = RemoveToolType,
                ImportPath = ImportPath,
                ExportPath = ExportPath,
                ImportedToolName = ImportedToolName,
                ExportedToolName = ExportedToolName,
                ClonedToolName = ClonedToolName,
            };
        }
    }
}
