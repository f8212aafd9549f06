/*
 * Drives the application under test through its workspace browser view model and turns test
 * samples into a queue of Scenario steps. Add expands each sample into one or more Scenario
 * entries on Story. The workspace actions (new, import, clone, revert, runtime, export, delete,
 * save, close) mostly post their work onto the WPF dispatcher from Task.Run and return at once. A
 * matching Wait or message-box method then polls busy flags every SleepTime milliseconds until the
 * application settles, so each action must be followed by its wait before the next step reads
 * state. Outcomes go through WriteLog using the bracketed message constants. Failures can be
 * reported to JIRA with the executed steps, and screenshots are taken on error messages.
 */
using System.Threading.Tasks;
using AutomaticTest.Interface;
using AutomaticTest.Helper;
using ISample = AutomaticTest.Interface.ISample;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using BeldeVia.Training.GUI;
using System.IO;
using BeldeVia.UI.ViewModels;
using System.Windows;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.Training.UI;
using BeldeVia.UI.Properties;
using System.Linq;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using AutomaticTest.JIRA;
using AutomaticTest.ViewModel;
using System.Drawing;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia;
using System.Windows.Interop;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace AutomaticTest.Core
{
   public partial class CodedUITest : ICodedUITest
   {
      /// <summary>
      /// Queue of scenarios that Add fills; it stays null until the first Add call creates it.
      /// </summary>
      ReservedScenarios _story;
      string _scenePath;
      public MainWindow MainWindow { get; set; }

      bool addImagesCompleted = false;
      /// <summary>
      /// The Wait methods below declare their own local isBusy, so they never read or write this
      /// field.
      /// </summary>
      bool isBusy = false;
      /// <summary>
      /// Poll interval in milliseconds for every wait loop in this class; with 1500 each busy or
      /// dialog check repeats every 1.5 seconds, and the loops have no upper bound.
      /// </summary>
      public int SleepTime { get; set; } = 1500;
      /// <summary>
      /// Created empty in SetUp, so it is non-null once the constructor has run; the concurrent
      /// queue allows writers on worker threads and the dispatcher at the same time.
      /// </summary>
      public ConcurrentQueue<string> Logs { get; set; }

      /// <summary>
      /// Set only by SetRecordPath when the user confirms a folder.
      /// </summary>
      string _recordPath;
      /// <summary>
      /// Folder that PrintScreen writes its JPEG-named files into.
      /// </summary>
      string _screenShotPath;
      InitializeAcceptanceTests Tests = new InitializeAcceptanceTests();

      #region 메시지

      /// <summary>
      /// Failure logs are built as "[" + constant + "]_" + detail, so the constant's value, not its
      /// field name, is what appears; INFO_RUN_FAIL_PARAM logs as INFO_RUN_FAIL_PARAMETER.
      /// </summary>
      private const string INFO_RUN_SUCCESS = "INFO_RUN_SUCCESS";

      private const string INFO_RUN_FAIL_EXCEPTION = "INFO_RUN_FAIL_EXCEPTION";

      private const string INFO_RUN_FAIL_PARAM = "INFO_RUN_FAIL_PARAMETER";

      private const string INFO_RUN_FAIL_NOTWORKED = "INFO_RUN_FAIL_NOTWORKED";

      private const string INFO_RUN_FAIL_INVALID_TOOL_INSTANCE = "INFO_RUN_FAIL_INVALID_TOOL_INSTANCE";

      private const string INFO_CHECK_SUCCESS = "INFO_CHECK_SUCCESS";

      private const string INFO_CHECK_FAIL = "INFO_CHECK_FAIL";

      #endregion 메시지

      public ReservedScenarios Story
      {
         get { return _story; }
         set { _story = value; }
      }
      public string ScenePath
      {
         get { return _scenePath; }
         set { _scenePath = value; }
      }

      /// <summary>
      /// Shared JIRA client, created once in the constructor; CreateIssue overwrites its
      /// credentials on every call.
      /// </summary>
      AutomaticTest.JIRA.Interaction JIRA;
      private string _exportedToolName = string.Empty;
      private BeldeVia.Training.ITool _selectedUpperTool;
      private int _nodeIndex = 0;
      INode _selectedNode;

      private int _layoutIndex = 0;
      ILayoutModelRegion _selectedLayout;



      /// <summary>
      /// SetUp must run first because it binds MainWindow and creates Logs, both of which the error
      /// handler below uses.
      /// </summary>
      public CodedUITest()
      {
         SetUp();

         JIRA = new AutomaticTest.JIRA.Interaction();

         // Registers this instance as recipient, so every ErrorReportMessage sent through the
         // default messenger logs a critical line and captures a screenshot named
         // "Error_<guid>.jpg", since no scene is passed.
         Messenger.Default.Register<ErrorReportMessage>(this, (m) =>
        {
           WriteLog("[CRITICAL]_Error");
           PrintScreen();
        });
      }

      /// <returns>JIRA Key</returns>
      public async Task<string> CreateIssue(TestScenario test, string msg, string savePath, string id, string pass)
      {
         // Builds the issue body as ordered text lines: description, error message, executed
         // workflow steps and the save path, separated by blank CRLF entries.
         List<string> content = new List<string>();

         content.Add(@"- Test Description" + "\r\n");
         content.Add(test.Description);

         content.Add("\r\n");

         content.Add("- Error Message");
         content.Add(msg);

         content.Add("\r\n");
         content.Add("- Work Flow");

         // Only executed steps are listed (the one running, and those that ended passed or failed,
         // as PlayScenario clears IsRun at a step's end), so the report shows how far the run got
         // rather than the whole plan.
         foreach (ISample s in test.ScenarioList)
         {
            if (s.IsRun || s.IsCompleted || s.IsError)
            {
               content.Add(s.Content);
            }
         }

         content.Add("\r\n");
         content.Add("- Saved Data Path");
         content.Add(savePath);

         // Credentials are set on the shared client right before the call, so the latest caller's
         // ID and password are the ones used.
         JIRA.ID = id;
         JIRA.PassWord = pass;

         // Passes the test name as the issue title and returns the key produced by the JIRA
         // client.
         return await JIRA.CreateIssue(content, test.Name);
      }

      public async Task CreateIssueFromJira()
      {

      }

      /// <summary>
      /// Finds the monitor that holds the main window and returns its centre in virtual-screen
      /// coordinates; for a monitor at X=1920, Y=0 sized 1920x1080 this gives (2880, 540).
      /// </summary>
      private BeldeVia.Point GetCenterOfScreen()
      {
         IntPtr ptr = new WindowInteropHelper(MainWindow).Handle;
         Screen screen = System.Windows.Forms.Screen.FromHandle(ptr);
         System.Drawing.Rectangle screenBounds = screen.Bounds;
         return new BeldeVia.Point(screenBounds.X + (screenBounds.Width / 2), (screenBounds.Y + screenBounds.Height / 2));
      }

      /// <summary>
      /// Runs on the dispatcher because the window handle and screen lookup need the UI thread; any
      /// exception inside is caught and logged as "PrintScreen Failed".
      /// </summary>
      public void PrintScreen(Scenario scene = null)
      {
         try
         {
            Application.Current.Dispatcher.Invoke(() =>
            {
               IntPtr ptr = new WindowInteropHelper(MainWindow).Handle;

               // A zero handle means the window has no native handle yet, so nothing is captured
               // and nothing is logged.
               if (ptr == IntPtr.Zero)
                  return;

               Screen screen = System.Windows.Forms.Screen.FromHandle(ptr);
               if (screen == null)
                  return;

               // The bitmap takes the working-area size (the monitor minus taskbars) while the
               // copy below starts at the monitor's full top-left, so the image covers that many
               // pixels from the monitor's corner.
               Bitmap bitmap = new Bitmap(screen.WorkingArea.Width, screen.WorkingArea.Height);
               if (bitmap == null)
                  return;

               Graphics gr = Graphics.FromImage(bitmap);
               if (gr == null)
                  return;


               gr.CopyFromScreen(screen.Bounds.X, screen.Bounds.Y,
                        0, 0, bitmap.Size);

               // File name is the scenario's Step name, or "Error" without a scene, plus a new
               // GUID so repeated captures of the same step never overwrite each other.
               string step = scene == null ? "Error" : scene.Step.ToString();
               bitmap.Save(string.Format(@"{0}\{1}_{2}.jpg", _screenShotPath, step, Guid.NewGuid()));
            });
         }
         catch { WriteLog("PrintScreen Failed"); }
      }

      /// <summary>
      /// Opens a modal folder picker; returns true and stores the path only on OK, and leaves
      /// _recordPath unchanged on cancel.
      /// </summary>
      public bool SetRecordPath()
      {
         FolderBrowserDialog dialog = new FolderBrowserDialog();
         if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
         {
            _recordPath = dialog.SelectedPath;
            return true;
         }

         return false;
      }

      /// <summary>
      /// Expands one sample into scenarios by walking every Step value and keeping those whose
      /// description equals sample.Content, enqueued in enum order. Several Step members can share
      /// one description, which is how a single sample yields a multi-step sequence.
      /// </summary>
      public void Add(ISample sample, string name = null)
      {
         if (Story == null)
            Story = new ReservedScenarios();

         // Only the first non-empty name is kept, so later samples cannot rename an already named
         // story.
         if (string.IsNullOrEmpty(Story.Name) && !string.IsNullOrEmpty(name))
            Story.Name = name;

         // Indices 0 to count-1 are cast straight to Step, so this relies on Step members being
         // numbered contiguously from zero.
         int count = Enum.GetNames(typeof(Step)).Length;

         for (int j = 0; j < count; j++)
         {
            string step = EnumHelper.GetDescription((Step)j);

            if (step == sample.Content)
            {
               Step current = ((Step)j);

               // IsNode is tested before IsLayout, so a locate sample with both flags set follows
               // only the node path; with neither flag set it falls to the final else and enqueues
               // every matching step.
               if (sample.Content == "Blue Locate Models" && sample.Parameter.BlueLocateTest.IsNode)
               {
                  // Only the node-related steps are kept here; layout steps sharing the same
                  // description are dropped for node tests.
                  if (current == Step.ShowEditModels ||
                      current == Step.CreateNodeModel ||
                      current == Step.CreateNodes ||
                      current == Step.CloseEditModels)
                  {
                     Story.Scenarios.Enqueue(new Scenario()
                     {
                        Step = (Step)j,
                        Parameter = sample.Parameter
                     });

                  }
                  else if (current == Step.SelectNode)
                  {
                     // One SelectNode/MoveNode pair per configured node, placed at SelectNode's
                     // position in the order; 3 nodes give 6 scenarios here, and an empty list
                     // gives none.
                     for (int k = 0; k < sample.Parameter.BlueLocateTest.Nodes.Count; k++)
                     {
                        Story.Scenarios.Enqueue(new Scenario()
                        {
                           Step = Step.SelectNode,
                           Parameter = sample.Parameter
                        });

                        Story.Scenarios.Enqueue(new Scenario()
                        {
                           Step = Step.MoveNode,
                           Parameter = sample.Parameter
                        });

                     }
                  }
               }
               else if (sample.Content == "Blue Locate Models" && sample.Parameter.BlueLocateTest.IsLayout)
               {
                  // Layout counterpart of the node branch: keeps only layout steps and drops node
                  // steps sharing the description.
                  if (current == Step.ShowEditModels ||
                    current == Step.CreateLayoutModel ||
                    current == Step.CreateLayouts ||
                    current == Step.CloseEditModels)
                  {
                     Story.Scenarios.Enqueue(new Scenario()
                     {
                        Step = (Step)j,
                        Parameter = sample.Parameter
                     });
                     continue;
                  }
                  else if(current == Step.SelectLayout)
                  {
                     // One SelectLayout/MoveLayout pair per layout; 2 layouts enqueue Select,
                     // Move, Select, Move.
                     for (int k = 0; k < sample.Parameter.BlueLocateTest.Layouts.Count; k++)
                     {
                        Story.Scenarios.Enqueue(new Scenario()
                        {
                           Step = Step.SelectLayout,
                           Parameter = sample.Parameter
                        });

                        Story.Scenarios.Enqueue(new Scenario()
                        {
                           Step = Step.MoveLayout,
                           Parameter = sample.Parameter
                        });

                     }
                  }
               }
               else if (sample.Content == "Blue Read Models" && sample.Parameter.BlueReadTest.IsNode)
               {
                  // Read tests follow the same node pattern but with the ForRead step set; IsNode
                  // takes precedence over IsRegex and IsString.
                  if (current == Step.ShowEditModelsForRead ||
                      current == Step.CreateNodeModelForRead ||
                      current == Step.CreateNodesForRead ||
                      current == Step.CloseEditModelsForRead)
                  {
                     Story.Scenarios.Enqueue(new Scenario()
                     {
                        Step = (Step)j,
                        Parameter = sample.Parameter
                     });

                  }
                  else if (current == Step.SelectNodeForRead)
                  {
                     // One SelectNodeForRead/MoveNodeForRead pair per read node.
                     for (int k = 0; k < sample.Parameter.BlueReadTest.Nodes.Count; k++)
                     {
                        Story.Scenarios.Enqueue(new Scenario()
                        {
                           Step = Step.SelectNodeForRead,
                           Parameter = sample.Parameter
                        });

                        Story.Scenarios.Enqueue(new Scenario()
                        {
                           Step = Step.MoveNodeForRead,
                           Parameter = sample.Parameter
                        });

                     }
                  }
               }
               else if (sample.Content == "Blue Read Models" && sample.Parameter.BlueReadTest.IsRegex)
               {
                  // Regex reads keep only the regex model steps and add no per-item expansion.
                  if(current == Step.ShowEditModelsForRead ||
                     current == Step.CreateRegexModel ||
                     current == Step.SetRegexForRead ||
                     current == Step.CloseEditModelsForRead)
                  {
                     Story.Scenarios.Enqueue(new Scenario()
                     {
                        Step = (Step)j,
                        Parameter = sample.Parameter
                     });
                  }

               }
               else if (sample.Content == "Blue Read Models" && sample.Parameter.BlueReadTest.IsString)
               {
                  // String reads keep only the string model steps; a read sample with none of
                  // IsNode, IsRegex or IsString reaches the final else and enqueues every matching
                  // step.
                  if (current == Step.ShowEditModelsForRead ||
                     current == Step.CreateStringModel ||
                     current == Step.SetStringForRead ||
                     current == Step.CloseEditModelsForRead)
                  {
                     Story.Scenarios.Enqueue(new Scenario()
                     {
                        Step = (Step)j,
                        Parameter = sample.Parameter
                     });
                  }

               }
               else
               {
                  // Any other sample content enqueues each Step whose description matches it,
                  // unchanged.
                  Story.Scenarios.Enqueue(new Scenario()
                  {
                     Step = (Step)j,
                     Parameter = sample.Parameter
                  });

               }
            }
         }
      }

      /// <summary>
      /// Requires the application's main window DataContext to be a MainWindow; otherwise the cast
      /// yields null and the next line throws NullReferenceException.
      /// </summary>
      private void SetUp()
      {
         MainWindow = System.Windows.Application.Current.MainWindow.DataContext as MainWindow;
         // Maximizing keeps the screen-centre clicks and screenshots on the application window.
         MainWindow.WindowState = System.Windows.WindowState.Maximized;
         Logs = new ConcurrentQueue<string>();
      }

      /// <summary>
      /// Returns immediately after queuing the save on the dispatcher; WaitSaving is what blocks
      /// until the save ends.
      /// </summary>
      private void SaveWorkspace()
      {
         Task.Run(() =>
         {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
               IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;

               if (workspaceBrowserVm == null || workspaceBrowserVm.CurrentWorkspace == null)
               {
                  WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_SaveWorkspace Failed_CurrentWorkspace is NULL");
                  return;
               }
               workspaceBrowserVm.SaveWorkspaceCommand.Execute(workspaceBrowserVm.CurrentWorkspace);
               WriteLog(INFO_RUN_SUCCESS);
            });
         });
      }

      /// <summary>
      /// Reads IsBusy on the dispatcher each pass and sleeps SleepTime between checks; a null
      /// CurrentWorkspace throws inside Invoke and faults the returned task.
      /// </summary>
      private async Task WaitSaving()
      {

         bool isBusy = false;
         await Task.Run(async () =>
         {
            IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
            while (true)
            {
               System.Windows.Application.Current.Dispatcher.Invoke(() =>
               {
                  isBusy = workspaceBrowserVm.CurrentWorkspace.IsBusy;
               });
               if (isBusy == false)
                  break;
               else
                  await Task.Delay(SleepTime);
            }
         });

      }

      /// <summary>
      /// Same queued pattern as SaveWorkspace; any confirmation box it raises is handled by
      /// CheckCloseWorkspaceMsgBox.
      /// </summary>
      private void CloseWorkspace()
      {
         Task.Run(() =>
         {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
               IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;

               if (workspaceBrowserVm == null || workspaceBrowserVm.CurrentWorkspace == null)
               {
                  WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_CloseWorkspace Failed_Null");
                  return;
               }
               workspaceBrowserVm.CloseWorkspaceCommand.Execute(workspaceBrowserVm.CurrentWorkspace);
               WriteLog(INFO_RUN_SUCCESS);
            });
         });
      }

      /// <summary>
      /// Checks once, on the calling thread, for a box with the close text; if present it clicks
      /// the screen centre twice and sends Return, otherwise it does nothing and logs nothing.
      /// </summary>
      private void CheckCloseWorkspaceMsgBox()
      {
         if (MainWindow.CheckMessageBox(Resources.WorkspaceCommands_Close))
         {
            MainWindow.ClickOnce(GetCenterOfScreen());
            MainWindow.ClickOnce(GetCenterOfScreen());
            MainWindow.InputKey(Keys.Return);
         }
      }

      /// <summary>
      /// Target name is the import file name without extension, so "C:\ws\Demo.vwsa" selects
      /// "Demo"; an empty name or no match falls back to the first workspace in the list.
      /// </summary>
      private void SelectWorkspace(IParameter param)
      {
         string workspaceName = Path.GetFileNameWithoutExtension(param.WorkspaceTest.ImportPath);
         IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;

         if (workspaceBrowserVm == null)
         {
            WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_SelectWorkspace Failed_Null");
            return;
         }
         ObservableCollection<IWorkspaceItemViewModel> WorkspaceList = workspaceBrowserVm.WorkspaceList;
         if (WorkspaceList == null || WorkspaceList.Count == 0)
         {
            WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_SelectWorkspace Failed_Null");
            return;
         }

         // Only BeldeVia.Exception is caught and logged; other exception types propagate to the
         // caller.
         try
         {
            if (string.IsNullOrEmpty(workspaceName))
               workspaceBrowserVm.CurrentWorkspace = WorkspaceList[0].Workspace;
            else
            {
               var workspace = WorkspaceList.FirstOrDefault(element => element.Workspace.DisplayName == workspaceName)?.Workspace;

               if (workspace == null)
                  workspaceBrowserVm.CurrentWorkspace = WorkspaceList[0].Workspace;
               else
                  workspaceBrowserVm.CurrentWorkspace = workspace;
            }
            WriteLog(INFO_RUN_SUCCESS);
         }
         catch (BeldeVia.Exception e)
         {
            WriteLog("[" + INFO_RUN_FAIL_EXCEPTION + "]_SelectWorkspace Failed_" + e.Message);
         }

      }

      /// <summary>
      /// Same selection rules as SelectWorkspace but matched against WorkspaceName instead of the
      /// import file name, again falling back to the first entry.
      /// </summary>
      private void OpenWorkspace(IParameter param)
      {
         IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;

         if (workspaceBrowserVm == null)
         {
            WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_OpenWorkspace Failed_Null");
            return;
         }
         var workspaceList = workspaceBrowserVm.WorkspaceList;

         if (workspaceList == null || workspaceList.Count == 0)
         {
            WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_OpenWorkspace Failed_Null");
            return;
         }
         try
         {
            if (string.IsNullOrEmpty(param.WorkspaceTest.WorkspaceName))
               workspaceBrowserVm.CurrentWorkspace = workspaceList[0].Workspace;
            else
            {
               var workspace = workspaceList.FirstOrDefault(element => element.Workspace.DisplayName == param.WorkspaceTest.WorkspaceName)?.Workspace;

               if (workspace == null)
                  workspaceBrowserVm.CurrentWorkspace = workspaceList[0].Workspace;
               else
                  workspaceBrowserVm.CurrentWorkspace = workspace;
            }

            WriteLog(INFO_RUN_SUCCESS);
         }
         catch (BeldeVia.Exception e)
         {
            WriteLog("[" + INFO_RUN_FAIL_EXCEPTION + "]_OpenWorkspace Failed_" + e.Message);
         }

      }

      /// <summary>
      /// Does nothing and logs nothing when no clone name is given. Otherwise it scans all open
      /// windows whose type is exactly Dialog (subclasses are skipped) and sets the name on every
      /// one bound to QueryNameData.
      /// </summary>
      private void CloneWorkspaceSetName(IParameter param)
      {
         if (string.IsNullOrEmpty(param.WorkspaceTest.ClonedWorkspaceName))
            return;

         bool isCheckDialog = false;
         foreach (object window in Application.Current.Windows)
         {
            Type windowType = window.GetType();
            if (windowType == typeof(Dialog))
            {
               Dialog dialog = window as Dialog;
               if (dialog.DataContext is QueryNameData viewModel)
               {
                  viewModel.Name = param.WorkspaceTest.ClonedWorkspaceName;
                  isCheckDialog = true;
               }
            }
         }

         if (isCheckDialog)
            WriteLog(INFO_RUN_SUCCESS);
         else
            WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_CloneWorkspaceSetName Failed_NotFoundedDialogViewModel");
      }

      /// <summary>
      /// Uses WorkspaceName, or a fresh GUID string when it is empty, so a new workspace always
      /// receives a non-empty name.
      /// </summary>
      private void NewWorkspaceSetName(IParameter param)
      {
         bool isCheckDialog = false;
         foreach (object window in Application.Current.Windows)
         {
            Type windowType = window.GetType();
            if (windowType == typeof(Dialog))
            {
               Dialog dialog = window as Dialog;
               if (dialog.DataContext is QueryNameData viewModel)
               {
                  viewModel.Name = !string.IsNullOrEmpty(param.WorkspaceTest.WorkspaceName) ?
                           param.WorkspaceTest.WorkspaceName : Guid.NewGuid().ToString();

                  isCheckDialog = true;
               }
            }
         }

         if (isCheckDialog)
            WriteLog(INFO_RUN_SUCCESS);
         else
            WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_NewWorkspaceSetName Failed_NotFoundedDialogViewModel");
      }

      /// <summary>
      /// Executes Apply on every open QueryNameData dialog. A throwing Apply is logged in the
      /// catch, and if no dialog succeeded the failure text is logged a second time below.
      /// </summary>
      private void ApplyClonedWorkspaceName()
      {

         bool isCheckDialog = false;
         foreach (object window in Application.Current.Windows)
         {
            Type windowType = window.GetType();
            if (windowType == typeof(Dialog))
            {
               Dialog dialog = window as Dialog;
               if (dialog.DataContext is QueryNameData viewModel)
               {
                  try
                  {
                     viewModel.Apply.Execute(null);
                     isCheckDialog = true;
                  }
                  catch
                  {
                     WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_ApplyClonedWorkspaceName Failed_NotFoundedDialogViewModel");
                  }
               }
            }
         }

         if (isCheckDialog)
            WriteLog(INFO_RUN_SUCCESS);
         else
            WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_ApplyClonedWorkspaceName Failed_NotFoundedDialogViewModel");
      }
      /// <summary>
      /// Same logic as ApplyClonedWorkspaceName, with its own log text.
      /// </summary>
      private void NewWorkspaceApply()
      {
         bool isCheckDialog = false;
         foreach (object window in Application.Current.Windows)
         {
            Type windowType = window.GetType();
            if (windowType == typeof(Dialog))
            {
               Dialog dialog = window as Dialog;
               if (dialog.DataContext is QueryNameData viewModel)
               {
                  try
                  {
                     viewModel.Apply.Execute(null);
                     isCheckDialog = true;
                  }
                  catch
                  {
                     WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_NewWorkspaceApply Failed_NotFoundedDialogViewModel");
                  }
               }
            }
         }

         if (isCheckDialog)
            WriteLog(INFO_RUN_SUCCESS);
         else
            WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_NewWorkspaceApply Failed_NotFoundedDialogViewModel");
      }


      /// <summary>
      /// Queues the new-workspace command without a parameter and returns at once; no success line
      /// is logged, and the naming dialog is filled later by NewWorkspaceSetName and confirmed by
      /// NewWorkspaceApply.
      /// </summary>
      private void NewWorkspace()
      {
         try
         {
            Task.Run(() =>
            {
               Application.Current.Dispatcher.Invoke(() =>
               {
                  MainWindow.WorkspaceBrowserViewModel.NewWorkspaceCommand.Execute(null);
               });
            });
         }
         catch (BeldeVia.Exception e)
         {
            WriteLog("[" + INFO_RUN_FAIL_EXCEPTION + "]_NewWorkspace Failed_" + e.Message);
         }
      }

      /// <summary>
      /// Rejects an empty path, a path to a missing file, or a file whose name without extension
      /// matches an existing workspace's display name, each with a PARAMETER log. Otherwise it
      /// starts the import and logs success once the call returns.
      /// </summary>
      private void ImportWorkspace(IParameter param)
      {
         Task.Run(() =>
         {
            Application.Current.Dispatcher.Invoke(() =>
            {
               var workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
               if (string.IsNullOrEmpty(param.WorkspaceTest.ImportPath))
               {
                  WriteLog("[" + INFO_RUN_FAIL_PARAM + "]_ImportPath is NULL");
                  return;
               }

               FileInfo file = new FileInfo(param.WorkspaceTest.ImportPath);
               if (!file.Exists)
               {
                  WriteLog("[" + INFO_RUN_FAIL_PARAM + "]_ImportPath is Invalid");
                  return;
               }

               bool isExisted = workspaceBrowserVm.WorkspaceList.Any(element => element.Workspace.DisplayName == Path.GetFileNameWithoutExtension(param.WorkspaceTest.ImportPath));

               if (isExisted)
               {
                  WriteLog("[" + INFO_RUN_FAIL_PARAM + "]_ImportedWorkspace already Existed");
                  return;
               }

               workspaceBrowserVm.ImportWorkspaceFromFile(param.WorkspaceTest.ImportPath);

               WriteLog(INFO_RUN_SUCCESS);
            });
         });
      }

      /// <summary>
      /// Polls the browser's own IsBusy rather than the current workspace's, unlike WaitSaving and
      /// WaitCloning.
      /// </summary>
      private async Task WaitImporting()
      {

         bool isBusy = false;
         await Task.Run(async () =>
         {
            IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
            while (true)
            {
               System.Windows.Application.Current.Dispatcher.Invoke(() =>
               {
                  isBusy = workspaceBrowserVm.IsBusy;
               });
               if (isBusy == false)
                  break;
               else
                  await Task.Delay(SleepTime);
            }
         });

      }

      /// <summary>
      /// Queues the clone command for the current workspace; it logs only when there is no current
      /// workspace, never on success.
      /// </summary>
      private void CloneWorkspace(IParameter param)
      {
         Task.Run(() =>
         {
            Application.Current.Dispatcher.Invoke(() =>
            {
               var workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
               if (workspaceBrowserVm.CurrentWorkspace == null)
               {
                  WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_CurrentWorkspace is NULL");
                  return;
               }
               workspaceBrowserVm.CloneWorkspaceCommand.Execute(workspaceBrowserVm.CurrentWorkspace);
            });
         });
      }

      /// <summary>
      /// Stores the result of CheckCreateRuntimeWorkspace into the parameter object for later
      /// steps. The value appears only after the queued dispatcher work runs, and it needs a
      /// non-empty RuntimePath even though the path is not passed to the check.
      /// </summary>
      private void CheckWorkspaceStatus(IParameter param)
      {
         Task.Run(() =>
         {
            Application.Current.Dispatcher.Invoke(() =>
            {
               var workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
               if (string.IsNullOrEmpty(param.WorkspaceTest.RuntimePath))
               {
                  WriteLog("[" + INFO_RUN_FAIL_PARAM + "]_RuntimePath is NULL");
                  return;
               }
               if (workspaceBrowserVm.CurrentWorkspace == null)
               {
                  WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_CurrentWorkspace is NULL");
                  return;
               }
               param.WorkspaceTest.CanCreateRuntimeWorkspace = workspaceBrowserVm.CheckCreateRuntimeWorkspace(workspaceBrowserVm.CurrentWorkspace);
            });
         });
      }

      /// <summary>
      /// Queues the revert command and logs success once the command has been executed; the prompt
      /// and completion are handled by CheckOkCancelForRevert and WaitReverting.
      /// </summary>
      private void RevertWorkspace()
      {
         Task.Run(() =>
         {
            Application.Current.Dispatcher.Invoke(() =>
            {
               var workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
               if (workspaceBrowserVm.CurrentWorkspace == null)
               {
                  WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_CurrentWorkspace is NULL");
                  return;
               }
               workspaceBrowserVm.RevertWorkspaceCommand.Execute(workspaceBrowserVm.CurrentWorkspace);

               WriteLog(INFO_RUN_SUCCESS);
            });
         });


      }

      /// <summary>
      /// Waits until the current workspace's item shows a rename view model, which signals that the
      /// revert prompt is up, answers it with Return, then waits until the current workspace is idle.
      /// Both loops are unbounded.
      /// </summary>
      private async Task CheckOkCancelForRevert()
      {

         bool isBusy = false;
         await Task.Run(async () =>
         {
            IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
            IRenameWorkspaceViewModel renameWorkspace;

            do
            {
               await Task.Delay(SleepTime);
               renameWorkspace = workspaceBrowserVm.WorkspaceList.FirstOrDefault(w => w.Workspace == workspaceBrowserVm.CurrentWorkspace)?.RenameWorkspace;
            }
            while (renameWorkspace == null);

            // AnswerMessageBox is retried every SleepTime until it returns true, so this loop has
            // no timeout.
            while (!AnswerMessageBox(Resources.WorkspaceCommands_Revert))
               await Task.Delay(SleepTime);

            while (true)
            {
               System.Windows.Application.Current.Dispatcher.Invoke(() =>
               {
                  isBusy = workspaceBrowserVm.CurrentWorkspace.IsBusy;
               });
               if (isBusy == false)
                  break;
               else
                  await Task.Delay(SleepTime);
            }
         });
      }

      /// <summary>
      /// Creates the runtime folder first when missing, even if the later null check then stops the
      /// step. The target is RuntimePath + "\" + DisplayName + ".vrws", so "D:\rt" with workspace
      /// "Line1" gives "D:\rt\Line1.vrws".
      /// </summary>
      private void CreateRuntimeWorkspace(IParameter param)
      {
         Task.Run(() =>
         {
            Application.Current.Dispatcher.Invoke(() =>
            {
               var workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
               if (string.IsNullOrEmpty(param.WorkspaceTest.RuntimePath))
               {
                  WriteLog("[" + INFO_RUN_FAIL_PARAM + "]_RuntimePath is NULL");
                  return;
               }

               DirectoryInfo directory = new DirectoryInfo(param.WorkspaceTest.RuntimePath);
               if (!directory.Exists)
               {
                  directory.Create();
               }

               if (workspaceBrowserVm.CurrentWorkspace == null)
               {
                  WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_CurrentWorkspace is NULL");
                  return;
               }
               // The path is joined by plain concatenation, so a RuntimePath ending in a backslash
               // produces a doubled separator.
               workspaceBrowserVm.CreateRuntimeWorkspace(workspaceBrowserVm.CurrentWorkspace, param.WorkspaceTest.RuntimePath + @"\" + workspaceBrowserVm.CurrentWorkspace.DisplayName + ".vrws");
               WriteLog(INFO_RUN_SUCCESS);
            });
         });
      }

      /// <summary>
      /// Mirrors CreateRuntimeWorkspace for export: the folder is created if missing and the file
      /// is ExportPath\DisplayName.vwsa.
      /// </summary>
      private void ExportWorkspace(IParameter param)
      {
         Task.Run(() =>
         {
            Application.Current.Dispatcher.Invoke(() =>
            {
               var workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
               if (string.IsNullOrEmpty(param.WorkspaceTest.ExportPath))
               {
                  WriteLog("[" + INFO_RUN_FAIL_PARAM + "]_ExportPath is NULL");
                  return;
               }

               DirectoryInfo directory = new DirectoryInfo(param.WorkspaceTest.ExportPath);
               if (!directory.Exists)
               {
                  directory.Create();
               }

               if (workspaceBrowserVm.CurrentWorkspace == null)
               {
                  WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_CurrentWorkspace is NULL");
                  return;
               }
               workspaceBrowserVm.ExportWorkspace(workspaceBrowserVm.CurrentWorkspace, param.WorkspaceTest.ExportPath + @"\" + workspaceBrowserVm.CurrentWorkspace.DisplayName + ".vwsa");
               WriteLog(INFO_RUN_SUCCESS);
            });
         });
      }
      /// <summary>
      /// Same polling as WaitSaving: waits on the current workspace's IsBusy, which must not be
      /// null.
      /// </summary>
      private async Task WaitCloning()
      {

         bool isBusy = false;
         await Task.Run(async () =>
         {
            IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
            while (true)
            {
               System.Windows.Application.Current.Dispatcher.Invoke(() =>
               {
                  isBusy = workspaceBrowserVm.CurrentWorkspace.IsBusy;
               });
               if (isBusy == false)
                  break;
               else
                  await Task.Delay(SleepTime);
            }
         });
      }

      /// <summary>
      /// Waits for the rename view model on the current workspace's item to go away. It then waits for the
      /// browser, not the workspace, to become idle, since the revert replaces the workspace.
      /// </summary>
      private async Task WaitReverting()
      {
         // Waits in two phases: first until no rename view model remains on the current item, then
         // until the browser reports idle.
         bool isBusy = false;
         await Task.Run(async () =>
         {
            IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;

            do
            {
               await Task.Delay(SleepTime);
            }
            while (workspaceBrowserVm.WorkspaceList.FirstOrDefault(w => w.Workspace == workspaceBrowserVm.CurrentWorkspace)?.RenameWorkspace != null);

            while (true)
            {
               System.Windows.Application.Current.Dispatcher.Invoke(() =>
               {
                  isBusy = workspaceBrowserVm.IsBusy;
               });
               if (isBusy == false)
                  break;
               else
                  await Task.Delay(SleepTime);
            }
         });
      }

      /// <summary>
      /// First waits until CanDeleteAllSessions turns true, read without the dispatcher, then waits
      /// for the current workspace to be idle; both loops are unbounded.
      /// </summary>
      private async Task WaitCreateRuntime()
      {
         bool isBusy = false;
         await Task.Run(async () =>
         {
            IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;

            do
            {
               await Task.Delay(SleepTime);
            }
            while (!workspaceBrowserVm.CurrentWorkspace.CanDeleteAllSessions);

            while (true)
            {
               System.Windows.Application.Current.Dispatcher.Invoke(() =>
               {
                  isBusy = workspaceBrowserVm.CurrentWorkspace.IsBusy;
               });
               if (isBusy == false)
                  break;
               else
                  await Task.Delay(SleepTime);
            }
         });
      }
      /// <summary>
      /// Waits until a box with the runtime-workspace title appears and answers it once, ignoring
      /// AnswerMessageBox's result, unlike the retry loop used for revert. It then waits for the
      /// current workspace to become idle.
      /// </summary>
      private async Task CheckCreateRuntimeWorkspaceMessageBox()
      {
         bool isBusy = false;
         await Task.Run(async () =>
         {
            IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
            do
            {
               await Task.Delay(SleepTime);
            }
            while (!MainWindow.CheckMessageBox(Resources.WorkspaceCommands_RuntimeWorkspaceTitle));

            AnswerMessageBox(Resources.WorkspaceCommands_RuntimeWorkspaceTitle);

            while (true)
            {
               System.Windows.Application.Current.Dispatcher.Invoke(() =>
               {
                  isBusy = workspaceBrowserVm.CurrentWorkspace.IsBusy;
               });
               if (isBusy == false)
                  break;
               else
                  await Task.Delay(SleepTime);
            }
         });
      }
      /// <summary>
      /// The first loop ends when the export command is null or CanExecute returns true for the
      /// browser view model. After that the method waits for the current workspace to become idle.
      /// </summary>
      private async Task WaitExporting()
      {
         bool isBusy = false;
         await Task.Run(async () =>
         {
            IWorkspaceBrowserViewModel workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
            do
            {
               await Task.Delay(SleepTime);
            }
            while (workspaceBrowserVm.ExportWorkspaceCommand!=null &&
                      !workspaceBrowserVm.ExportWorkspaceCommand.CanExecute(workspaceBrowserVm)) ;

            while (true)
            {
               System.Windows.Application.Current.Dispatcher.Invoke(() =>
               {
                  isBusy = workspaceBrowserVm.CurrentWorkspace.IsBusy;
               });
               if (isBusy == false)
                  break;
               else
                  await Task.Delay(SleepTime);
            }
         });
      }
      /// <summary>
      /// Queues the delete command for the current workspace and logs success once it has been
      /// executed; the confirmation box is handled by CheckMsgBoxForDelete.
      /// </summary>
      private void DeleteWorkspace()
      {
         Task.Run(() =>
         {
            Application.Current.Dispatcher.Invoke(() =>
            {
               var workspaceBrowserVm = MainWindow.WorkspaceBrowserViewModel;
               if (workspaceBrowserVm.CurrentWorkspace == null)
               {
                  WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_CurrentWorkspace is NULL");
                  return;
               }
               workspaceBrowserVm.DeleteWorkspaceCommand.Execute(workspaceBrowserVm.CurrentWorkspace);
               WriteLog(INFO_RUN_SUCCESS);
            });
         });



      }

      /// <summary>
      /// Runs synchronously on the dispatcher and checks only once. If the delete box is not yet
      /// shown, nothing is clicked, so the caller must give the box time to appear first.
      /// </summary>
      private void CheckMsgBoxForDelete()
      {
         Application.Current.Dispatcher.Invoke(() =>
         {
            if (MainWindow.CheckMessageBox(Resources.WorkspaceCommands_Delete))
            {
               MainWindow.ClickOnce(GetCenterOfScreen());
               MainWindow.ClickOnce(GetCenterOfScreen());
               MainWindow.InputKey(Keys.Return);
            }
         });
      }
   }


}
