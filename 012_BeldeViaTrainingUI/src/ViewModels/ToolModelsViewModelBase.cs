/*
 * Keeps the model list of one tool editable from a model editor window. The selected Model is the
 * shared state: setting it checks that the model belongs to the tool, swaps in a type-specific
 * editor view model and refreshes command states. Add, import and remove each end by changing the
 * selection. The Tool.Closing subscription closes the bound View through the dispatcher, so View
 * must be assigned before the tool closes or CloseCommand runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public abstract class ToolModelsViewModelBase : ViewModelBase, IToolModelsViewModel
    {
        /// <summary>
        /// Stored without a leading dot, because it serves both as DefaultExt and as the "*."
        /// filter pattern.
        /// </summary>
        private static readonly string DefaultModelFileExtension = "vbtma";

        protected ToolModelsViewModelBase(IBlueTool tool) : base(false)
        {
            AddModelCommand = new RelayCommand<ModelType>(ExecuteAddModelCommand);
            // Remove and Export read Model only when asked, so building them before Tool and Model
            // are set is fine.
            RemoveModelCommand = new RelayCommand(ExecuteRemoveModelCommand, () => Model != null);
            ImportModelCommand = new RelayCommand(ExecuteImportModelCommand); 
            ExportModelCommand = new RelayCommand(ExecuteExportModelCommand, () => Model != null);
            OnClosingCommand = new RelayCommand(ExecuteOnClosingCommand);
            CloseCommand = new RelayCommand(() => View.Close());               

            Tool = tool;
            Tool.Closing += OnToolClosing;
            // Goes through the Model setter, so an editor for the first model, if any, is created
            // during construction.
            Model = Tool.Models.FirstOrDefault();
            // Only the Node type is offered here; its entry gets its own command instance, wired
            // to the same ExecuteAddModelCommand handler.
            AvailableModelTypes.Add(new AvailableModelType(ModelType.Node, Resources.ModelEditor_NodeModel, Resources.ModelEditor_NodeModelDescription, new RelayCommand<ModelType>(ExecuteAddModelCommand)));
        }

        /// <summary>
        /// The close is marshalled through the dispatcher. The handler then unsubscribes itself, so
        /// it runs once per tool.
        /// </summary>
        protected virtual void OnToolClosing(ITool tool, BeldeVia.Training.ClosingEventArgs args)
        {
            ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() => View.Close());
            Tool.Closing -= OnToolClosing;
        }

        public IBlueTool Tool { get; }

        public IList<IAvailableModelType> AvailableModelTypes { get; protected set; } = new List<IAvailableModelType>();
        private IModel _Model;
        public IModel Model
        {
            get
            {
                return _Model;
            }
            set
            {
                // Null is allowed and means no selection; any other model must already be in
                // Tool.Models.
                if (value != null && !Tool.Models.Contains(value))
                {
                    throw new BeldeVia.InvalidOperationException("Model is not in the Tool.Models list");
                }

                // The editor and command refresh run only when Set reports that the value actually
                // changed.
                if (Set(ref _Model, value, false, nameof(Model)))
                {
                    ModelEditorViewModel?.Cleanup();
                    // The factory is resolved by the type's name, for example "Node". A null model
                    // or a missing factory leaves the editor null.
                    ModelEditorViewModel = _Model == null ? null : ServiceLocator.Instance.GetNewInstance<IModelEditorViewModelFactory>(Model.Type.ToString())?.Create(Tool, Model);
                    // Only Export is refreshed here; the add, remove and import commands refresh
                    // RemoveModelCommand themselves.
                    ExportModelCommand.RaiseCanExecuteChanged(true);
                }
            }
        }

        public IModelEditorView View { get; set; }

        private IModelEditorViewModel _ModelEditorViewModel;

        public IModelEditorViewModel ModelEditorViewModel
        {
            get
            {
                return _ModelEditorViewModel;
            }
            private set
            {
                // The previous editor is cleaned up on every assignment, and the change is raised
                // even when the new value is the same.
                _ModelEditorViewModel?.Cleanup();
                _ModelEditorViewModel = value;
                RaisePropertyChanged(() => ModelEditorViewModel);
            }
        }

        /// <summary>
        /// Generates a unique model name
        /// </summary>
        /// <param name="modelType"></param>
        /// <returns></returns>
        public string GenerateNewModelName(ModelType modelType)
        {
            // The name "Model 1 (type)" is tried first; the counter search below runs only when
            // that name is taken.
            string name = string.Format("Model 1 ({0})", modelType);

            if (Tool.Models.Names.Contains(name))
            {
                // This search looks at the names of all four types, not only the requested one.
                IEnumerable<string> sequenceMatchingModels = Tool.Models.Names.Where(s => Regex.Match(s, @"^((Model )(\d+)( \((Node|Regex|String|Layout)\)))$").Success);
                // The smallest matching number plus one is the starting guess, or 2 when nothing
                // matches. For example, with "Model 1 (Node)" and "Model 2 (Node)" present, the
                // guess is 2, which is taken, so the loop below moves on to "Model 3 (Node)".
                var ii = sequenceMatchingModels.Any() ? sequenceMatchingModels.Select(s => int.Parse(s.Split(' ')[1])).Min() + 1 : 2;
                name = string.Format("Model {0} ({1})", ii, modelType);
                
                while (Tool.Models.Names.Contains(name))
                {
                    name = string.Format("Model {0} ({1})", ++ii, modelType);
                }
            }

            return name;
        }

        public void ExecuteAddModelCommand(ModelType modelType)
        {
            string name = GenerateNewModelName(modelType);

            // The new model must end up in Tool.Models, or the Model setter below would throw.
            IModel newModel = Tool.Models.Add(name, modelType);

            // Select newly created model
            Model = newModel;

            RemoveModelCommand.RaiseCanExecuteChanged(true);
        }

        /// <summary>
        /// Assumes a selected model, which the command's can-execute check ensures. Only an
        /// explicit false from the dialog cancels.
        /// </summary>
        public void ExecuteRemoveModelCommand()
        {
            IOptionsDialogService optionsDialogService = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
            optionsDialogService.Title = Resources.RemoveModel;
            optionsDialogService.DataContext = new ConfirmActionData() { Text = string.Format(Resources.RemoveModel0FromTool, Model.Name) };
            if (optionsDialogService.ShowDialog().Value == false)
            {
                return;
            }

            // The name comes from the selected model, so no editor is needed for it.
            Tool.Models.Remove(Model.Name);
            // After removal, the first remaining model is selected, or null when the list is
            // empty.
            Model = Tool.Models.FirstOrDefault();
            RemoveModelCommand.RaiseCanExecuteChanged(true);
        }

        /// <summary>
        /// The initial name is the file name without its extension, for example "Road" from
        /// "Road.vbtma". Any exception, from opening the file or from adding the model, ends in the
        /// unsupported-file-type warning.
        /// </summary>
        public void ImportModel(string path)
        {
            try
            {
                System.IO.Stream stream = ServiceLocator.Instance.GetNewInstance<IStreamFactory>().OpenFileForReading(path);

                string name = System.IO.Path.GetFileNameWithoutExtension(path);

                // Names are compared exactly. The user is asked again until the name is unique,
                // and cancelling the prompt abandons the import.
                while (Tool.Models.Count(m => m.Name == name) > 0)
                {
                    IQueryNameData queryNameData = ServiceLocator.Instance.GetNewInstance<IQueryNameData>();
                    queryNameData.Name = name;
                    queryNameData.Prompt = Resources.ModelEditor_RenameModelMessage;

                    IOptionsDialogService queryNameDialog = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
                    queryNameDialog.DataContext = queryNameData;
                    if (queryNameDialog.ShowDialog().Value == false)
                    {
                        return;
                    }

                    name = queryNameData.Name;
                }

                IModel newModel = Tool.Models.Add(name, stream);
                Model = newModel;
            }
            catch (Exception)
            {
                ServiceLocator.Instance.GetNewInstance<IWarningMessageBoxService>().Show(Resources.ModelEditor_UnsupportedFileType, Resources.ModelEditor_UnsupportedFileType);
                return;
            }
        }

        public void ExecuteImportModelCommand()
        {
            IOpenFileDialog openFileDialog = ServiceLocator.Instance.GetNewInstance<IOpenFileDialog>();
            openFileDialog.DefaultExt = DefaultModelFileExtension;
            // Builds a filter of the form "description|*.vbtma".
            openFileDialog.Filter = Resources.ModelEditor_ModelFileDescription + "|*." + DefaultModelFileExtension;

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ImportModel(openFileDialog.FileName);
            }

            // Refreshed whether or not a file was imported.
            RemoveModelCommand.RaiseCanExecuteChanged(true);
        }

        /// <summary>
        /// Assumes a selected model, which the command's can-execute check ensures. The suggested
        /// file name is the model name.
        /// </summary>
        public void ExecuteExportModelCommand()
        {
            ISaveFileDialog saveFileDialog = ServiceLocator.Instance.GetNewInstance<ISaveFileDialog>();

            saveFileDialog.DefaultExt = DefaultModelFileExtension;
            saveFileDialog.Filter = Resources.ModelEditor_ModelFileDescription + "|*." + DefaultModelFileExtension;
            saveFileDialog.FileName = Model.Name;

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // File.Create overwrites an existing file at the chosen path.
                using (var fileStream = System.IO.File.Create(saveFileDialog.FileName))
                {
                    Model.Export().CopyTo(fileStream);
                }
            }

            ExportModelCommand.RaiseCanExecuteChanged(true);
        }

        /// <summary>
        /// Unregisters this window from the editor service's list of open editors and releases the
        /// current editor view model.
        /// </summary>
        public void ExecuteOnClosingCommand()
        {
            ServiceLocator.Instance.GetExistingInstance<IModelEditorService>().OpenModelEditors.Remove(this);
            ModelEditorViewModel?.Cleanup();
        }

        /// <summary>
        /// These are get-only and assigned once in the constructor; derived classes may override
        /// them.
        /// </summary>
        public virtual IRelayCommand AddModelCommand { get; }

        public virtual IRelayCommand RemoveModelCommand { get; }

        public virtual IRelayCommand ImportModelCommand { get; }

        public virtual IRelayCommand ExportModelCommand { get; }

        public virtual IRelayCommand OnClosingCommand { get; }

        public virtual IRelayCommand CloseCommand { get; }
    }
}
