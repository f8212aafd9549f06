/*
 * Runs a test one step at a time. InitCreateFolder must come first so that WriteLog and
 * InitRecordScenarions have a run folder to write into. After that, each RunSingle call dequeues
 * one scenario from Story, dispatches its Step through the Run switch to the matching action on
 * the main window, and broadcasts how long the step took. Run starts on the UI thread, while
 * several actions move their waiting onto the thread pool and marshal back to the dispatcher for
 * UI work. An exception from a step becomes a failure log line plus a screenshot, and the run does
 * not stop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AutomaticTest.Interface;
using GalaSoft.MvvmLight.Messaging;
using ISample = AutomaticTest.Interface.ISample;
using Resources = BeldeVia.UI.Properties.Resources;

namespace AutomaticTest.Core
{
    /// <summary>
    /// Running the queued steps: the record folder of a run, its log, and the dispatch of each Step to its
    /// action on the main window.
    /// </summary>
    public partial class CodedUITest
    {
        /// <summary>Set while a settings pass edits the parameter grid (RHDMSetting).</summary>
        bool gridChange;

        /// <summary>
        /// One result line: queued for the test window (a line holding "FAIL" marks the running step as failed)
        /// and, once a run folder exists, appended to its Log.txt.
        /// </summary>
        private void WriteLog(string msg)
        {
            // The line is queued before the folder check, so lines written before InitCreateFolder
            // still reach the test window; only Log.txt misses them.
            Logs.Enqueue(msg);
            // _scenePath stays unset until InitCreateFolder runs. Until then this return keeps the
            // file append from being handed an incomplete path.
            if (string.IsNullOrEmpty(_scenePath))
                return;
            // Steps log from the UI thread and from pool tasks such as message-box watchers and
            // dialog waits, so locking on Logs keeps their appends to Log.txt from interleaving.
            // Each line is a year_month_day_hour:minute:second stamp, then "_[Step]_", then the
            // message.
            lock (Logs)
                File.AppendAllText(Path.Combine(_scenePath, "Log.txt"), $"{DateTime.Now:yyyy_MM_dd_HH:mm:ss}_[Step]_{msg}{Environment.NewLine}");
        }

        /// <summary>
        /// The folder of a run, &lt;record path&gt;\&lt;name&gt; with its ScreenShots folder; the record path is
        /// the one chosen by SetRecordPath, else AutomaticTest under the temporary folder.
        /// </summary>
        public Task InitCreateFolder(string name) => Task.Run(() =>
        {
            // The new value replaces any earlier run's folder, so later WriteLog and Info.txt
            // output goes to this run. For example, with no record path chosen and the name
            // "Smoke", the run folder is <temp>\AutomaticTest\Smoke.
            _scenePath = Path.Combine(_recordPath ?? Path.Combine(Path.GetTempPath(), "AutomaticTest"), name);
            // Only the path is stored here; the folder itself is created on the next line.
            _screenShotPath = Path.Combine(_scenePath, "ScreenShots");
            // CreateDirectory creates every missing parent, so this one call makes both the run
            // folder and its ScreenShots folder. Folders that already exist are accepted without
            // error.
            Directory.CreateDirectory(_screenShotPath);
        });

        /// <summary>Info.txt of the run folder: the steps of the run, one per line.</summary>
        public Task InitRecordScenarions(IEnumerable<ISample> scenes) => Task.Run(() =>
            File.WriteAllLines(Path.Combine(_scenePath, "Info.txt"), scenes.Select(s => s.Content)));

        /// <summary>
        /// Runs the next queued step (see Add) and reports its duration in milliseconds as a TimeMessage.
        /// </summary>
        public async Task RunSingle()
        {
            // Returns when no story is loaded or its queue is drained. No TimeMessage is sent in
            // that case, so listeners only hear about steps that actually ran.
            if (Story == null || Story.Scenarios.Count == 0)
                return;
            // The scenario leaves the queue before it runs, so a failing step is not retried; the
            // next call moves on to the following step.
            var scenario = Story.Scenarios.Dequeue();
            // The measured time covers the step with all of its awaited waits and, on failure, the
            // log line and the screenshot as well.
            var watch = Stopwatch.StartNew();
            // Dispatcher.Invoke with a Task-returning lambda runs Run synchronously on the UI
            // thread up to its first incomplete await and returns that Task. Awaiting the Task
            // here means exceptions thrown before or after that point both land in the catch
            // below.
            try
            {
                // Steps start on the UI thread (they read windows and view models); their waits go to the pool.
                await Application.Current.Dispatcher.Invoke(() => Run(scenario.Step, scenario.Parameter));
            }
            catch (Exception e)
            {
                // The line carries the INFO_RUN_FAIL_EXCEPTION tag, the step name and the
                // exception message, so the result queue records which step broke and why.
                WriteLog($"[{INFO_RUN_FAIL_EXCEPTION}]_{scenario.Step}_{e.Message}");
                // The screenshot is taken right after the log line, while the screen still shows
                // the state in which the step failed.
                PrintScreen(scenario);
            }
            // This sits after the try/catch, so failed steps report their duration too; the value
            // is in milliseconds, including fractions.
            Messenger.Default.Send(new TimeMessage { Time = watch.Elapsed.TotalMilliseconds });
        }

        /// <summary>
        /// Maps each Step to exactly one action and passes the parameter through unchanged; many
        /// steps share an action. Steps that only start a command finish at once, while awaited
        /// ones finish when their wait ends, and that is also when RunSingle stops its timer.
        /// </summary>
        private async Task Run(Step step, IParameter p)
        {
            // The resource string is read once per step and handed as an argument to the two
            // ChanageToolParameters actions, which take it as their second parameter.
            string settings = Resources.Generic_TrainingSettings;
            switch (step)
            {
                case Step.NewWorkspace: NewWorkspace(); break;
                case Step.NewWorkspaceSetName: NewWorkspaceSetName(p); break;
                case Step.NewWorkspaceApply: NewWorkspaceApply(); break;
                case Step.OpenWorkspace: OpenWorkspace(p); break;
                case Step.SaveWorkspace: SaveWorkspace(); break;
                // Both saving waits, the one after an explicit save and the one during closing,
                // end in the same WaitSaving poll.
                case Step.WaitSaveing:
                case Step.WaitSavingWhenClosing: await WaitSaving(); break;
                case Step.CloseWorkspace: CloseWorkspace(); break;
                case Step.CheckCloseWorkspaceMsgBox: CheckCloseWorkspaceMsgBox(); break;
                case Step.ImportWorkspace: ImportWorkspace(p); break;
                case Step.WaitImporting: await WaitImporting(); break;
                case Step.SelectWorkspace: SelectWorkspace(p); break;
                case Step.ExportWorkspace: ExportWorkspace(p); break;
                case Step.WaitExporting: await WaitExporting(); break;
                case Step.DeleteWorkspace: DeleteWorkspace(); break;
                case Step.CheckMsgBoxForDelete: CheckMsgBoxForDelete(); break;
                case Step.WaitDeleting: await WaitDeleting(); break;
                case Step.CheckWorkspaceStatus: CheckWorkspaceStatus(p); break;
                // The message-box check runs only when the parameter says a runtime workspace
                // cannot be created. Otherwise the step does nothing and writes no log line.
                case Step.CheckCreateRuntimeWorkspaceMessageBox: if (!p.WorkspaceTest.CanCreateRuntimeWorkspace) await CheckCreateRuntimeWorkspaceMessageBox(); break;
                case Step.CreateRuntimeWorkspace: CreateRuntimeWorkspace(p); break;
                case Step.WaitCreateRuntimeWorkspace: await WaitCreateRuntime(); break;
                case Step.RevertWorkspace: RevertWorkspace(); break;
                case Step.CheckOKCancelForRevert: await CheckOkCancelForRevert(); break;
                case Step.WaitReverting: await WaitReverting(); break;
                case Step.CloneWorkspace: CloneWorkspace(p); break;
                // Six confirmation steps from different flows (clone, accepting views, adding to
                // and removing from sets) all answer the same confirm dialog through
                // CheckConfirmDialog.
                case Step.CheckConfirmDialogForClone:
                case Step.CheckConfirmDialog2ForClone:
                case Step.CheckConfirmDialog3ForClone:
                case Step.AcceptViewsDialogOk:
                case Step.CheckConfirmForAdd:
                case Step.CheckConfirmForRemove: CheckConfirmDialog(); break;
                case Step.SetClonedWorkspaceName: CloneWorkspaceSetName(p); break;
                case Step.ApplyClonedWorkspaceName: ApplyClonedWorkspaceName(); break;
                case Step.WaitCloneWorkspace: await WaitCloning(); break;
                case Step.AddImages: await AddImages(p); break;
                case Step.ShowRenameImages: ShowRenameImages(); break;
                case Step.SetRulesForRenameImages: SetRulesForRenameImages(p); break;
                case Step.ApplyRenameImages: await ApplyRenameImages(); break;
                case Step.SelectAddTool: SelectAddTool(p); break;
                case Step.SetInfoTool: SetInfoTool(p); break;
                case Step.CreateTool: CreateTool(p); break;
                // Ten step names share ShowToolParameter. The names differ only so that scenarios
                // can state which tool's parameters they expect.
                case Step.ShowToolParamAfterCreate:
                case Step.ShowToolParamAfterCreateForToolChain:
                case Step.ShowToolParameter:
                case Step.ShowToolParameterForGreenHDM:
                case Step.ShowToolParameterForGreenFocus:
                case Step.ShowToolParameterForRedFocus:
                case Step.ShowToolParameterForRedHDM:
                case Step.ShowToolParameterForBlueLocate:
                case Step.ShowToolParameterForBlueRead:
                case Step.ShowToolParameterForResize: ShowToolParameter(p); break;
                case Step.ChangeToolType: await ChangeToolType(p); break;
                case Step.SelectTool: SelectTool(p); break;
                case Step.SelectToolForToolChain: SelectToolForToolChain(p); break;
                case Step.SelectToolForRemove: SelectToolForRemove(p); break;
                case Step.RemoveTool: RemoveTool(p); break;
                case Step.RemoveOK: CheckMsgBoxForRemoveTool(); break;
                case Step.SelectForExport: SelectForExport(p); break;
                case Step.ExportTool: await ExportTool(p); break;
                case Step.CheckExportedTool: CheckExportedTool(p); break;
                case Step.SelectForImport: SelectForImport(p); break;
                case Step.ImportTool: await ImportTool(p); break;
                case Step.SelectForClone: SelectForClone(p); break;
                case Step.CloneTool: await CloneTool(p); break;
                case Step.SelectImageFromDatabaseExplorer: SelectImageFromDatabaseExplorer(); break;
                case Step.SelectImagesFromDatabaseExplorerWithLeftShift: SelectImagesFromDatabaseExplorerWithLeftShift(); break;
                case Step.SelectImagesFromDatabaseExplorerWithLeftCtrl: SelectImagesFromDatabaseExplorerWithLeftCtrl(); break;
                case Step.VerticalScrollFromDatabaseExplorer:
                case Step.MoveScrollofExplorer: VerticalScrollFromDatabaseExplorer(); break;
                case Step.SelectImage: SelectImageUnit(p); break;
                case Step.ShowLabelViews: ShowLabelViews(p); break;
                case Step.SetLabelViews: SetLabel(p); break;
                case Step.ApplyLabelViews: ApplyLabel(p); break;
                case Step.AcceptViews: AcceptViews(); break;
                case Step.CheckTrain:
                case Step.CheckTrainDialogForFocus:
                case Step.CheckTrainDialogForHDM:
                case Step.CheckTrainDialogForRedFocusUnsuper:
                case Step.CheckTrainDialogForRedUnsupervised:
                case Step.CheckTrainDialogForRedFocusSuper:
                case Step.CheckTrainDialogForRedSupervised:
                case Step.CheckTrainDialogForRedHDM: CheckTrainDialog(); break;
                case Step.EnterFilter: FilterCommand(p); break;
                case Step.CheckUpdateFilter: CheckUpdateFilter(); break;
                case Step.EditROI: EditROI(); break;
                case Step.SetROI: SetROI(p); break;
                case Step.ApplyROI:
                case Step.ApplyROIForToolChain: await ApplyROI(); break;
                case Step.ShowTrainingViews: ShowSelectTrainingSet(); break;
                case Step.SetTrainingViews: SetSelectTrainingSet(p); break;
                case Step.ApplyTrainingViews: ApplySelectTrainingSet(); break;
                case Step.CheckTrainingViews: CheckSelectTrainingSet(); break;
                case Step.ShowDataOverview: ShowDataOverviewExplorer(p); break;
                case Step.ShowDatabaseOverviewForSets: ShowDataOverviewExplorer(); break;
                case Step.ShowChangedSetColor: ShowChangedSetColor(p); break;
                case Step.ApplyChangedSet: ApplyChangedSet(p); break;
                case Step.AddViewsToTrainingSet: AddViewsToTrainingSet(); break;
                case Step.RemoveViewsToTrainingSet: RemoveViewsToTrainingSet(); break;
                case Step.ExpertMode: ExpertMode(p); break;
                case Step.SetToolParameterForGreenHDM: await ChanageToolParametersGreenHDM(p, settings); break;
                case Step.SetToolParameterForGreenFocus: await GSetting(p); break;
                case Step.GoToGreenFocus: GoToGreenFocus(); break;
                case Step.GoToGreenHDM: GoToGreenHDM(); break;
                case Step.SetToolParameterForRedFocus: await SetToolParameterForRedFocus(p); break;
                case Step.SetToolParameterForRedHDM: await RHDMSetting(p); break;
                case Step.SetToolNewParameterForRedHDM: await ChanageToolParametersRedHDM(p, settings); break;
                case Step.SetToolParameterForBlueLocate: await StartCheckBlueLocateCheck(p); break;
                case Step.ShowEditModels:
                case Step.ShowEditModelsForRead: OpenModelEditorView(); break;
                case Step.SelectUpperTool: SelectUpperTool(p); break;
                case Step.SelectAddToolForToolChain: SelectAddToolForToolChain(p); break;
                case Step.SetInfoToolForToolChain: SetInfoToolForToolChain(p); break;
                case Step.CreateToolForToolChain: CreateToolForToolChain(p); break;
                case Step.ChangeToolTypeForToolChain: await ChangeToolTypeForToolChain(p); break;
                // Train and Process run through Task.Run, off the UI thread, so their long waits
                // do not hold the dispatcher that the application itself needs. Helpers such as
                // the TrainClassifier clicks below marshal back with Dispatcher.Invoke, so they
                // work from there.
                case Step.Train: await Task.Run(() => Train(p)); break;
                case Step.Process: await Task.Run(() => Process(p)); break;
                case Step.CheckROI:
                case Step.CheckROIForToolChain: CheckROIForMsgBox(); break;
                case Step.ShowAddSamplesToSet: ShowAddSamplesToSet(p); break;
                case Step.SetAddSamplesToSet: SetAddSamplesToSet(p); break;
                case Step.ApplyAddSamplesToSet: ApplyAddSamplesToSet(p); break;
                case Step.SetRemoveSamplesToSet: SetRemoveSamplesToSet(p); break;
                case Step.ApplyRemoveSamplesToSet: ApplyRemoveSamplesToSet(); break;
                case Step.ShowChangedSet: ShowChangedSet(p); break;
                case Step.CreateNodeModel:
                case Step.CreateNodeModelForRead: CreateNodeModel(); break;
                case Step.CreateNodes:
                case Step.CreateNodesForRead: CreateNodes(p); break;
                case Step.SelectNode:
                case Step.SelectNodeForRead: SelectNode(p); break;
                case Step.MoveNode:
                case Step.MoveNodeForRead: MoveNode(p); break;
                case Step.CreateLayoutModel: CreateLayoutModel(); break;
                case Step.CreateLayouts: CreateLayouts(p); break;
                case Step.SelectLayout: SelectLayout(p); break;
                case Step.MoveLayout: MoveLayout(p); break;
                case Step.CloseEditModels:
                case Step.CloseEditModelsForRead: CloseEditModels(); break;
                case Step.CreateRegexModel: CreateRegexModel(); break;
                case Step.SetRegexForRead: SetRegexForRead(p); break;
                case Step.CreateStringModel: CreateStringModel(); break;
                case Step.SetStringForRead: SetStringForRead(p); break;
                case Step.GoToRedFocusForUnsupervised:
                case Step.GoToRedFocusForSupervised: GoToRedFocus(); break;
                case Step.GoToRedHighDetail: GoToRedHDM(); break;
                case Step.GoToRedUnsupervised: GoToRedUnsupervised(); break;
                case Step.GoToRedSupervised: GoToRedSupervised(); break;
                case Step.EditRegions: EditRegion(); break;
                // Region drawing and resize settings also run on a pool thread, for the same
                // reason as training: the UI stays responsive while the action drives it.
                case Step.DrawRegions: await Task.Run(() => DrawRegion(p)); break;
                case Step.ApplyRegions: ApplyRegion(); break;
                case Step.CloseEditRegions: CloseEditRegions(); break;
                case Step.ClickOnceForBlue: ClickOnceForBlue(); break;
                case Step.CheckFeatureMsgBox: CheckFeatureMsgBox(); break;
                case Step.MakeFeatureForBlue: MakeFeatureForBlue(p); break;
                case Step.SetTrainInfoForBlue: SetTrainInfoForBlue(p); break;
                case Step.OnExpertModeForResize: OnExpertModeForResize(); break;
                case Step.SetResizeInfo: await Task.Run(() => SetResizeInfo(p)); break;
                case Step.ShowResizePreviewImage: ShowResizePreviewImage(); break;
                case Step.CloseResizePreviewImage: CloseResizePreviewImage(); break;
                case Step.CheckErrorDialogForClone: CheckErrorDialogForClone(); break;
                case Step.RemoveImages: await RemoveImages(p); break;
                case Step.ClearLabel: await ClearLabel(p); break;
                case Step.ClearMarking: await ClearMarking(p); break;
                case Step.ClearMarkingAndLabel: await ClearMarkingAndLabel(p); break;
                case Step.StopProcess: StopProcess(); break;
                case Step.ShowRemoveSamplesToSet: ShowRemoveSamplesToSet(); break;
                case Step.ShowResizeDocument: ShowResizeDocument(p); break;
                case Step.SetToolParameterForBlueRead: await SetToolParameterForBlueRead(p); break;
                // Opening the model editor for remove, export or import reuses
                // OpenModelEditorView, so FindModelEditor can locate the window for the step that
                // follows.
                case Step.ShowModelEditorForRemove:
                case Step.ShowModelEditorForExport:
                case Step.ShowModelEditorForImport: OpenModelEditorView(); break;
                case Step.RemoveModel: await RemoveModel(); break;
                case Step.ExportModelForBlue: ExportModelForBlue(p); break;
                case Step.ImportModelForBlue: ImportModelForBlue(p); break;
                // The matching close steps reuse CloseEditModels, which ends the editor window
                // that the remove, export or import step worked in.
                case Step.CloseModelEditorForRemove:
                case Step.CloseModelEditorForExport:
                case Step.CloseModelEditorForImport: CloseEditModels(); break;
                // An unmapped step is logged with the INFO_RUN_FAIL_NOTWORKED tag instead of
                // throwing, so the run carries on and the step still shows up in the results.
                default: WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_{step}_No action for this step"); break;
            }
        }

        /// <summary>Done of the tool parameters: commits the edited parameters.</summary>
        private void ClickButtonDone() => Application.Current.Dispatcher.Invoke(() => MainWindow.ToolParametersViewModel?.Update.Execute(null));

        /// <summary>Trains the selected tool (the pill's Train action).</summary>
        private void RedView_TrainClassifier_ActionClick() =>
            Application.Current.Dispatcher.Invoke(() => MainWindow.ToolChainViewModel.SelectedToolPillViewModel.TrainToolCommand.Execute(null));

        /// <summary>
        /// Runs the same command as RedView_TrainClassifier_ActionClick and trains whichever pill
        /// is selected, whatever the tool's colour. ToolChainViewModel and the selected pill are
        /// dereferenced with no null checks, so a tool must already be selected.
        /// </summary>
        private void GreenView_TrainClassifier_ActionClick() =>
            Application.Current.Dispatcher.Invoke(() => MainWindow.ToolChainViewModel.SelectedToolPillViewModel.TrainToolCommand.Execute(null));

        /// <summary>Sets (or clears) the training flag of the views selected in the database explorer.</summary>
        private void AddSelectionToTrainSet() =>
            Application.Current.Dispatcher.Invoke(() => MainWindow.DatabaseExplorerViewModel.SetViewTrainFlagsForMultiSelection.Execute(true));

        /// <summary>
        /// Counterpart of AddSelectionToTrainSet: passing false makes the same multi-selection
        /// command clear the training flag of the selected views instead of setting it.
        /// </summary>
        private void RemoveSelectionFromTrainSet() =>
            Application.Current.Dispatcher.Invoke(() => MainWindow.DatabaseExplorerViewModel.SetViewTrainFlagsForMultiSelection.Execute(false));
    }
}
