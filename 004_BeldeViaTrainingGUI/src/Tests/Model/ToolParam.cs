/*
 * Gathers the inputs a tool-related test step may need: names and integer types for creating,
 * selecting and removing a tool, import and export paths, names for imported, exported and cloned
 * tools, and a list of tool names. Each property stores its value and raises a change notification
 * on every set. Clone builds a separate instance whose list is a fresh collection, so editing a
 * queued step's list does not touch the template it came from. In the scenario view model,
 * ExportPath is filled from a folder dialog and ImportPath from a file dialog.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class ToolParam : GalaSoft.MvvmLight.ObservableObject, IToolParam
    {
        #region Member Variables
        private string _toolName;
        /// <summary>
        /// The only collection here; Clone rebuilds it element by element instead of sharing the
        /// reference.
        /// </summary>
        private ObservableCollection<string> _toolList;
        private int _toolType;
        private string _selectedToolName;
        private string _removeToolName;
        private int _removeToolType;
        private int _selectedToolType;
        private string _exportPath;
        private string _importPath;
        private string _importedToolName;
        private string _exportedToolName;
        private string _clonedToolName;
        #endregion

        #region Properties
        [JsonProperty]
        public string ToolName
        {
            get { return _toolName; }
            set { _toolName = value; RaisePropertyChanged("ToolName"); }
        }
        /// <summary>
        /// Unlike the other properties, ToolList carries no JsonProperty attribute.
        /// </summary>
        public ObservableCollection<string> ToolList
        {
            get { return _toolList; }
            set { _toolList = value; RaisePropertyChanged("ToolList"); }
        }
        [JsonProperty]
        public int ToolType
        {
            get { return _toolType; }
            set { _toolType = value; RaisePropertyChanged("ToolType"); }
            
        }
        [JsonProperty]
        public string SelectedToolName
        {
            get { return _selectedToolName; }
            set { _selectedToolName = value; RaisePropertyChanged("SelectedToolName"); }
        }
        [JsonProperty]
        public string RemoveToolName
        {
            get { return _removeToolName; }
            set { _removeToolName = value; RaisePropertyChanged("RemoveToolName"); }
        }
        [JsonProperty]
        public int RemoveToolType
        {
            get { return _removeToolType; }
            set { _removeToolType = value; RaisePropertyChanged("RemoveToolType"); }
        }
        [JsonProperty]
        public int SelectedToolType
        {
            get { return _selectedToolType; }
            set { _selectedToolType = value; RaisePropertyChanged("SelectedToolType"); }
        }
        [JsonProperty]
        public string ExportPath
        {
            get { return _exportPath; }
            set { _exportPath = value; RaisePropertyChanged("ExportPath"); }
        }
        [JsonProperty]
        public string ImportPath
        {
            get { return _importPath; }
            set { _importPath = value; RaisePropertyChanged("ImportPath"); }
        }
        [JsonProperty]
        public string ImportedToolName
        {
            get { return _importedToolName; }
            set { _importedToolName = value; RaisePropertyChanged("ImportedToolName"); }
        }
        [JsonProperty]
        public string ExportedToolName
        {
            get { return _exportedToolName; }
            set { _exportedToolName = value; RaisePropertyChanged("ExportedToolName"); }
        }
        [JsonProperty]
        public string ClonedToolName
        {
            get { return _clonedToolName; }
            set { _clonedToolName = value; RaisePropertyChanged("ClonedToolName"); }
        }
        #endregion

        #region Method
        public ToolParam Clone()
        {
            // A null ToolList turns into an empty collection in the copy, e.g. a source with
            // ToolList = null clones to ToolList.Count == 0; a list of three names clones to a new
            // list with the same three names in the same order.
            ObservableCollection<string> tempCollection = new ObservableCollection<string>();

            if (this.ToolList != null)
            {
                foreach (var item in this.ToolList)
                {
                    tempCollection.Add(item);
                }

            }
            // Every scalar property is listed here, so a property added to the class must also be
            // added to this initializer or the clone will hold its default value.
            return new ToolParam
            {
                ToolList = tempCollection,
                ToolName = this.ToolName,
                ToolType = this.ToolType,
                SelectedToolName = this.SelectedToolName,
                SelectedToolType = this.SelectedToolType,
                RemoveToolName = this.RemoveToolName,
                RemoveToolType = this.RemoveToolType,
                ImportPath = this.ImportPath,
                ExportPath = this.ExportPath,
                ImportedToolName = this.ImportedToolName,
                ExportedToolName = this.ExportedToolName,
                ClonedToolName = this.ClonedToolName,
            };
        }
        #endregion

    }
}
