/*
 * Drives the training application's main window as an automated UI test. The constructor takes the
 * main window's view model, builds two named scenario lists from acceptance-test samples, and
 * subscribes to error reports so that each one is logged and screenshotted. Add expands a sample
 * into Scenario steps inside the pending temp list, and AddScenarios names that list, stores a
 * clone in ReservedList and clears temp, so a run of Add calls must end with AddScenarios. Most
 * workspace and ROI actions run view-model commands on the WPF dispatcher and report through
 * WriteLog, using INFO_RUN_SUCCESS or an "[INFO_RUN_FAIL]_" message. The Wait methods poll every
 * SleepTime milliseconds until the workspace training queue has raised QueueChanged twice, and
 * ApplyROI uses the shared isBusy flag in the same way for an ROI-changed message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.Training.GUI.Tests.Interface;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI.ViewModels;
using TreeView = System.Windows.Controls.TreeView;
using Application = System.Windows.Application;

namespace BeldeVia.Training.GUI.Tests
{
    public partial class CodedUITest : ICodedUITest
    {
        #region Variables

        /// <summary>
        /// Scenario list being built. Add creates it when it is null, and AddScenarios sets it back
        /// to null after storing a clone, so the next Add starts a fresh list.
        /// </summary>
        private ReservedScenarios temp;

        #endregion

        #region Properties

        /// <summary>
        /// Holds the DataContext of the application's main window, read in SetUp. Every action
        /// reaches the UI through this object, and GetCenterOfScreen and PrintScreen take its
        /// window handle.
        /// </summary>
        public MainWindow MainWindow { get; set; }
        /// <summary>
        /// Named scenario lists. The constructor adds two, CreateIssueFromJira appends one per
        /// call, and GetScene finds an entry by its ID.
        /// </summary>
        public List<ReservedScenarios> ReservedList { get; set; }

        #endregion

        #region Global Initialize Variables

        // test sample list
        private InitializeAcceptanceTests Tests = new InitializeAcceptanceTests();

        #endregion


        // JIRA Issue
        private BeldeVia.Training.GUI.Tests.JIRA.Interaction JIRA;

        /// <summary>
        /// Polling interval in milliseconds for every wait loop, passed straight to Task.Delay;
        /// with 0 the delay task is already complete, so the loops run without pausing.
        /// </summary>
        public int SleepTime { get; set; }

        private bool addImagesCompleted = false;

        /// <summary>
        /// Flag shared by ApplyROI's dispatcher callback, its message handler and its wait loop.
        /// Setting it to true ends the wait, and ApplyROI resets it to false afterwards.
        /// </summary>
        private bool isBusy = false;

        #region Record

        /// <summary>
        /// Set only by SetRecordPath when the user confirms the folder dialog.
        /// </summary>
        private string _recordPath;
        private string _scenePath;
        /// <summary>
        /// Folder that PrintScreen saves its JPG captures into.
        /// </summary>
        private string _screenShotPath;

        #endregion

        #region Constant Message

        /// <summary>
        /// Log keys passed to WriteLog. Detailed failures instead write a literal
        /// "[INFO_RUN_FAIL]_" prefix followed by the method name and the reason.
        /// </summary>
        private const string INFO_RUN_SUCCESS = "INFO_RUN_SUCCESS";
        private const string INFO_RUN_FAIL = "INFO_RUN_FAIL";
        private const string INFO_CHECK_SUCCESS = "INFO_CHECK_SUCCESS";
        private const string INFO_CHECK_FAIL = "INFO_CHECK_FAIL";

        #endregion

        private int _nodeIndex;
        private INode _selectedNode;
        private int _layoutIndex;
        private ILayoutModelRegion _selectedLayout;

        /// <summary>
        /// KillTask sets this event, releasing any thread waiting on it.
        /// </summary>
        private ManualResetEvent ManualResetEvent;
        private Task _runTask;
        /// <summary>
        /// KillTask cancels this source. Its token is not read by the methods here.
        /// </summary>
        private CancellationTokenSource cancel = new CancellationTokenSource();

        private string _exportedToolName = string.Empty;

        public CodedUITest()
        {
            // Must run first. It creates ReservedList, which AddScenarios writes to below, and it
            // reads Application.Current.MainWindow, so the main window has to exist before the
            // constructor runs.
            SetUp();

            JIRA = new BeldeVia.Training.GUI.Tests.JIRA.Interaction();

            var greenList = Tests.InitGreenHDM();
            var redList = Tests.InitRed();

            // Every green sample goes into the same temp list, so the first stored list holds all
            // green steps in the order the samples come.
            greenList.ForEach(element =>
            {
                Add(element);
            });

            AddScenarios("Acceptance Test - Green");

            // The red samples start a new temp list, because AddScenarios cleared the previous
            // one.
            redList.ForEach(element =>
            {
                Add(element);
            });

            AddScenarios("Acceptance Test - Red");

            // The subscription is registered for this instance. Every ErrorReportMessage logs a
            // critical line and saves a screenshot named "Error_<guid>.jpg", because no scene is
            // passed.
            Messenger.Default.Register<ErrorReportMessage>(this, m =>
            {
                // Error Report
                WriteLog("[CRITICAL]_Error");
                PrintScreen(null);
            });
        }

        #region Async Method

        /// <summary>
        /// The null-conditionals let this run before any task or event exists. _runTask is disposed
        /// only once it has completed, because Task.Dispose throws InvalidOperationException on a
        /// task that is still running.
        /// </summary>
        public void KillTask()
        {
            ManualResetEvent?.Set();
            cancel?.Cancel();
            if (_runTask?.IsCompleted == true) _runTask.Dispose();
        }

        /// <summary>
        /// Fetches a fixed issue off the UI thread, then turns each line of JIRA.Description into
        /// steps. A line equal to a Step's description adds that step, and a line containing "-"
        /// supplies a parameter for the last added step. For example, a line matching
        /// Step.OpenWorkspace followed by "-Demo" gives one OpenWorkspace step whose WorkspaceName
        /// is "Demo". The result is stored in ReservedList under the issue key.
        /// </summary>
        public async Task CreateIssueFromJira()
        {
            var tempIssue = "AIC-6876";
            await Task.Run(() => JIRA.GetIssues(tempIssue));

            var jiraIssue = new ReservedScenarios();

            // Descriptions are found by casting 0 to count-1 to Step, so only Step values numbered
            // contiguously from 0 are reachable.
            var enumCnt = Enum.GetNames(typeof(Step)).Length;

            await Task.Run(() =>
            {
                JIRA.Description.ForEach(element =>
                {
                    // A hyphen anywhere marks a parameter line, and only the first character is
                    // dropped, so "a-b" becomes "-b". If such a line comes before any step, Last()
                    // throws InvalidOperationException on the empty list.
                    if (element.Contains("-"))
                    {
                        var lastScenario = jiraIssue.Scenarios.Last();
                        var parameter = lastScenario.Parameter;
                        var str = element.ToCharArray().ToList();
                        str.RemoveAt(0);
                        string cleanStr = new string(str.ToArray());

                        // Only OpenWorkspace and SelectTool take a parameter from these lines; a
                        // parameter line after any other step changes nothing.
                        if (lastScenario.Step == Step.OpenWorkspace)
                        {
                            parameter.WorkspaceTest.WorkspaceName = cleanStr;
                        }

                        if (lastScenario.Step == Step.SelectTool)
                        {
                            parameter.ToolTest.SelectedToolName = cleanStr;
                        }
                    }
                    else
                    {
                        // A line that matches no description is dropped. A description shared by
                        // several Step values adds one step for each of them.
                        for (int i = 0; i < enumCnt; i++)
                        {
                            string descrip = EnumHelper.GetDescription((Step)i);
                            if (descrip == element)
                            {
                                jiraIssue.Scenarios.Add(new Scenario
                                {
                                    Step = (Step)i,
                                    Parameter = new Model.StepParam()
                                });
                            }
                        }
                    }
                });
            });

            // A fresh ID lets GetScene find this list later.
            jiraIssue.ID = Guid.NewGuid();
            jiraIssue.Name = tempIssue;
            ReservedList.Add(jiraIssue);
        }

        #endregion

        #region Method

        #region Common Method

        /// <summary>
        /// Returns the centre of the monitor that holds the main window, found through its Win32
        /// handle. For example, bounds at X=1920, Y=0, 1920x1080 give (2880, 540); the halves use
        /// integer division.
        /// </summary>
        private BeldeVia.Point GetCenterOfScreen()
        {
            var hWnd = new WindowInteropHelper(MainWindow).Handle;
            var screen = System.Windows.Forms.Screen.FromHandle(hWnd);
            var r = screen.Bounds;
            return new BeldeVia.Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        /// <summary>
        /// Captures the screen holding the main window and saves it to _screenShotPath as
        /// "&lt;Step&gt;_&lt;guid&gt;.jpg", or as "Error_&lt;guid&gt;.jpg" when scene is null. The
        /// method returns quietly when the window has no handle yet, and any exception is reduced
        /// to a "PrintScreen Failed" log line.
        /// </summary>
        private void PrintScreen(Scenario scene = null)
        {
            try
            {
                var hwnd = new WindowInteropHelper(MainWindow).Handle;
                if (hwnd == IntPtr.Zero)
                {
                    return;
                }

                var screen = System.Windows.Forms.Screen.FromHandle(hwnd);
                if (screen == null)
                {
                    return;
                }

                // The bitmap takes the working-area size, while the copy below starts at the full
                // bounds origin. On a 1920x1080 screen with a 40-pixel taskbar at the bottom, this
                // gives a 1920x1040 image taken from the top-left corner.
                var bmpScreenshot = new System.Drawing.Bitmap(screen.WorkingArea.Width, screen.WorkingArea.Height);
                if (bmpScreenshot == null)
                {
                    return;
                }

                var gfxScreenshot = System.Drawing.Graphics.FromImage(bmpScreenshot);
                if (gfxScreenshot == null)
                {
                    return;
                }

                gfxScreenshot.CopyFromScreen
                    (screen.Bounds.X,
                    screen.Bounds.Y,
                    0,
                    0,
                    bmpScreenshot.Size);

                var fileName = scene == null ? "Error" : scene.Step.ToString();

                // The GUID keeps repeated captures of the same step from overwriting each other.
                bmpScreenshot.Save(string.Format(@"{0}\{1}_{2}.jpg", _screenShotPath, fileName, Guid.NewGuid()));
            }
            catch
            {
                WriteLog("PrintScreen Failed");
            }
        }

        /// <summary>
        /// Returns true and stores the folder only when the user confirms the dialog; on cancel the
        /// earlier _recordPath is kept. FolderBrowserDialog needs an STA thread.
        /// </summary>
        public bool SetRecordPath()
        {
            var folderBrowser = new FolderBrowserDialog();
            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                _recordPath = folderBrowser.SelectedPath;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when no list has that ID.
        /// </summary>
        public ReservedScenarios GetScene(Guid id)
        {
            return ReservedList.FirstOrDefault(element => element.ID == id);
        }

        #endregion

        #region Drop Down Scenario-Tool list

        /// <summary>
        /// Appends Scenario entries to temp for every Step whose description equals sample.Content,
        /// creating temp if needed. The two "Blue" contents are shared by several Step values, and
        /// the branches below keep only the steps that belong to the mode the sample's flags
        /// select. A Blue sample with none of these flags set falls through to the last branch and
        /// gets every matching step. The last branch stores sample.Parameter.Clone(), while the
        /// Blue branches store sample.Parameter itself, so all of their entries refer to one
        /// object.
        /// </summary>
        public void Add(ISample sample)
        {
            var description = string.Empty;

            if (temp == null)
            {
                temp = new ReservedScenarios();
            }

            var cnt = Enum.GetNames(typeof(Step)).Length;

            for (int i = 0; i < cnt; i++)
            {
                description = EnumHelper.GetDescription((Step)i);
                if (description == sample.Content)
                {
                    Step step = (Step)i;
                    // The branches are tested in order, so a Blue Locate sample with both IsNode
                    // and IsLayout set is handled as nodes, and a Blue Read sample with IsNode and
                    // IsRegex set is handled as nodes as well.
                    if (sample.Content == "Blue Locate Models" && sample.Parameter.BlueLocateTest.IsNode == true)
                    {
                        if (step == Step.ShowEditModels || step == Step.CreateNodeModel || step == Step.CreateNodes ||
                            step == Step.CloseEditModels)
                        {
                            temp.Scenarios.Add(new Scenario { Step = (Step)i, Parameter = sample.Parameter });
                        }
                        else if (step == Step.SelectNode)
                        {
                            // Each node adds a SelectNode/MoveNode pair in place of the single
                            // SelectNode step, so 3 nodes give 6 entries.
                            for (int j = 0; j < sample.Parameter.BlueLocateTest.Nodes.Count; j++)
                            {
                                temp.Scenarios.Add(new Scenario { Step = Step.SelectNode, Parameter = sample.Parameter });
                                temp.Scenarios.Add(new Scenario { Step = Step.MoveNode, Parameter = sample.Parameter });
                            }
                        }
                    }
                    else if (sample.Content == "Blue Read Models" && sample.Parameter.BlueReadTest.IsNode == true)
                    {
                        if (step == Step.ShowEditModelsForRead || step == Step.CreateNodeModelForRead ||
                            step == Step.CreateNodesForRead || step == Step.CloseEditModelsForRead)
                        {
                            temp.Scenarios.Add(new Scenario { Step = (Step)i, Parameter = sample.Parameter });
                        }
                        else if (step == Step.SelectNodeForRead)
                        {
                            // Same pairing as for locate nodes: n read nodes add 2n entries.
                            for (int j = 0; j < sample.Parameter.BlueReadTest.Nodes.Count; j++)
                            {
                                temp.Scenarios.Add(new Scenario
                                {
                                    Step = Step.SelectNodeForRead,
                                    Parameter = sample.Parameter
                                });
                                temp.Scenarios.Add(new Scenario { Step = Step.MoveNodeForRead, Parameter = sample.Parameter });
                            }
                        }
                    }
                    else if (sample.Content == "Blue Read Models" && sample.Parameter.BlueReadTest.IsRegex == true)
                    {
                        if (step == Step.ShowEditModelsForRead || step == Step.CreateRegexModel ||
                            step == Step.SetRegexForRead || step == Step.CloseEditModelsForRead)
                        {
                            temp.Scenarios.Add(new Scenario { Step = (Step)i, Parameter = sample.Parameter });
                        }
                    }
                    else if (sample.Content == "Blue Read Models" && sample.Parameter.BlueReadTest.IsString == true)
                    {
                        if (step == Step.ShowEditModelsForRead || step == Step.CreateStringModel ||
                            step == Step.SetStringForRead || step == Step.CloseEditModelsForRead)
                        {
                            temp.Scenarios.Add(new Scenario { Step = (Step)i, Parameter = sample.Parameter });
                        }
                    }
                    else if (sample.Content == "Blue Locate Models" && sample.Parameter.BlueLocateTest.IsLayout == true)
                    {
                        if (step == Step.ShowEditModels || step == Step.CreateLayoutModel || step == Step.CreateLayouts ||
                            step == Step.CloseEditModels)
                        {
                            temp.Scenarios.Add(new Scenario { Step = (Step)i, Parameter = sample.Parameter });
                            // Skips straight to the next Step value, which has the same effect as
                            // the else-if used in the node branches.
                            continue;
                        }

                        if (step == Step.SelectLayout)
                        {
                            // Each layout adds a SelectLayout/MoveLayout pair, so 2 layouts give 4
                            // entries.
                            for (int j = 0; j < sample.Parameter.BlueLocateTest.Layouts.Count; j++)
                            {
                                temp.Scenarios.Add(new Scenario { Step = Step.SelectLayout, Parameter = sample.Parameter });
                                temp.Scenarios.Add(new Scenario { Step = Step.MoveLayout, Parameter = sample.Parameter });
                            }
                        }
                    }
                    else
                    {
                        // Any other sample adds one entry for each Step value whose description
                        // matches.
                        temp.Scenarios.Add(new Scenario { Step = (Step)i, Parameter = sample.Parameter.Clone() });
                    }
                }
            }
        }

        /// <summary>
        /// For each Step whose description matches sample.Content, removes the first temp entry
        /// with that step. A sample that Add expanded into pairs loses only one entry per matching
        /// step. When no entry exists, FirstOrDefault yields null, and null is what gets passed to
        /// Remove.
        /// </summary>
        public void Remove(ISample sample)
        {
            var cnt = Enum.GetNames(typeof(Step)).Length;

            for (int i = 0; i < cnt; i++)
            {
                var description = EnumHelper.GetDescription((Step)i);
                if (description == sample.Content)
                {
                    temp.Scenarios.Remove(temp.Scenarios.FirstOrDefault(element => (int)element.Step == i));
                }
            }
        }

        /// <summary>
        /// Needs at least one Add since the last call, because temp is null otherwise and setting
        /// its Name throws. temp is cleared after the clone is stored, so later Add calls cannot
        /// change the stored list.
        /// </summary>
        public void AddScenarios(string name)
        {
            temp.Name = name;
            ReservedList.Add(temp.Clone());
            temp = null;
        }

        #endregion

        #region Track

        #region SetUp - all class constructor initialize

        /// <summary>
        /// The window state is set through the view model, so the main window is asked to maximise
        /// before any step runs.
        /// </summary>
        private void SetUp()
        {
            MainWindow = Application.Current.MainWindow.DataContext as MainWindow;
            MainWindow.WindowState = System.Windows.WindowState.Maximized;
            ReservedList = new List<ReservedScenarios>();
        }

        #endregion

        #region Action of Workspace

        #region Save Workspace and check task

        /// <summary>
        /// Returns before the save command runs. The pool thread blocks in Dispatcher.Invoke until
        /// the UI thread executes the command, and callers wait for the result with WaitSaving.
        /// </summary>
        private void SaveWorkspace()
        {
            Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var wsViewModel = MainWindow.WorkspaceBrowserViewModel;
                    if (wsViewModel == null || wsViewModel.CurrentWorkspace == null)
                    {
                        WriteLog("[INFO_RUN_FAIL]_SaveWorkspace Failed_CurrentWorkspace is NULL");
                        return;
                    }

                    wsViewModel.SaveWorkspaceCommand.Execute(wsViewModel.CurrentWorkspace);
                    WriteLog(INFO_RUN_SUCCESS);
                });
            });
        }


        /// <summary>
        /// Every QueueChanged event flips _isBusy. The first loop waits for the first event, when
        /// the save starts, and the second loop waits for the next event, when it ends. Events
        /// raised before the subscription are not seen. Completed AsyncTask senders also get
        /// TrackCloudErr attached to their Error event. CurrentWorkspace must be non-null when this
        /// is called.
        /// </summary>
        private async Task WaitSaving()
        {
            var _isBusy = false;

            await Task.Run(async () =>
            {
                void OnChanged(object sender, EventArgs e)
                {
                    _isBusy = !_isBusy;
                    if (sender is AsyncTask task && task.IsCompleted)
                    {
                        task.Error += TrackCloudErr;
                    }
                }

                MainWindow.WorkspaceBrowserViewModel.CurrentWorkspace.TrainingQueue.QueueChanged += OnChanged;

                // opened check
                while (!_isBusy)
                {
                    await Task.Delay(SleepTime);
                }

                // training check
                while (_isBusy)
                {
                    await Task.Delay(SleepTime);
                }

                MainWindow.WorkspaceBrowserViewModel.CurrentWorkspace.TrainingQueue.QueueChanged -= OnChanged;
            });
        }

        #endregion

        #region Close Workspace

        /// <summary>
        /// Fire-and-forget: the command runs later on the UI thread, and the task is discarded.
        /// </summary>
        private void CloseWorkspace()
        {
            var _ = Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var wsViewModel = MainWindow.WorkspaceBrowserViewModel;
                    if (wsViewModel == null || wsViewModel.CurrentWorkspace == null)
                    {
                        WriteLog("[INFO_RUN_FAIL]_CloseWorkspace Failed_Null");
                        return;
                    }

                    wsViewModel.CloseWorkspaceCommand.Execute(wsViewModel.CurrentWorkspace);
                    WriteLog(INFO_RUN_SUCCESS);
                });
            });
        }

        /// <summary>
        /// If MainWindow.CheckMessageBox reports a box with the close-workspace text, the screen
        /// centre is clicked twice and Return is pressed. Unlike CheckMsgBoxForDelete, this runs on
        /// the caller's thread rather than through the dispatcher.
        /// </summary>
        private void CheckCloseWorkspaceMsgBox()
        {
            //// CheckMessageBox and Click SaveBtn.
            if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.WorkspaceCommands_Close))
            {
                // Center click
                MainWindow.ClickOnce(GetCenterOfScreen());
                MainWindow.ClickOnce(GetCenterOfScreen());
                // Return Key In
                MainWindow.InputKey(System.Windows.Forms.Keys.Return);
            }
        }

        #endregion

        #region Open Workspace at workspace list view

        /// <summary>
        /// Selects a workspace from the browser list on the caller's thread by setting
        /// CurrentWorkspace. An empty name picks the first entry. A name is matched exactly against
        /// DisplayName, and the first entry is used when nothing matches. Only BeldeVia.Exception
        /// is caught; other exceptions reach the caller.
        /// </summary>
        private void OpenWorkspace(IParameter param)
        {
            var wsViewModel = MainWindow.WorkspaceBrowserViewModel;
            if (wsViewModel == null)
            {
                WriteLog("[INFO_RUN_FAIL]_OpenWorkspace Failed_Null");
                return;
            }

            var itemsSource = wsViewModel.WorkspaceList;

            if (itemsSource == null || itemsSource.Count == 0)
            {
                WriteLog("[INFO_RUN_FAIL]_OpenWorkspace Failed_Null");
                return;
            }


            try
            {
                if (string.IsNullOrEmpty(param.WorkspaceTest.WorkspaceName))
                {
                    wsViewModel.CurrentWorkspace = itemsSource[0].Workspace;
                }
                else
                {
                    // For example, WorkspaceName "Demo" selects the first entry whose DisplayName
                    // is exactly "Demo". If there is none, the first entry in the list is
                    // selected.
                    var findWorkspace = itemsSource.FirstOrDefault(
                        element => element.Workspace.DisplayName == param.WorkspaceTest.WorkspaceName)?.Workspace;
                    if (findWorkspace == null)
                    {
                        wsViewModel.CurrentWorkspace = itemsSource[0].Workspace;
                    }
                    else
                    {
                        wsViewModel.CurrentWorkspace = findWorkspace;
                    }
                }

                WriteLog(INFO_RUN_SUCCESS);
            }
            catch (BeldeVia.Exception e)
            {
                WriteLog("[INFO_RUN_FAIL]_OpenWorkspace Failed_" + e.Message);
            }
        }

        #endregion

        #region New Workspace at workspace new view

        /// <summary>
        /// Searches every open window whose exact type is Dialog (subclasses are skipped by the
        /// GetType comparison) and whose DataContext is QueryNameData. It sets Name to the
        /// requested name, or to a new GUID string when none is given. Every matching dialog is
        /// updated, and failure is logged only when none is found.
        /// </summary>
        private void NewWorkspaceSetName(IParameter param)
        {
            bool isOpened = false;

            foreach (Window item in Application.Current.Windows)
            {
                if (item.GetType() != typeof(BeldeVia.Training.UI.Dialog))
                {
                    continue;
                }
                var dialogWindow = item as BeldeVia.Training.UI.Dialog;

                var viewModel = dialogWindow.DataContext as QueryNameData;
                if (viewModel != null)
                {
                    viewModel.Name = !string.IsNullOrEmpty(param.WorkspaceTest.WorkspaceName)
                        ? param.WorkspaceTest.WorkspaceName
                        : Guid.NewGuid().ToString();
                    isOpened = true;
                }
            }

            if (isOpened)
            {
                WriteLog(INFO_RUN_SUCCESS);
            }
            else
            {
                WriteLog("[INFO_RUN_FAIL]_NewWorkspaceSetName Failed_NotFoundedDialogViewModel");
            }
        }

        /// <summary>
        /// Runs Apply on every open name dialog, so it has to follow NewWorkspaceSetName, which
        /// fills in the name.
        /// </summary>
        private void NewWorkspaceApply()
        {
            bool isOpened = false;

            foreach (Window item in Application.Current.Windows)
            {
                if (item.GetType() != typeof(BeldeVia.Training.UI.Dialog))
                {
                    continue;
                }
                var dialogWindow = item as BeldeVia.Training.UI.Dialog;
                var viewModel = dialogWindow.DataContext as QueryNameData;
                if (viewModel != null)
                {
                    viewModel.Apply.Execute(null);
                    isOpened = true;
                }
            }

            if (isOpened)
            {
                WriteLog(INFO_RUN_SUCCESS);
            }
            else
            {
                WriteLog("[INFO_RUN_FAIL]_NewWorkspaceSetName Failed_NotFoundedDialogViewModel");
            }
        }

        /// <summary>
        /// Only queues the new-workspace command onto the dispatcher and returns without logging
        /// success. The name dialog it opens is handled afterwards by NewWorkspaceSetName and
        /// NewWorkspaceApply.
        /// </summary>
        private void NewWorkspace()
        {
            var workspaceTest = MainWindow.WorkspaceBrowserViewModel;

            try
            {
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        workspaceTest.NewWorkspaceCommand.Execute(null);
                    });
                });
            }
            catch (BeldeVia.Exception e)
            {
                WriteLog("[INFO_RUN_FAIL]_NewWorkspace Failed_" + e.Message);
            }
        }

        #endregion

        #region Import Workspace

        /// <summary>
        /// Fire-and-forget. It logs INFO_RUN_FAIL when ImportPath is empty or names no existing
        /// file, and otherwise starts the import and logs success; WaitImporting waits for the
        /// queue to finish.
        /// </summary>
        private void ImportWorkspace(IParameter param)
        {
            var _ = Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var wsViewModel = MainWindow.WorkspaceBrowserViewModel;

                    if (string.IsNullOrEmpty(param.WorkspaceTest.ImportPath))
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    var info = new System.IO.FileInfo(param.WorkspaceTest.ImportPath);
                    if (info.Exists == false)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    wsViewModel.ImportWorkspaceFromFile(param.WorkspaceTest.ImportPath);
                    WriteLog(INFO_RUN_SUCCESS);
                });
            });
        }

        /// <summary>
        /// Same two-event wait as WaitSaving: the first QueueChanged marks the import as started
        /// and the second as finished. CurrentWorkspace must be non-null when it subscribes.
        /// </summary>
        private async Task WaitImporting()
        {
            var _isBusy = false;

            await Task.Run(async () =>
            {
                void OnChanged(object sender, EventArgs e)
                {
                    _isBusy = !_isBusy;
                    if (sender is AsyncTask task && task.IsCompleted)
                    {
                        task.Error += TrackCloudErr;
                    }
                }

                MainWindow.WorkspaceBrowserViewModel.CurrentWorkspace.TrainingQueue.QueueChanged += OnChanged;

                // importing check
                while (!_isBusy)
                {
                    await Task.Delay(SleepTime);
                }

                // open check
                while (_isBusy)
                {
                    await Task.Delay(SleepTime);
                }

                MainWindow.WorkspaceBrowserViewModel.CurrentWorkspace.TrainingQueue.QueueChanged -= OnChanged;
            });
        }

        #endregion

        #region Export Workspace

        /// <summary>
        /// Writes the current workspace to "&lt;ExportPath&gt;\&lt;DisplayName&gt;.vwsa"; for
        /// example, "C:\out" and "Demo" give "C:\out\Demo.vwsa". The export folder is created
        /// before the current-workspace check, so it exists even when the export fails.
        /// </summary>
        private void ExportWorkspace(IParameter param)
        {
            var _ = Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var wsViewModel = MainWindow.WorkspaceBrowserViewModel;

                    if (string.IsNullOrEmpty(param.WorkspaceTest.ExportPath))
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    var info = new System.IO.DirectoryInfo(param.WorkspaceTest.ExportPath);
                    if (info.Exists == false)
                    {
                        info.Create();
                    }

                    if (wsViewModel.CurrentWorkspace == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    wsViewModel.ExportWorkspace(wsViewModel.CurrentWorkspace,
                        param.WorkspaceTest.ExportPath + "\\" + wsViewModel.CurrentWorkspace.DisplayName + ".vwsa");
                    WriteLog(INFO_RUN_SUCCESS);
                });
            });
        }

        /// <summary>
        /// Waits for two QueueChanged events after subscribing, one at the start of the export and
        /// one at its end, polling every SleepTime milliseconds.
        /// </summary>
        private async Task WaitExporting()
        {
            bool _isBusy = false;

            await Task.Run(async () =>
            {
                void OnChanged(object sender, EventArgs e)
                {
                    _isBusy = !_isBusy;
                    if (sender is AsyncTask task && task.IsCompleted)
                    {
                        task.Error += TrackCloudErr;
                    }
                }

                MainWindow.WorkspaceBrowserViewModel.CurrentWorkspace.TrainingQueue.QueueChanged += OnChanged;

                while (!_isBusy)
                {
                    await Task.Delay(SleepTime);
                }

                while (_isBusy)
                {
                    await Task.Delay(SleepTime);
                }

                MainWindow.WorkspaceBrowserViewModel.CurrentWorkspace.TrainingQueue.QueueChanged -= OnChanged;
            });
        }

        #endregion

        #region Delete Workspace

        /// <summary>
        /// Fire-and-forget delete of the current workspace. The confirmation box it raises is
        /// answered by CheckMsgBoxForDelete.
        /// </summary>
        private void DeleteWorkspace()
        {
            var _ = Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var wsViewModel = MainWindow.WorkspaceBrowserViewModel;

                    if (wsViewModel.CurrentWorkspace == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    wsViewModel.DeleteWorkspaceCommand.Execute(wsViewModel.CurrentWorkspace);
                    WriteLog(INFO_RUN_SUCCESS);
                });
            });
        }

        /// <summary>
        /// Runs on the UI thread. If a box with the delete-workspace text is showing, the screen
        /// centre is clicked twice and Return is pressed.
        /// </summary>
        private void CheckMsgBoxForDelete()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // CheckMessageBox and Click SaveBtn.
                if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.WorkspaceCommands_Delete))
                {
                    // Center click
                    MainWindow.ClickOnce(GetCenterOfScreen());
                    MainWindow.ClickOnce(GetCenterOfScreen());
                    // Return Key In
                    MainWindow.InputKey(System.Windows.Forms.Keys.Return);
                }
            });
        }

        /// <summary>
        /// Same two-event wait as the other Wait methods. CurrentWorkspace is read both when
        /// subscribing and when unsubscribing, so it has to be non-null at both points.
        /// </summary>
        private async Task WaitDeleting()
        {
            var _isBusy = false;

            await Task.Run(async () =>
            {
                void OnChanged(object sender, EventArgs e)
                {
                    _isBusy = !_isBusy;
                    if (sender is AsyncTask task && task.IsCompleted)
                    {
                        task.Error += TrackCloudErr;
                    }
                }

                MainWindow.WorkspaceBrowserViewModel.CurrentWorkspace.TrainingQueue.QueueChanged += OnChanged;

                while (!_isBusy)
                {
                    await Task.Delay(SleepTime);
                }

                while (_isBusy)
                {
                    await Task.Delay(SleepTime);
                }

                MainWindow.WorkspaceBrowserViewModel.CurrentWorkspace.TrainingQueue.QueueChanged -= OnChanged;
            });
        }

        #endregion

        #endregion

        #region Action of Tool - create and delete

        #region Edit

        /// <summary>
        /// Runs synchronously on the UI thread and opens the ROI editor through the tool viewer's
        /// EditROI command. It fails when the viewer is not an IToolViewerViewModel.
        /// </summary>
        private void EditROI()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var viewerVM = MainWindow.ViewerViewModel;
                if (viewerVM == null)
                {
                    WriteLog("[INFO_RUN_FAIL]_EditROI Failed_ViewrViewModel is Null");
                    return;
                }

                var toolViewerVM = viewerVM as IToolViewerViewModel;
                if (toolViewerVM == null)
                {
                    WriteLog("[INFO_RUN_FAIL]_EditROI Failed_TooViewerViewModel is Null");
                    return;
                }

                toolViewerVM.EditROI.Execute(null);
                WriteLog(INFO_RUN_SUCCESS);
            });
        }

        /// <summary>
        /// Needs the ROI editor to be open, since EditorViewModel must be non-null, so it comes
        /// after EditROI. The ROI must be a manual region with manual parameters.
        /// </summary>
        private void SetROI(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var viewerVM = MainWindow.ViewerViewModel;
                if (viewerVM == null)
                {
                    WriteLog("[INFO_RUN_FAIL]_SetROI Failed_ViewrViewModel is Null");
                    return;
                }

                var toolViewerVM = viewerVM as IToolViewerViewModel;
                if (toolViewerVM == null)
                {
                    WriteLog("[INFO_RUN_FAIL]_SetROI Failed_TooViewerViewModel is Null");
                    return;
                }

                var editorVM = toolViewerVM.EditorViewModel;
                if (editorVM != null)
                {
                    var roi = toolViewerVM.Tool.RegionOfInterest as IManualRegionOfInterest;
                    if (roi != null)
                    {
                        var parameter = roi.Parameters as IManualRegionOfInterestParameters;
                        if (parameter != null)
                        {
                            // With neither unit flag set, the units become Percent and the offset
                            // and size are left as they were.
                            if (!param.RoiTest.IsPixel && !param.RoiTest.IsPercent)
                            {
                                parameter.Units = UnitsMode.Percent;
                            }
                            else
                            {
                                // Pixel wins when both flags are set. The offset and size are
                                // written only when at least one of the four values is non-zero.
                                // For example, IsPixel with OffsetX=10, OffsetY=20, AreaWidth=300
                                // and AreaHeight=200 sets Pixel units, offset (10,20) and size
                                // 300x200, while four zeros change only the units.
                                parameter.Units = param.RoiTest.IsPixel ? UnitsMode.Pixel : UnitsMode.Percent;
                                if (param.RoiTest.OffsetX != 0 ||
                                    param.RoiTest.OffsetY != 0 ||
                                    param.RoiTest.AreaWidth != 0 ||
                                    param.RoiTest.AreaHeight != 0)
                                {

                                    parameter.Offset = new Point(param.RoiTest.OffsetX, param.RoiTest.OffsetY);
                                    parameter.Size = new Size(param.RoiTest.AreaWidth, param.RoiTest.AreaHeight);
                                }
                            }
                            WriteLog(INFO_RUN_SUCCESS);
                        }
                        else
                        {
                            WriteLog("[INFO_RUN_FAIL]_SetROI Failed_IManualRegionOfInterestParameters is Null");
                        }
                    }
                    else
                    {
                        WriteLog("[INFO_RUN_FAIL]_SetROI Failed_IManualRegionOfInterest is Null");
                    }
                }
                else
                {
                    WriteLog("[INFO_RUN_FAIL]_EditROI Failed_EditorViewModel is Null");
                }
            });
        }

        /// <summary>
        /// Applies the open ROI editor and waits for the tool's ROI-changed message, then
        /// unregisters, resets isBusy and closes the editor. Each failure path sets isBusy to true,
        /// so the wait below ends at once and nothing is closed.
        /// </summary>
        private async Task ApplyROI()
        {
            ITool tool = null;
            IEditorViewModel editViewModel = null;


            Application.Current.Dispatcher.Invoke(() =>
            {
                var tcViewModel = MainWindow.ToolChainViewModel;
                if (tcViewModel == null || tcViewModel.SelectedToolPillViewModel == null)
                {
                    WriteLog("[INFO_RUN_FAIL]_ApplyROI Failed_ToolChainViewModel is Null " +
                             "or SelectedToolPillViewModel is Null");
                    isBusy = true;
                    return;
                }

                tool = tcViewModel.SelectedToolPillViewModel.Tool;

                // The selected tool is used as the token, so only ROI-changed messages for that
                // tool flip isBusy.
                Messenger.Default.Register<SelectedViewROIChangedMessage>(this, tool, m =>
                {
                    isBusy = !isBusy;
                });

                var viewerVM = MainWindow.ViewerViewModel;
                if (viewerVM == null)
                {
                    WriteLog("[INFO_RUN_FAIL]_ApplyROI Failed_ViewerViewModel is Null");
                    // Setting isBusy before returning lets the wait below end instead of
                    // spinning forever.
                    isBusy = true;
                    return;
                }

                var toolViewerVM = viewerVM as IToolViewerViewModel;
                if (toolViewerVM == null)
                {
                    WriteLog("[INFO_RUN_FAIL]_ApplyROI Failed_IToolViewerViewModel is Null");
                    isBusy = true;
                    return;
                }

                editViewModel = toolViewerVM.EditorViewModel;
                if (editViewModel == null)
                {
                    WriteLog("[INFO_RUN_FAIL]_ApplyROI Failed_EditorViewModel is Null");
                    isBusy = true;
                    return;
                }

                // Apply runs inside the synchronous Invoke, after the handler is registered, so
                // the message it triggers cannot be missed.
                editViewModel.Apply.Execute(null);
            });


            // wait for the region of interest change
            await Task.Run(async () =>
            {
                // The handler flips the flag rather than setting it, so an even number of messages
                // arriving before this check leaves isBusy false and the loop keeps waiting.
                while (!isBusy)
                {
                    await Task.Delay(SleepTime);
                }
            });

            // Resetting the flag lets the next ApplyROI start from false.
            isBusy = false;
            Messenger.Default.Unregister<SelectedViewROIChangedMessage>(this, tool);
            if (editViewModel != null) WriteLog(INFO_RUN_SUCCESS);

            // editor close
            Application.Current.Dispatcher.Invoke(() =>
            {
                // On the failure paths editViewModel stays null, so the null-conditional skips
                // closing, and the success log below is skipped as well.
                editViewModel?.Close.Execute(null);
            });
            if (editViewModel != null) WriteLog(INFO_RUN_SUCCESS);
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
