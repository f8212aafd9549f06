/*
 * Provides the per-tool commands of a pill: train, abort, process, update parameters, edit models,
 * reset, import and export, each a RelayCommand with its own can-execute check. Training and
 * processing start work on the tool, send a busy-true ToolBusyStatusChangedMessage with the tool
 * as token, wait for completion on a background task, then send busy false and a
 * SelectedViewROIChangedMessage. The constructor's handler for that message refreshes the commands
 * whose can-execute reads the busy state. Abort interrupts the tool and sets a flag that the
 * training steps check between waits. An optional AllowEdits delegate gates reset and import.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.Extensions;
using BeldeVia.Training.ToolExtensions;
using BeldeVia.Training.UI.Properties;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    // Base class for tool pill view models
    public class ToolPillViewModelBase : PillViewModelBase, IToolPillViewModelBase
    {
        // Initialize the view model
        public ToolPillViewModelBase(Training.ITool tool, Func<bool> allowEdits = null)
        {
            // Commands are created before Tool is assigned; their can-execute delegates read Tool
            // only when they are queried.
            TrainToolCommand = new RelayCommand(ExecuteTrainToolCommand, CanExecuteTrainToolCommand);
            AbortToolCommand = new RelayCommand(ExecuteAbortToolCommand, CanExecuteAbortToolCommand);
            ProcessToolCommand = new RelayCommand(ExecuteProcessToolCommand, CanExecuteProcessToolCommand);
            UpdateParametersToolCommand = new RelayCommand(ExecuteUpdateParametersToolCommand, CanExecuteUpdateParametersToolCommand);
            EditModelsToolCommand = new RelayCommand(ExecuteEditModelsToolCommand, CanExecuteEditModelsToolCommand);
            ResetToolCommand = new RelayCommand(ExecuteResetToolCommand, CanExecuteResetToolCommand);
            ImportToolCommand = new RelayCommand(ExecuteImportToolCommand, CanExecuteImportToolCommand);
            ExportToolCommand = new RelayCommand(ExecuteExportToolCommand, CanExecuteExportToolCommand);
            Tool = tool;
            AllowEdits = allowEdits;
            // The tool token limits the handler to this tool's busy-status messages; it refreshes
            // every command whose can-execute reads Tool.Status.IsBusy.
            Messenger.Default.Register<ToolBusyStatusChangedMessage>(this, Tool,
                _ =>
                {
                    TrainToolCommand.RaiseCanExecuteChanged();
                    AbortToolCommand.RaiseCanExecuteChanged();
                    ProcessToolCommand.RaiseCanExecuteChanged();
                    UpdateParametersToolCommand.RaiseCanExecuteChanged();
                    ResetToolCommand.RaiseCanExecuteChanged();
                    ImportToolCommand.RaiseCanExecuteChanged();
                });
        }

        // Get the wrapped tool
        public Training.ITool Tool { get; private set; }

        // Get or set flag indicating that the job was aborted
        private bool JobAborted { get; set; }

        // Get or set the allow edits function
        protected Func<bool> AllowEdits { get; set; }

        #region Task members

        // Get or set the training task
        public Task TrainingTask { get; protected set; }

        #endregion

        #region Train tool command members

        // Get the train tool command
        public IRelayCommand TrainToolCommand { get; }

        // Execute the train tool command
        private void ExecuteTrainToolCommand()
        {
            // Cleared at the start, so an abort from an earlier run does not cut this run short.
            JobAborted = false;
            var summary = Tool.Database.Summary();
            // Counts come from attributes of the database summary XML under
            // database_summary/counts.
            var invalidViews = int.Parse(summary.SelectSingleNode("database_summary/counts/@invalid").Value);
            // Blue and Red tools refuse to train while any view is invalid: a warning is shown, a
            // filter message for invalid views is sent for this tool, and training stops.
            if (Tool is Training.IBlueTool || Tool is Training.IRedTool)
            {
                if (invalidViews > 0)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        ServiceLocator.Instance.GetNewInstance<IExclamationMessageBoxService>().Show(string.Format(Resources.DatabaseContains0InvalidViews, invalidViews),
                            string.Format(Resources.ToolCommands_TrainingError, Tool.Name));
                    });
                    Messenger.Default.Send(new ChangeFilterMessage(new Filter("", "invalid", "", true)),
                        Tool);
                    return;
                }
            }

            // With no views marked for training, the user is asked whether to go on; declining
            // stops. The training-set dialog then stops training only on an explicit false, so a
            // null result continues.
            var trainedViews = int.Parse(summary.SelectSingleNode("database_summary/counts/@trained").Value);
            if (trainedViews == 0)
            {
                var messageBoxResult = false;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    messageBoxResult = ServiceLocator.Instance.GetNewInstance<IQuestionMessageBoxService>().Show(
                        Resources.DatabaseContainsNoViewsMarkedForTraining,
                        string.Format(Resources.ToolCommands_TrainingError, Tool.Name));
                });
                if (!messageBoxResult)
                    return;
                bool? dialogResult = false;
                DispatcherHelper.CheckBeginInvokeOnUI(() => { dialogResult = SelectTrainingSetViewModel.CreateDialog(Tool.Database).ShowDialog(); });
                if (dialogResult.HasValue && !dialogResult.Value)
                    return;
            }

            // completeTraining holds the blocking steps that run later on the background task; for
            // most tools it only waits for Train.
            Action completeTraining = () => { Tool.Wait(ToolTask.Train); };
            var greenTool = Tool as IGreenTool;
            // Only green tools in similarity training mode take the multi-step path; every other
            // tool trains directly here.
            if (greenTool is null || !greenTool.Parameters.TrainingMode.Equals("similarity"))
            {
                Tool.Train();
            }
            else
            {
                // A ready green tool skips model training: it processes the trained views now,
                // then later waits for feature extraction, sets them as similarity reference and
                // trains the similarity model.
                if (greenTool.Status.IsReady)
                {
                    greenTool.Database.Process("trained");
                    completeTraining = () =>
                    {
                        greenTool.Wait(ToolTask.ExtractFeatures);
                        if (JobAborted)
                            return;

                        greenTool.Database.SetSimilarityReference("trained");
                        greenTool.TrainSimilarityModel();
                        greenTool.Wait(ToolTask.Train);
                    };
                }
                else
                {
                    // A green tool that is not ready trains first and then runs the same
                    // similarity steps; JobAborted is checked after each wait so an abort skips
                    // the remaining steps.
                    greenTool.Train();
                    completeTraining = () =>
                    {
                        greenTool.Wait(ToolTask.Train);
                        if (JobAborted)
                            return;

                        greenTool.Database.Process("trained");
                        greenTool.Wait(ToolTask.ExtractFeatures);
                        if (JobAborted)
                            return;

                        greenTool.Database.SetSimilarityReference("trained");
                        greenTool.TrainSimilarityModel();
                        greenTool.Wait(ToolTask.Train);
                    };
                }
            }

            // Busy true is sent before the task starts, so the busy-dependent commands are
            // re-queried at once.
            Messenger.Default.Send(new ToolBusyStatusChangedMessage(true), Tool);
            // On a thread-pool task, the chosen steps run first; unless aborted, the whole
            // database is then processed and features extracted, and a Red tool in Analysis mode
            // also gets an automatic threshold.
            TrainingTask = Task.Factory.StartNew(() =>
            {
                try
                {
                    completeTraining();

                    if (!JobAborted)
                    {
                        Tool.Database.Process();
                        Tool.Wait(ToolTask.ExtractFeatures);
                        if (Tool is Training.IRedTool redTool && redTool.Parameters.Mode == RedMode.Analysis)
                        {
                            redTool.AutoThreshold();
                            redTool.Wait();
                        }
                    }
                }
                catch (BeldeVia.Exception ex)
                {
                    // The error box is shown on the UI thread through the dispatcher. Only
                    // BeldeVia exceptions are caught here, so anything else ends the task without
                    // sending the busy-false message.
                    ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
                    {
                        ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(ex.Message,
                            string.Format(Resources.ToolCommands_TrainingError, Tool.Name));
                    });
                }

                // Sent after the try/catch, so a caught BeldeVia exception still clears the busy
                // state and refreshes the selected view's ROI.
                Messenger.Default.Send(new ToolBusyStatusChangedMessage(false), Tool);
                Messenger.Default.Send(new SelectedViewROIChangedMessage(), Tool);
            });
        }

        // Check if the train tool command can execute
        private bool CanExecuteTrainToolCommand()
        {
            // Train and abort are mutually exclusive through the busy status.
            return !Tool.Status.IsBusy;
        }

        #endregion

        #region Abort tool command members

        // Get the abort tool command
        public IRelayCommand AbortToolCommand { get; }

        // Execute the abort tool command
        private void ExecuteAbortToolCommand()
        {
            // The flag is read by the training steps after each wait returns, so the remaining
            // steps are skipped once the interrupted wait ends.
            Tool.Interrupt();
            JobAborted = true;
        }

        // Check if the abort tool command can execute
        private bool CanExecuteAbortToolCommand()
        {
            // Abort is enabled only while the tool is busy.
            return Tool.Status.IsBusy;
        }

        #endregion

        #region Process tool command members

        // Get the process tool command
        public IRelayCommand ProcessToolCommand { get; }

        // Execute the process tool command
        private void ExecuteProcessToolCommand()
        {
            // Processing is limited by the filter the filter service holds for this tool, or uses
            // an empty string when there is none.
            Tool.Database.Process(ServiceLocator.Instance.GetExistingInstance<IToolDatabaseFilterService>().GetFilter(Tool)?.Value ?? "");
            Messenger.Default.Send(new ToolBusyStatusChangedMessage(true), Tool);
            // Only the wait runs in the background; busy messages bracket it as in training, and
            // errors are shown on the UI thread.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Tool.Wait(ToolTask.ExtractFeatures);
                }
                catch (BeldeVia.Exception ex)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        WindowService.ShowMessageBox(ex.Message, string.Format(Resources.ToolCommands_ProcessingError, Tool.Name), MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    });
                }

                Messenger.Default.Send(new ToolBusyStatusChangedMessage(false), Tool);
                Messenger.Default.Send(new SelectedViewROIChangedMessage(), Tool);
            });
        }

        // Check if the process tool command can execute
        private bool CanExecuteProcessToolCommand()
        {
            return !Tool.Status.IsBusy;
        }

        #endregion

        #region Update parameters tool command members

        // Get the update parameters tool command
        public IRelayCommand UpdateParametersToolCommand { get; }

        // Execute the update parameters tool command
        private void ExecuteUpdateParametersToolCommand()
        {
            // The result starts as Cancel, so parameters are updated only on another answer.
            var result = MessageBoxResult.Cancel;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                result = WindowService.ShowMessageBox(Resources.ToolCommands_UpdateConfirm, Resources.ToolCommands_UpdateParameters, MessageBoxButton.OKCancel,
                    MessageBoxImage.Question);
            });
            if (result == MessageBoxResult.Cancel)
                return;
            Tool.Parameters.Update();
        }

        // Check if the update parameters tool command can execute
        private bool CanExecuteUpdateParametersToolCommand()
        {
            // Enabled only for a non-null, idle tool whose parameters report an update.
            return Tool is not null && !Tool.Status.IsBusy && Tool.Parameters.UpdateAvailable;
        }

        #endregion

        #region Edit color models tool command members

        // Get the edit color models tool command
        public IRelayCommand EditModelsToolCommand { get; }

        // Execute the edit color models tool command
        private void ExecuteEditModelsToolCommand()
        {
            // Can-execute allows this only for an IBlueTool, which matches the cast.
            ServiceLocator.Instance.GetExistingInstance<IModelEditorService>().Show((Training.IBlueTool) Tool);
        }

        // Check if the edit color models tool command can execute
        private bool CanExecuteEditModelsToolCommand()
        {
            // True for an IBlueTool only.
            return Tool is Training.IBlueTool;
        }

        #endregion

        #region Reset tool command members

        // Get the reset tool command
        public IRelayCommand ResetToolCommand { get; }

        // Execute the reset tool command
        private void ExecuteResetToolCommand()
        {
            Tool.Reset();
        }

        // Check if the reset tool command can execute
        protected virtual bool CanExecuteResetToolCommand()
        {
            // With no AllowEdits delegate edits are allowed; otherwise its current answer decides,
            // and a busy tool blocks reset either way.
            return (AllowEdits?.Invoke() ?? true) && !Tool.Status.IsBusy;
        }

        #endregion

        #region Import tool command members

        // Get the import tool command
        public IRelayCommand ImportToolCommand { get; }

        // Execute the import tool command
        private void ExecuteImportToolCommand()
        {
            var openFileDialog = ServiceLocator.Instance.GetNewInstance<IOpenFileDialog>();
            // The archive filter follows the tool kind: Blue, then Red, otherwise the Green
            // archive.
            openFileDialog.Filter = Tool is Training.IBlueTool
                ? Resources.Generic_RalteFenBlueToolArchive + "|*.vbta"
                : Tool is Training.IRedTool
                    ? Resources.Generic_RalteFenRedToolArchive + "|*.vrta"
                    : Resources.Generic_RalteFenGreenToolArchive + "|*.vgta";
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            using (var fileStream = ServiceLocator.Instance.GetNewInstance<IStreamFactory>().OpenFileForReading(openFileDialog.FileName))
            {
                // The busy service is asked to prepare only when the locator is initialized and
                // has it registered.
                if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
                    ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation();
                // The current tool is exported before the import, so it can be imported back if
                // the user rejects an incompatible result.
                var oldStream = Tool.Export();
                Tool.Import(fileStream);

                // display warning in case of incompatible import
                if (!Tool.TargetCompatibility[Tool.Stream.Workspace.Parameters.DeploymentTarget].Compatible)
                {
                    // Compatibility is judged against the workspace's deployment target; agreeing
                    // makes the tool compatible for that target.
                    var messageBoxResult =
                        ServiceLocator.Instance.GetNewInstance<IQuestionMessageBoxService>().Show(
                            $"{Resources.ToolPillViewModel_ThisToolIsNotCompatible}\n\n{Resources.ToolPillViewModel_DoYouWantToMakeTheToolCompatible}",
                            string.Format(Resources.ToolPillViewModel_ImportingTool0, System.IO.Path.GetFileName(openFileDialog.FileName)));

                    if (messageBoxResult)
                        Tool.MakeTargetCompatible(Tool.Stream.Workspace.Parameters.DeploymentTarget);
                    else
                    {
                        Tool.Import(oldStream); // try to restore old tool
                    }
                }
            }
        }

        // Check if the import tool command can execute
        protected virtual bool CanExecuteImportToolCommand()
        {
            // Same rule as reset: AllowEdits decides when present, and a busy tool blocks import.
            return (AllowEdits?.Invoke() ?? true) && !Tool.Status.IsBusy;
        }

        #endregion

        #region Export tool command members

        // Get the export tool command
        public IRelayCommand ExportToolCommand { get; }

        // Execute the export tool command
        private void ExecuteExportToolCommand()
        {
            // The default file name joins workspace display name, stream name and tool name with
            // hyphens; for W, S and T it is W-S-T.
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = Tool is Training.IBlueTool
                    ? Resources.Generic_RalteFenBlueToolArchive + "|*.vbta"
                    : Tool is Training.IRedTool
                        ? Resources.Generic_RalteFenRedToolArchive + "|*.vrta"
                        : Resources.Generic_RalteFenGreenToolArchive + "|*.vgta",
                FileName = Tool.Stream.Workspace.DisplayName + "-" + Tool.Stream.Name + "-" + Tool.Name
            };
            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                // FileMode.Create replaces an existing file at that path.
                using (var fileStream = new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
                        ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation();
                    Tool.Export().CopyTo(fileStream);
                }
            }
        }

        // Check if the export tool command can execute
        protected virtual bool CanExecuteExportToolCommand()
        {
            // Export is always enabled.
            return true;
        }

        #endregion

        #region Cleanup

        // Cleanup the view model
        public override void Cleanup()
        {
            // Unregister removes every messenger registration of this instance, including the
            // busy-status handler.
            Messenger.Default.Unregister(this);
            AllowEdits = null;
            // Tool and the delegate are dropped after unregistering, so no busy-status refresh
            // runs against a null tool.
            Tool = null;
            base.Cleanup();
        }

        #endregion
    }
}
