/*
 * Abstract base for a model editor window over a Blue tool's models. The selected Model drives an
 * editor view model created by a factory keyed on the model type name, and the add, remove and
 * import commands change the tool's model list and then reselect. The remove and export commands
 * need a selection, so each method that changes the list re-raises their can-execute state. View
 * must be set before the close command runs or the tool's Closing event fires, since both call
 * View.Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using BeldeVia.Common.Models.Interfaces;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.ViewModels.Models;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

using MessageBoxResult = System.Windows.MessageBoxResult;

namespace BeldeVia.Training.UI.ViewModels
{
    public abstract class ToolModelsViewModelBase : ViewModelBase, IToolModelsViewModel
    {
        private IModel _Model;
        private IModelEditorViewModel _ModelEditorViewModel;

        /// <summary>
        /// The constructor fills this with a single node-model entry; derived classes can replace
        /// the list through the protected setter.
        /// </summary>
        public IList<IAvailableModelType> AvailableModelTypes { get; protected set; } = new List<IAvailableModelType>();

        protected ToolModelsViewModelBase(IBlueTool tool)
        {
            AddModelCommand = new RelayCommand<BeldeVia.ModelType>(ExecuteAddModelCommand);
            RemoveModelCommand = new RelayCommand(ExecuteRemoveModelCommand, () => Model != null);
            ImportModelCommand = new RelayCommand(ExecuteImportModelCommand);
            ExportModelCommand = new RelayCommand(ExecuteExportModelCommand, () => Model != null);
            OnClosingCommand = new RelayCommand(ExecuteOnClosingCommand);
            CloseCommand = new RelayCommand(() => View.Close());

            Tool = tool;
            Tool.Closing += OnToolClosing;

            // Starts on the tool's first model, or null when it has none, which leaves no editor
            // view model.
            Model = Tool.Models.FirstOrDefault();
            AvailableModelTypes.Add(new AvailableModelType(
                type: BeldeVia.ModelType.NodeModel,
                displayName: Properties.Resources.ModelEditor_NodeModel,
                description: Properties.Resources.ModelEditor_NodeModelDescription,
                addModelCommand: new RelayCommand<BeldeVia.ModelType>(ExecuteAddModelCommand)));
        }

        /// <summary>
        /// Closes the view and unsubscribes, so a closing tool shuts its editor window once.
        /// </summary>
        protected virtual void OnToolClosing(ITool tool, BeldeVia.Training.ClosingEventArgs args)
        {
            View.Close();
            Tool.Closing -= OnToolClosing;
        }

        public IBlueTool Tool { get; }

        public IModel Model
        {
            get
            {
                return _Model;
            }

            set
            {
                // Only models already in Tool.Models may be selected; null is allowed and clears
                // the editor.
                if (value != null && !Tool.Models.Contains(value))
                    throw new InvalidOperationException("Model is not in the Tool.Models list");
                if (Set(ref _Model, value, alwaysFirePropChanged: false))
                {
                    ModelEditorViewModel?.Cleanup();

                    // The factory is looked up by the model type's name and asked for an editor
                    // over this tool and model; the ?. leaves the editor null if no factory is
                    // returned.
                    ModelEditorViewModel = _Model == null ? null : ServiceLocator.Instance.GetNewInstance<IModelEditorViewModelFactory>(_Model.Type.ToString())?.Create(Tool, Model);
                }
            }
        }

        public IModelEditorView View { get; set; }

        public IModelEditorViewModel ModelEditorViewModel
        {
            get { return _ModelEditorViewModel; }
            private set
            {
                // The previous editor is cleaned up before it is replaced, and the change is
                // always announced.
                _ModelEditorViewModel?.Cleanup();
                _ModelEditorViewModel = value;
                RaisePropertyChanged(nameof(ModelEditorViewModel));
            }
        }

        public string GenerateNewModelName(BeldeVia.ModelType modelType)
        {
            // First tries number 1; if that name is taken, it scans names of the form "Model N
            // (Node|Regex|String|Layout)", starts one above the smallest N (or at 2 when none
            // match) and counts up until a free name is found. If the matched numbers are 1 and 2,
            // the candidate starts at 2 and moves to 3 when that name is also taken.
            var modelName = $"Model 1 ({modelType})";
            if (Tool.Models.Names.Contains(modelName))
            {
                var names = Tool.Models.Names.Where(s => System.Text.RegularExpressions.Regex.Match(s, @"^((Model )(\d+)( \((Node|Regex|String|Layout)\)))$").Success);
                // The number is the second space-separated token, such as 3 in "Model 3 (Node)".
                int minModelNumber = names.Any() ? names.Select(s => int.Parse(s.Split(' ')[1])).Min() + 1 : 2;

                modelName = $"Model {minModelNumber} ({modelType})";
                while (Tool.Models.Names.Contains(modelName))
                    modelName = $"Model {++minModelNumber} ({modelType})";
            }

            return modelName;
        }

        public void ExecuteAddModelCommand(BeldeVia.ModelType modelType)
        {
            string name = GenerateNewModelName(modelType);
            var model = Tool.Models.Add(name, modelType);
            Model = model;

            // Both commands require a selected model, so their enabled state is refreshed after
            // the selection changes.
            RemoveModelCommand.RaiseCanExecuteChanged(true);
            ExportModelCommand.RaiseCanExecuteChanged(true);
        }

        public void ExecuteRemoveModelCommand()
        {
            var dialog = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
            dialog.Title = Properties.Resources.RemoveModel;
            dialog.DataContext = new ConfirmActionData { Text = string.Format(Properties.Resources.RemoveModel0FromTool, ModelEditorViewModel.Model.Name) };

            if (!dialog.ShowDialog().Value)
                return;

            // Removal uses the editor's model name; selection then falls back to the first
            // remaining model, or null.
            Tool.Models.Remove(ModelEditorViewModel.Model.Name);
            Model = Tool.Models.FirstOrDefault();

            RemoveModelCommand.RaiseCanExecuteChanged(true);
            ExportModelCommand.RaiseCanExecuteChanged(true);
        }

        /// <summary>
        /// Shared by the import and export file dialogs for the default extension and the filter.
        /// </summary>
        private const string DefaultModelFileExtension = "vbtma";
        public void ExecuteImportModelCommand()
        {
            var dlg = ServiceLocator.Instance.GetNewInstance<IOpenFileDialog>();
            dlg.DefaultExt = DefaultModelFileExtension;
            dlg.Filter = Properties.Resources.ModelEditor_ModelFileDescription + "|*." + DefaultModelFileExtension;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Stream stream = ServiceLocator.Instance.GetNewInstance<IStreamFactory>().OpenFileForReading(dlg.FileName);
                    // The file name without extension becomes the model name; while a model of
                    // that name exists, the user is asked for another, and cancelling ends the
                    // import without adding a model or refreshing commands.
                    string modelName = Path.GetFileNameWithoutExtension(dlg.FileName);
                    while (Tool.Models.Count(m => m.Name == modelName) > 0)
                    {
                        var queryNameData = ServiceLocator.Instance.GetNewInstance<IQueryNameData>();
                        queryNameData.Name = modelName;
                        queryNameData.Prompt = Properties.Resources.ModelEditor_RenameModelMessage;
                        var dialog = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
                        dialog.DataContext = queryNameData;

                        if (!dialog.ShowDialog().Value)
                            return;

                        modelName = queryNameData.Name;
                    }
                    var model = Tool.Models.Add(modelName, stream);
                    Model = model;
                }
                catch (System.Exception)
                {
                    ServiceLocator.Instance.GetNewInstance<IWarningMessageBoxService>().Show(Properties.Resources.ModelEditor_UnsupportedFileType, Properties.Resources.ModelEditor_UnsupportedFileType);
                }
            }

            RemoveModelCommand.RaiseCanExecuteChanged(true);
            ExportModelCommand.RaiseCanExecuteChanged(true);
        }

        public void ExecuteExportModelCommand()
        {
            var dlg = ServiceLocator.Instance.GetNewInstance<ISaveFileDialog>();
            dlg.DefaultExt = DefaultModelFileExtension;
            dlg.Filter = Properties.Resources.ModelEditor_ModelFileDescription + "|*." + DefaultModelFileExtension;
            dlg.FileName = Model.Name;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // File.Create overwrites an existing file; the model's exported stream is copied
                // into it.
                using (var file = File.Create(dlg.FileName))
                    Model.Export().CopyTo(file);
            }

            ExportModelCommand.RaiseCanExecuteChanged(true);
        }

        public void ExecuteOnClosingCommand()
        {
            // Removes this editor from the service's open list and releases the current editor
            // view model.
            ServiceLocator.Instance.GetExistingInstance<IModelEditorService>().OpenModelEditors.Remove(this);
            ModelEditorViewModel?.Cleanup();
        }

        #region Commands

        public virtual IRelayCommand AddModelCommand { get; }
        public virtual IRelayCommand RemoveModelCommand { get; }
        public virtual IRelayCommand ImportModelCommand { get; }
        public virtual IRelayCommand ExportModelCommand { get; }
        public virtual IRelayCommand OnClosingCommand { get; }
        public virtual IRelayCommand CloseCommand { get; }

        #endregion
    }
}
