/*
 * Runs recorded GUI test scenarios against the application by turning each scenario step into a
 * call on the automation helpers of the partial CodedUITest class. RunSingle runs one reserved
 * task chosen by ID and RunAsync runs every reserved task in list order. For each scenario a
 * runner sends a start message to the dashboard, dispatches the step through CaseRun, waits
 * SleepTime, then sends a completion message. It then blocks on the shared ManualResetEvent until
 * GoOn releases it. Small helpers at the end switch the database explorer's view-train flags on or
 * off through the WPF dispatcher.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.Training.GUI.Tests.Scenario;
using BeldeVia.Training.GUI.Tests.Interface;
using BeldeVia.Training.GUI.Tests.ViewModel;

namespace BeldeVia.Training.GUI.Tests
{
    public partial class CodedUITest : Interface.ICodedUITest
    {
        /// <summary>
        /// Maps one scenario step to the helper that performs it and completes when that helper has
        /// finished. Steps whose helpers are sent through Task.Run execute on a thread-pool thread
        /// and are awaited. Every other step runs synchronously on the caller's thread before the
        /// returned task completes. Several step values share one helper; for example, most
        /// ShowToolParameter variants call ShowToolParameter(null) and the CheckTrainDialog
        /// variants all call the same check. A step value with no matching case falls through the
        /// switch without doing anything, and the step still counts as completed by the runner.
        /// </summary>
        private async Task CaseRun(Scenario.Scenario scenario)
        {
            // The Parameter of a scenario is passed on unchanged to most helpers. The import and
            // export cases rewrite its path fields in place first, so the helper and any later
            // reader of the same object see the combined path.
            switch (scenario.Step)
            {
                case Interface.Step.ExpertMode:
                    ExpertMode(scenario.Parameter);
                    break;
                case Interface.Step.NewWorkspace:
                    NewWorkspace();
                    break;
                case Interface.Step.NewWorkspaceSetName:
                    NewWorkspaceSetName(scenario.Parameter);
                    break;
                case Interface.Step.NewWorkspaceApply:
                    NewWorkspaceApply();
                    break;
                case Interface.Step.SaveWorkspace:
                    SaveWorkspace();
                    break;
                case Interface.Step.WaitSaveing:
                    // Waiting for the save runs on the thread pool so the caller's thread is not
                    // held while WaitSaving polls. The awaited task still keeps the runner from
                    // moving to the next step until the save has finished.
                    await Task.Run((() => this.WaitSaving()));
                    break;
                case Interface.Step.EditROI:
                    EditROI();
                    break;
                case Interface.Step.SetROI:
                    SetROI(scenario.Parameter);
                    break;
                case Interface.Step.ApplyROI:
                    await Task.Run((() => this.ApplyROI()));
                    break;
                case Interface.Step.CheckROI:
                    CheckROIForMsgBox();
                    break;
                case Interface.Step.OpenWorkspace:
                    OpenWorkspace(scenario.Parameter);
                    break;
                case Interface.Step.ImportWorkspace:
                    // The path check reads WorkspaceTest.ImportPath directly, so this step needs a
                    // parameter with WorkspaceTest and ImportPath set.
                    IParameter param0 = scenario.Parameter;
                    // A path without a colon has no drive letter and is treated as relative to the
                    // scene folder. For example, ImportPath "ws\a" with _scenePath "D:\scenes"
                    // becomes "D:\scenes\ws\a". A path that already contains a colon is left as it
                    // is.
                    if (!param0.WorkspaceTest.ImportPath.Contains(":"))
                    {
                        param0.WorkspaceTest.ImportPath = _scenePath + "\\" + param0.WorkspaceTest.ImportPath;
                    }

                    // Unlike the export cases, the import cases create no directory, so the
                    // combined import path must already exist.
                    ImportWorkspace(scenario.Parameter);
                    break;
                case Interface.Step.WaitImporting:
                    await Task.Run((() => this.WaitImporting()));
                    break;
                case Interface.Step.ExportWorkspace:
                    // Export paths are resolved the same way as import paths, but the target
                    // folder is also created when it is missing.
                    IParameter param1 = scenario.Parameter;
                    if (!param1.WorkspaceTest.ExportPath.Contains(":"))
                    {
                        param1.WorkspaceTest.ExportPath = _scenePath + "\\" + param1.WorkspaceTest.ExportPath;
                        // The folder is created only in the relative-path branch. An export path
                        // that already contains a colon is used as it is, and no folder is created
                        // for it.
                        var di = new System.IO.DirectoryInfo(param1.WorkspaceTest.ExportPath);
                        if (!di.Exists)
                        {
                            di.Create();
                        }
                    }

                    // ExportWorkspace receives the same parameter object whose ExportPath was
                    // rewritten above.
                    ExportWorkspace(scenario.Parameter);
                    break;
                case Interface.Step.WaitExporting:
                    await Task.Run((() => this.WaitExporting()));
                    break;
                case Interface.Step.DeleteWorkspace:
                    DeleteWorkspace();
                    break;
                case Interface.Step.CheckMsgBoxForDelete:
                    CheckMsgBoxForDelete();
                    break;
                case Interface.Step.WaitDeleting:
                    await Task.Run((() => this.WaitDeleting()));
                    break;
                case Interface.Step.AddImages:
                    await Task.Run((() => this.AddImages(scenario.Parameter)));
                    break;
                case Interface.Step.SelectAddTool:
                    SelectAddTool(scenario.Parameter);
                    break;
                case Interface.Step.SetInfoTool:
                    SetInfoTool(scenario.Parameter);
                    break;
                case Interface.Step.CreateTool:
                    CreateTool(scenario.Parameter);
                    break;
                case Interface.Step.SelectToolForRemove:
                    SelectToolForRemove(scenario.Parameter);
                    break;
                case Interface.Step.RemoveTool:
                    RemoveTool(scenario.Parameter);
                    break;
                case Interface.Step.RemoveOK:
                    CheckMsgBoxForRemoveTool();
                    break;
                case Interface.Step.ShowToolParamAfterCreate:
                    // The three ShowToolParameter steps that follow tool creation and tool-chain
                    // setup pass null instead of the scenario parameter. Only the plain
                    // ShowToolParameter step passes the parameter on.
                    ShowToolParameter(null);
                    break;
                case Interface.Step.ChangeToolType:
                    await Task.Run((() => this.ChangeToolType(scenario.Parameter)));
                    break;
                case Interface.Step.SelectTool:
                    SelectTool(scenario.Parameter);
                    break;
                case Interface.Step.SelectToolForToolChain:
                    SelectToolForToolChain(scenario.Parameter);
                    break;
                case Interface.Step.SelectImage:
                    SelectImageUnit(scenario.Parameter);
                    break;
                case Interface.Step.SelectImageFromDatabaseExplorer:
                    SelectImageFromDatabaseExplorer();
                    break;
                case Interface.Step.SelectImagesFromDatabaseExplorerWithLeftShift:
                    SelectImagesFromDatabaseExplorerWithLeftShift();
                    break;
                case Interface.Step.SelectImagesFromDatabaseExplorerWithLeftCtrl:
                    SelectImagesFromDatabaseExplorerWithLeftCtrl();
                    break;
                case Interface.Step.VerticalScrollFromDatabaseExplorer:
                    VerticalScrollFromDatabaseExplorer();
                    break;
                case Interface.Step.ShowLabelViews:
                    ShowLabelViews(scenario.Parameter);
                    break;
                case Interface.Step.SetLabelViews:
                    SetLabel(scenario.Parameter);
                    break;
                case Interface.Step.ApplyLabelViews:
                    ApplyLabel(scenario.Parameter);
                    break;
                case Interface.Step.AcceptViews:
                    AcceptViews();
                    break;
                case Interface.Step.EnterFilter:
                    FilterCommand(scenario.Parameter);
                    break;
                case Interface.Step.CheckUpdateFilter:
                    CheckUpdateFilter();
                    break;
                case Interface.Step.ShowTrainingViews:
                    ShowSelectTrainingSet();
                    break;
                case Interface.Step.SetTrainingViews:
                    SetSelectTrainingSet(scenario.Parameter);
                    break;
                case Interface.Step.ApplyTrainingViews:
                    ApplySelectTrainingSet();
                    break;
                case Interface.Step.CheckTrainingViews:
                    CheckSelectTrainingSet();
                    break;
                case Interface.Step.Train:
                    await Task.Run((() => this.Train(scenario.Parameter)));
                    break;
                case Interface.Step.CheckTrain:
                    CheckTrain();
                    break;
                case Interface.Step.Process:
                    await Task.Run((() => this.Process(scenario.Parameter)));
                    break;
                case Interface.Step.ShowToolParameterForGreenHDM:
                    ShowToolParameter(null);
                    break;
                case Interface.Step.ShowDataOverview:
                    ShowDataOverviewExplorer(scenario.Parameter);
                    break;
                case Interface.Step.SetToolParameterForGreenHDM:
                    await Task.Run((() => this.SetToolParameterForGreenHDM(scenario.Parameter)));
                    break;
                case Interface.Step.ShowToolParameterForRedFocus:
                    ShowToolParameter(null);
                    break;
                case Interface.Step.SetToolParameterForRedFocus:
                    await Task.Run((() => this.SetToolParameterForRedFocus(scenario.Parameter)));
                    break;
                case Interface.Step.ShowToolParameterForRedHDM:
                    ShowToolParameter(null);
                    break;
                case Interface.Step.SetToolParameterForRedHDM:
                    await Task.Run((() => this.SetToolParameterForRedHDM(scenario.Parameter)));
                    break;
                case Interface.Step.SetToolNewParameterForRedHDM:
                    await Task.Run((() => this.SetToolNewParameterForRedHDM(scenario.Parameter)));
                    break;
                case Interface.Step.ShowEditModels:
                    OpenModelEditorView();
                    break;
                case Interface.Step.ShowEditModelsForRead:
                    OpenModelEditorView();
                    break;
                case Interface.Step.CreateNodeModel:
                    CreateNodeModel();
                    break;
                case Interface.Step.CreateNodeModelForRead:
                    CreateNodeModel();
                    break;
                case Interface.Step.CreateNodesForRead:
                    CreateNodes(scenario.Parameter);
                    break;
                case Interface.Step.SelectNodeForRead:
                    SelectNode(scenario.Parameter);
                    break;
                case Interface.Step.MoveNodeForRead:
                    MoveNode(scenario.Parameter);
                    break;
                case Interface.Step.CreateRegexModel:
                    CreateRegexModel();
                    break;
                case Interface.Step.SetRegexForRead:
                    SetRegexForRead(scenario.Parameter);
                    break;
                case Interface.Step.SetStringForRead:
                    SetStringForRead(scenario.Parameter);
                    break;
                case Interface.Step.CreateStringModel:
                    CreateStringModel();
                    break;
                case Interface.Step.CreateLayoutModel:
                    CreateLayoutModel();
                    break;
                case Interface.Step.CreateNodes:
                    CreateNodes(scenario.Parameter);
                    break;
                case Interface.Step.CreateLayouts:
                    CreateLayouts(scenario.Parameter);
                    break;
                case Interface.Step.SelectNode:
                    SelectNode(scenario.Parameter);
                    break;
                case Interface.Step.SelectLayout:
                    SelectLayout(scenario.Parameter);
                    break;
                case Interface.Step.MoveNode:
                    MoveNode(scenario.Parameter);
                    break;
                case Interface.Step.MoveLayout:
                    MoveLayout(scenario.Parameter);
                    break;
                case Interface.Step.CloseEditModels:
                    CloseEditModels();
                    break;
                case Interface.Step.CloseEditModelsForRead:
                    CloseEditModels();
                    break;
                case Interface.Step.ShowAddSamplesToSet:
                    ShowAddSamplesToSet(scenario.Parameter);
                    break;
                case Interface.Step.SetAddSamplesToSet:
                    SetAddSamplesToSet(scenario.Parameter);
                    break;
                case Interface.Step.ApplyAddSamplesToSet:
                    ApplyAddSamplesToSet(scenario.Parameter);
                    break;
                case Interface.Step.EditRegions:
                    EditRegion();
                    break;
                case Interface.Step.DrawRegions:
                    await Task.Run((() => this.DrawRegion(scenario.Parameter)));
                    break;
                case Interface.Step.ApplyRegions:
                    ApplyRegion();
                    break;
                case Interface.Step.CloseEditRegions:
                    CloseEditRegions();
                    break;
                case Interface.Step.SelectForExport:
                    SelectForExport(scenario.Parameter);
                    break;
                case Interface.Step.ExportTool:
                    // Tool export resolves ToolTest.ExportPath rather than
                    // WorkspaceTest.ExportPath. Apart from that it follows the same relative-path
                    // and folder-creation rules as the workspace export.
                    IParameter exportToolParam = scenario.Parameter;
                    if (!exportToolParam.ToolTest.ExportPath.Contains(":"))
                    {
                        exportToolParam.ToolTest.ExportPath = _scenePath + "\\" + exportToolParam.ToolTest.ExportPath;
                        var di = new System.IO.DirectoryInfo(exportToolParam.ToolTest.ExportPath);
                        if (!di.Exists)
                        {
                            di.Create();
                        }
                    }

                    // The captured local refers to the same object as scenario.Parameter, so
                    // ExportTool sees the rewritten path.
                    await Task.Run((() => this.ExportTool(exportToolParam)));
                    break;
                case Interface.Step.CheckExportedTool:
                    CheckExportedTool(scenario.Parameter);
                    break;
                case Interface.Step.SelectForImport:
                    SelectForImport(scenario.Parameter);
                    break;
                case Interface.Step.ImportTool:
                    // Tool import prefixes a relative ToolTest.ImportPath with the scene folder
                    // and creates no directory.
                    IParameter importToolParam = scenario.Parameter;
                    if (!importToolParam.ToolTest.ImportPath.Contains(":"))
                    {
                        importToolParam.ToolTest.ImportPath = _scenePath + "\\" + importToolParam.ToolTest.ImportPath;
                    }

                    await Task.Run((() => this.ImportTool(importToolParam)));
                    break;
                case Interface.Step.SelectForClone:
                    SelectForClone(scenario.Parameter);
                    break;
                case Interface.Step.CloneTool:
                    await Task.Run((() => this.CloneTool(scenario.Parameter)));
                    break;
                case Interface.Step.GoToGreenFocus:
                    GoToGreenFocus();
                    break;
                case Interface.Step.GoToGreenHDM:
                    GoToGreenHDM();
                    break;
                case Interface.Step.GoToRedFocusForUnsupervised:
                    GoToRedFocus();
                    break;
                case Interface.Step.GoToRedFocusForSupervised:
                    GoToRedFocus();
                    break;
                case Interface.Step.CheckTrainDialogForRedFocusSuper:
                    // The training-dialog check steps for the various red, green, focus and HDM
                    // variants all end in the same CheckTrainDialog call.
                    CheckTrainDialog();
                    break;
                case Interface.Step.CheckTrainDialogForRedFocusUnsuper:
                    CheckTrainDialog();
                    break;
                case Interface.Step.GoToRedHighDetail:
                    GoToRedHDM();
                    break;
                case Interface.Step.CheckTrainDialogForRedHDM:
                    CheckTrainDialog();
                    break;
                case Interface.Step.GoToRedSupervised:
                    GoToRedSupervised();
                    break;
                case Interface.Step.GoToRedUnsupervised:
                    GoToRedUnsupervised();
                    break;
                case Interface.Step.CheckTrainDialogForFocus:
                    CheckTrainDialog();
                    break;
                case Interface.Step.CheckTrainDialogForHDM:
                    CheckTrainDialog();
                    break;
                case Interface.Step.CheckTrainDialogForRedSupervised:
                    CheckTrainDialog();
                    break;
                case Interface.Step.CheckTrainDialogForRedUnsupervised:
                    CheckTrainDialog();
                    break;
                case Interface.Step.ShowToolParameterForGreenFocus:
                    ShowToolParameter(null);
                    break;
                case Interface.Step.SetToolParameterForGreenFocus:
                    await Task.Run((() => this.SetToolParameterForGreenFocus(scenario.Parameter)));
                    break;
                case Interface.Step.SelectUpperTool:
                    SelectUpperTool(scenario.Parameter);
                    break;
                case Interface.Step.SelectAddToolForToolChain:
                    SelectAddToolForToolChain(scenario.Parameter);
                    break;
                case Interface.Step.SetInfoToolForToolChain:
                    SetInfoToolForToolChain(scenario.Parameter);
                    break;
                case Interface.Step.CreateToolForToolChain:
                    CreateToolForToolChain(scenario.Parameter);
                    break;
                case Interface.Step.ShowToolParamAfterCreateForToolChain:
                    ShowToolParameter(null);
                    break;
                case Interface.Step.ChangeToolTypeForToolChain:
                    await Task.Run((() => this.ChangeToolTypeForToolChain(scenario.Parameter)));
                    break;
                case Interface.Step.ApplyROIForToolChain:
                    await Task.Run((() => this.ApplyROIForToolChain()));
                    break;
                case Interface.Step.CheckROIForToolChain:
                    CheckROIForMsgBox();
                    break;
                case Interface.Step.ClickOnceForBlue:
                    ClickOnceForBlue();
                    break;
                case Interface.Step.CheckFeatureMsgBox:
                    CheckFeatureMsgBox();
                    break;
                case Interface.Step.MakeFeatureForBlue:
                    MakeFeatureForBlue(scenario.Parameter);
                    break;
                case Interface.Step.SetTrainInfoForBlue:
                    SetTrainInfoForBlue(scenario.Parameter);
                    break;
                case Interface.Step.ShowToolParameterForResize:
                    ShowToolParameter(null);
                    break;
                case Interface.Step.ShowToolParameter:
                    ShowToolParameter(scenario.Parameter);
                    break;
                case Interface.Step.OnExpertModeForResize:
                    OnExpertModeForResize();
                    break;
                case Interface.Step.SetResizeInfo:
                    await Task.Run((() => this.SetResizeInfo(scenario.Parameter)));
                    break;
                case Interface.Step.ShowResizePreviewImage:
                    ShowResizePreviewImage();
                    break;
                case Interface.Step.CloseResizePreviewImage:
                    CloseResizePreviewImage();
                    break;
                case Interface.Step.SetRemoveSamplesToSet:
                    SetRemoveSamplesToSet(scenario.Parameter);
                    break;
                case Interface.Step.ApplyRemoveSamplesToSet:
                    ApplyRemoveSamplesToSet();
                    break;
                case Interface.Step.ShowDatabaseOverviewForSets:
                    ShowDataOverviewExplorer(null);
                    break;
                case Interface.Step.ShowChangedSet:
                    ShowChangedSet(scenario.Parameter);
                    break;
                case Interface.Step.ShowChangedSetColor:
                    ShowChangedSetColor(scenario.Parameter);
                    break;
                case Interface.Step.ApplyChangedSet:
                    ApplyChangedSet(scenario.Parameter);
                    break;
                case Interface.Step.AddViewsToTrainingSet:
                    AddViewsToTrainingSet();
                    break;
                case Interface.Step.CheckConfirmForAdd:
                    CheckConfirmDialog();
                    break;
                case Interface.Step.RemoveViewsToTrainingSet:
                    RemoveViewsToTrainingSet();
                    break;
                case Interface.Step.CheckConfirmForRemove:
                    CheckConfirmDialog();
                    break;
                case Interface.Step.ShowRenameImages:
                    ShowRenameImages();
                    break;
                case Interface.Step.SetRulesForRenameImages:
                    SetRulesForRenameImages(scenario.Parameter);
                    break;
                case Interface.Step.ApplyRenameImages:
                    await Task.Run((() => this.ApplyRenameImages()));
                    break;
                case Interface.Step.CloseWorkspace:
                    CloseWorkspace();
                    break;
                case Interface.Step.CheckCloseWorkspaceMsgBox:
                    CheckCloseWorkspaceMsgBox();
                    break;
                case Interface.Step.WaitSavingWhenClosing:
                    // Closing a workspace reuses WaitSaving. A CloseWorkspace step followed by
                    // WaitSavingWhenClosing therefore waits for the same save completion as
                    // WaitSaveing.
                    await Task.Run((() => this.WaitSaving()));
                    break;
            }
        }

        /// <summary>
        /// As an async void method it returns to the caller at its first await, and callers cannot
        /// await its completion. Progress is reported only through dashboard messages and the log.
        /// The scenarios of the chosen task run one by one, and each step advances only after GoOn
        /// has been called.
        /// </summary>
        public async void RunSingle(TestID id)
        {
            // A fresh event in the non-signalled state is created for each run, so a Set left over
            // from an earlier run cannot skip the first wait.
            ManualResetEvent = new ManualResetEvent(false);
            // The first reserved task with a matching ID is used. Its Name and Scenarios are read
            // without a null check, so the ID must exist in ReservedList.
            var task = ReservedList.FirstOrDefault(element => element.ID == id.ID);
            // Folder creation and scenario recording run on the thread pool and are awaited one
            // after another, so both are done before the first step starts.
            await Task.Run(() => InitCreateFolder(task.Name));
            await Task.Run(() => InitRecordScenarions(task.Scenarios));
            foreach (var scenario in task.Scenarios)
            {
                // Cancellation is checked before each scenario. Once it is requested, the loop
                // still iterates the remaining scenarios but runs none of them, sends no messages
                // and takes no screenshots.
                if (!cancel.IsCancellationRequested)
                {
                    try
                    {
                        // The index is found by IndexOf, which returns the first equal element. If
                        // the same scenario object appears twice, both runs report the first
                        // position.
                        var idx = task.Scenarios.IndexOf(scenario);
                        // The start message lets the dashboard mark this step as in progress
                        // before its helper runs.
                        Messenger.Default.Send(new DashboardMessage
                            { Step = scenario.Step, IsCompleted = false, Idx = idx });
                        WriteLog("START " + scenario.Step);
                        // The running task is kept in _runTask before it is awaited, so other
                        // members of the class can observe the step in progress.
                        _runTask = CaseRun(scenario);
                        await _runTask;
                        // The event is reset after the step and before the completion message is
                        // sent. A GoOn from any earlier point is cleared, but a GoOn sent in reply
                        // to this step's completion message is not lost. This holds even when that
                        // GoOn arrives before WaitOne is reached.
                        ManualResetEvent.Reset();
                        // SleepTime is waited out on a thread-pool thread so the pause does not
                        // block the current thread.
                        await Task.Run(() => Thread.Sleep(SleepTime));
                        // IsNextTurn is true only for the last scenario of the task. For example,
                        // with 5 scenarios the step at index 4 gives 4 + 1 == 5.
                        Messenger.Default.Send(new DashboardMessage
                        {
                            Step = scenario.Step, IsCompleted = true, Idx = idx,
                            IsNextTurn = idx + 1 == task.Scenarios.Count
                        });
                        // WaitOne blocks the current thread synchronously until GoOn signals the
                        // event. Without this wait the runner would move on to the next step
                        // straight away.
                        ManualResetEvent.WaitOne();
                        WriteLog("END " + scenario.Step);
                        // The screenshot is taken only after the wait is released, so the screen
                        // is captured after the continue signal arrives.
                        PrintScreen(scenario);
                    }
                    catch (BeldeVia.Exception e)
                    {
                        // Only BeldeVia.Exception is caught, and its message goes to the console.
                        // The loop then carries on with the next scenario, with no END log entry
                        // and no screenshot for the failed one. Exceptions of other types are not
                        // caught here and end the run.
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs every reserved task in list order, each with the same per-step protocol as
        /// RunSingle. This loop has no cancellation check, and the running task is not stored in
        /// _runTask.
        /// </summary>
        public async void RunAsync()
        {
            // One event is shared across all tasks of this run. It is reset after every step, so
            // state never carries over from one task to the next.
            ManualResetEvent = new ManualResetEvent(false);
            // The list is indexed by position and Count is re-read on every pass. If entries are
            // added to ReservedList while a run is in progress, they are reached when the loop
            // gets to them.
            for (int i = 0; i < ReservedList.Count; i++)
            {
                var task = ReservedList[i];
                await Task.Run(() => InitCreateFolder(task.Name));
                await Task.Run(() => InitRecordScenarions(task.Scenarios));
                // Each task's folder and recording are initialised before its first scenario runs.
                // Dashboard indices restart at zero for each task.
                foreach (var scenario in task.Scenarios)
                {
                    try
                    {
                        var idx = task.Scenarios.IndexOf(scenario);
                        Messenger.Default.Send(new DashboardMessage
                            { Step = scenario.Step, IsCompleted = false, Idx = idx });
                        WriteLog("START " + scenario.Step);
                        // The step task is awaited directly here rather than through _runTask.
                        await CaseRun(scenario);
                        ManualResetEvent.Reset();
                        await Task.Run(() => Thread.Sleep(SleepTime));
                        Messenger.Default.Send(new DashboardMessage
                        {
                            Step = scenario.Step, IsCompleted = true, Idx = idx,
                            IsNextTurn = idx + 1 == task.Scenarios.Count
                        });
                        // Each step of every task waits for a GoOn here, after the completion
                        // message has been sent.
                        ManualResetEvent.WaitOne();
                        WriteLog("END " + scenario.Step);
                        PrintScreen(scenario);
                    }
                    catch (BeldeVia.Exception e)
                    {
                        // A BeldeVia.Exception skips only the current scenario, and the run
                        // continues with the next scenario or task.
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Releases the runner that is waiting after a completed step.
        /// </summary>
        public void GoOn()
        {
            // Because the event is manual-reset, it stays signalled until the runner resets it
            // after its next step. Any extra GoOn calls before that have no further effect.
            ManualResetEvent.Set();
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }

        #region Event

        /// <summary>
        /// Turns on the view-train flags through the database explorer's command. It must run on
        /// the UI thread; InvokeEnableViewTrainFlags arranges that for callers on other threads.
        /// </summary>
        private void EnableViewTrainFlags()
        {
            var databaseExplorer = MainWindow.DatabaseExplorerViewModel;
            // If no database explorer view model exists yet, the call returns without doing
            // anything.
            if (databaseExplorer == null)
            {
                return;
            }

            // The flag value is passed as the command parameter, true here and false in the
            // disable variant.
            databaseExplorer.SetViewTrainFlags.Execute(true);
        }

        private void DisableViewTrainFlags()
        {
            var databaseExplorer = MainWindow.DatabaseExplorerViewModel;
            if (databaseExplorer == null)
            {
                return;
            }

            // Same null guard as the enable variant, with the command parameter set to false.
            databaseExplorer.SetViewTrainFlags.Execute(false);
        }

        /// <summary>
        /// Dispatcher.Invoke runs the handler synchronously on the WPF application's UI thread.
        /// Steps that run through Task.Run can therefore change the flags and continue only once
        /// the command has executed.
        /// </summary>
        private void InvokeEnableViewTrainFlags()
        {
            // The current application's dispatcher is used, so a WPF Application must be running
            // when this is called.
            System.Windows.Application.Current.Dispatcher.Invoke(EnableViewTrainFlags);
        }

        private void InvokeDisableViewTrainFlags()
        {
            // Blocks the calling thread until the flags have been disabled on the UI thread, as
            // the enable variant does.
            System.Windows.Application.Current.Dispatcher.Invoke(DisableViewTrainFlags);
        }

        #endregion
    }
}
