using AutomaticTest.Interface;
using AutomaticTest.Helper;
using ISample = AutomaticTest.Interface.ISample;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using BeldeVia;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.Training.GUI;
using BeldeVia.UI;
using Application = System.Windows.Application;
using Point = BeldeVia.Point;
using Size = BeldeVia.Size;
using ITool = BeldeVia.Training.ITool;
using IManualRegionOfInterest = BeldeVia.Training.IManualRegionOfInterest;

namespace AutomaticTest.Core
{
    public partial class CodedUITest : ICodedUITest
    {
        #region Action
        /// <summary>
        /// Clicked Delete Button and wait until the workspace browser is no longer busy
        /// </summary>
        /// <returns></returns>
        private async Task WaitDeleting()
        {
            // Despite its name, this local is the exit flag of the loop below: it becomes true
            // once the workspace browser reports that it is no longer busy.
            bool _isBusy = false;
            await Task.Run(async () =>
            {
                // The method returns only after IsBusy has been seen false; each pass first waits
                // one SleepTime, so at least one delay always elapses before the first check.
                while (!_isBusy)
                {
                    await Task.Delay(SleepTime);
                    // The view model belongs to the UI thread, so IsBusy is read through the
                    // dispatcher, while the delay itself runs on the thread-pool task and does not
                    // block the UI.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        _isBusy = !MainWindow.WorkspaceBrowserViewModel.IsBusy;
                    });
                }
            });
        }

        /// <summary>
        /// Edit the selected tool.
        /// Then editing window will show
        /// </summary>
        /// <returns></returns>
        private void EditROI()
        {
            // Invoke is synchronous, so EditROI returns only after the command has run (or a check
            // has failed) on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                IViewerViewModel viewViewModel = MainWindow.ViewerViewModel;
                if (viewViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_EditROI Failed_ViewrViewModel is Null");
                    return;
                }

                // Only a viewer that also implements IToolViewerViewModel exposes the EditROI
                // command; any other viewer type is logged as a failure and nothing is executed.
                IToolViewerViewModel toolViewerViewModel = viewViewModel as IToolViewerViewModel;
                if (toolViewerViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_EditROI Failed_TooViewerViewModel is Null");
                    return;
                }

                toolViewerViewModel.EditROI.Execute(null);
                WriteLog(INFO_RUN_SUCCESS);
            });
        }

        /// <summary>
        /// Set ROI at the tool
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private void SetROI(IParameter param)
        {
            // All reads and writes of the ROI parameters happen on the UI thread, and the caller
            // blocks until they are done.
            Application.Current.Dispatcher.Invoke(() =>
            {
                IViewerViewModel viewViewModel = MainWindow.ViewerViewModel;
                if (viewViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SetROI Failed_ViewrViewModel is Null");
                    return;
                }

                IToolViewerViewModel toolViewerViewModel = viewViewModel as IToolViewerViewModel;
                if (toolViewerViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SetROI Failed_TooViewerViewModel is Null");
                    return;
                }

                // The editor view model must already exist, so an ROI can only be set while
                // editing is open.
                IEditorViewModel editViewModel = toolViewerViewModel.EditorViewModel;
                if (editViewModel != null)
                {
                    // Only a manual ROI carries editable Parameters; any other RegionOfInterest
                    // implementation is logged as a failure.
                    var manualRegionOfInterest = toolViewerViewModel.Tool.RegionOfInterest as IManualRegionOfInterest;
                    if (manualRegionOfInterest != null)
                    {
                        var manualRegionOfInterestParameters = manualRegionOfInterest.Parameters;
                        if (manualRegionOfInterestParameters != null)
                        {
                            // When neither unit flag is set, the units switch to Percent and the
                            // offset and size stay as they are.
                            if (!param.RoiTest.IsPixel && !param.RoiTest.IsPercent)
                            {
                                manualRegionOfInterestParameters.Units = UnitsMode.Percent;
                            }
                            else
                            {
                                // Pixel wins when both flags are set: IsPixel=true with
                                // IsPercent=true selects UnitsMode.Pixel.
                                manualRegionOfInterestParameters.Units = param.RoiTest.IsPixel ? UnitsMode.Pixel : UnitsMode.Percent;
                                // All four values at zero means "keep the current rectangle and
                                // change only the units". For example, offset (0,0) with size
                                // (0,0) leaves the region alone, while offset (0,0) with size
                                // (50,40) replaces it.
                                if (param.RoiTest.OffsetX != 0 || param.RoiTest.OffsetY != 0 || param.RoiTest.AreaWidth != 0 || param.RoiTest.AreaHeight != 0)
                                {
                                    // Offset and Size are always replaced together, so a nonzero
                                    // size with a zero offset also moves the region to (0,0).
                                    manualRegionOfInterestParameters.Offset = new Point(param.RoiTest.OffsetX, param.RoiTest.OffsetY);
                                    manualRegionOfInterestParameters.Size = new Size(param.RoiTest.AreaWidth, param.RoiTest.AreaHeight);
                                }
                            }
                            // Success is logged even when only the units changed.
                            WriteLog(INFO_RUN_SUCCESS);
                        }
                        else
                        {
                            WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SetROI Failed_IManualRegionOfInterestParameters is Null");
                        }
                    }
                    else
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SetROI Failed_IManualRegionOfInterest is Null");
                    }
                }
                else
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_EditROI Failed_EditorViewModel is Null");
                }                
            });
        }

        /// <summary>
        /// Apply ROI and wait for applyinng ROI finish
        /// </summary>
        /// <returns></returns>
        private async Task ApplyROI()
        {
            // These are filled inside the dispatcher callback and used after the wait: tool as the
            // messenger token, and editViewModel to close the editor.
            ITool tool = null;
            IEditorViewModel editViewModel = null;
            Application.Current.Dispatcher.Invoke(() =>
            {
                IToolChainViewModel toolChainViewModel = MainWindow.ToolChainViewModel;
                // Each early failure below sets isBusy to true so that the polling loop after this
                // block ends at once instead of waiting for a message that never comes.
                if (toolChainViewModel == null || toolChainViewModel.SelectedToolPillViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ApplyROI Failed_ToolChainViewModel is Null or SelectedToolPillViewModel is Null");
                    isBusy = true;
                    return;
                }

                tool = toolChainViewModel.SelectedToolPillViewModel.Tool;

                // The handler is registered with the tool as token, so only
                // SelectedViewROIChangedMessage sent with that token reaches it. Registration
                // happens before Apply is executed, so a message raised during Apply is not
                // missed.
                Messenger.Default.Register<SelectedViewROIChangedMessage>(this, tool,
                    delegate (SelectedViewROIChangedMessage m)
                    {
                        // This toggles rather than sets: from false, the first message ends the
                        // wait, but a second message arriving before the loop checks the flag
                        // would turn it back to false.
                        isBusy = !isBusy;
                    });

                // A return from here on leaves only this lambda; the method still waits,
                // unregisters, closes the editor and logs success afterwards.
                IViewerViewModel viewViewModel = MainWindow.ViewerViewModel;
                if (viewViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ApplyROI Failed_ViewerViewModel is Null");
                    isBusy = true;
                    return;
                }

                IToolViewerViewModel toolViewerViewModel = viewViewModel as IToolViewerViewModel;
                if (toolViewerViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ApplyROI Failed_IToolViewerViewModel is Null");
                    isBusy = true;
                    return;
                }

                editViewModel = toolViewerViewModel.EditorViewModel;
                if (editViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ApplyROI Failed_EditorViewModel is Null");
                    isBusy = true;
                    return;
                }

                // Apply is started here, and its completion is detected through the ROI-changed
                // message registered above.
                editViewModel.Apply.Execute(null);
            });

            // The flag is polled every SleepTime on a background task, so the UI thread stays free
            // to process Apply and to send the message.
            await Task.Run(async () =>
            {
                // Wating for apply ROI finish.
                while (!isBusy)
                {
                    await Task.Delay(SleepTime);
                }
            });

            // The flag is reset so that the next ApplyROI again starts from false; otherwise its
            // wait would end immediately.
            isBusy = false;
            // The handler is removed with the same recipient and token used to register it.
            Messenger.Default.Unregister<SelectedViewROIChangedMessage>(this, tool);
            WriteLog(INFO_RUN_SUCCESS);

            // The editor is closed after the apply has finished; the null-conditional covers the
            // failure paths where no editor was found.
            Application.Current.Dispatcher.Invoke(() =>
            {
                editViewModel?.Close.Execute(null);
            });
            // This and the log above are written on every path, including after a failure has
            // already been logged inside the dispatcher callback.
            WriteLog(INFO_RUN_SUCCESS);
        }
        #endregion

        #region Rename Images
        /// <summary>
        /// Click Rename Button for open dialog to set renaming rules.
        /// </summary>
        private void ShowRenameImages()
        {
            // The task is not awaited, so the caller moves on while the dispatcher runs the
            // command; if the command blocks, for example by showing a dialog modally, only this
            // background task waits.
            Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MainWindow.DatabaseExplorerViewModel == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ShowRenameImages Failed_DatabaseExplorerViewModel is Null");
                        return;
                    }

                    // CanExecute is checked first, and a disabled command is logged as a failure
                    // instead of being executed.
                    if (MainWindow.DatabaseExplorerViewModel.RenameSamples.CanExecute(null))
                    {
                        MainWindow.DatabaseExplorerViewModel.RenameSamples.Execute(null);
                        WriteLog(INFO_RUN_SUCCESS);
                    }
                    else
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ShowRenameImages Failed_RenameSamples Cannot Execute");
                    }
                });
            });
        }

        /// <summary>
        /// Set rename rules before apply rename images.
        /// </summary>
        /// <param name="param"></param>
        private void SetRulesForRenameImages(IParameter param)
        {
            // This flag carries the result out of the dispatcher callback, which cannot return a
            // value to this method directly.
            bool isSuccess = false;
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Every open window is scanned, and every Dialog whose DataContext is
                // RenameImagesData gets the same rules.
                foreach (Object win in Application.Current.Windows)
                {
                    // The exact-type comparison skips windows whose type derives from Dialog.
                    if (win.GetType() == typeof(Dialog))
                    {
                        var dialog = win as Dialog;
                        var data = dialog.DataContext as RenameImagesData;
                        if (data != null)
                        {
                            data.Prefix = param.RenameImagesTest.Prefix;
                            // PropertyChanged is raised by hand so that the controls bound to the
                            // dialog show the new prefix.
                            data.RaisePropertyChanged("Prefix");

                            // The three mode checks run in order and the last true one wins:
                            // IsOrigin=true with IsShuffled=true ends as RandomIndex. If none is
                            // true, AppendMode keeps its current value.
                            if (param.RenameImagesTest.IsOrigin)
                            {
                                data.AppendMode = RenameMode.OldFilename;
                            }

                            if (param.RenameImagesTest.IsRunningIndex)
                            {
                                data.AppendMode = RenameMode.Index;
                            }

                            if (param.RenameImagesTest.IsShuffled)
                            {
                                data.AppendMode = RenameMode.RandomIndex;
                            }
                            data.RaisePropertyChanged("AppendMode");

                            isSuccess = true;
                        }
                    }
                }
            });

            if (isSuccess)
            {
                WriteLog($"{INFO_RUN_SUCCESS}");
            }
            else
            {
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SetRulesForRenameImages Failed_RenameImagesData is Null");
            }
        }

        /// <summary>
        /// Apply rename images
        /// </summary>
        /// <returns></returns>
        private async Task ApplyRenameImages()
        {
            bool isSuccess = false;
            // Task.Run wraps a synchronous dispatcher call, so the await finishes once Apply has
            // been executed on every matching dialog.
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (Object win in Application.Current.Windows)
                    {
                        if (win.GetType() == typeof(Dialog))
                        {
                            var dialog = win as Dialog;
                            var data = dialog.DataContext as RenameImagesData;
                            if (data != null)
                            {
                                data.Apply.Execute(null);
                                isSuccess = true;
                            }
                        }
                    }
                });
            });

            if (isSuccess)
            {
                WriteLog($"{INFO_RUN_SUCCESS}");
            }
            else
            {
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ApplyRenameImages Failed_RenameImagesData is Null");
            }
        }
        #endregion

        #region Images
        /// <summary>
        /// Add images
        /// </summary>
        /// <param name="param"></param>
        private async Task AddImages(IParameter param)
        {
            // This view model is read on the calling thread before any dispatcher work; if it is
            // null, nothing is registered and nothing is awaited.
            IDatabaseExplorerViewModel databaseExplorerTest = MainWindow.DatabaseExplorerViewModel;
            if (databaseExplorerTest == null)
            {
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_AddImages Failed_DatabaseExplorerViewModel is Null");
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                // The handler is registered without a token before the add starts, so the first
                // RemoveFromStatusBarMessage of any origin marks the add as complete.
                Messenger.Default.Register<RemoveFromStatusBarMessage>(this,
                    delegate (RemoveFromStatusBarMessage m)
                    {
                        addImagesCompleted = true;
                    });

                // The file and folder options are independent; when both are set, two adds are
                // started, and the wait below ends on the first completion message.
                if (param.AddImagesTest.IsUsingFiles)
                {
                    if (param.AddImagesTest.Files != null)
                    {
                        databaseExplorerTest.AddImagesFromFiles(param.AddImagesTest.Files);
                    }
                    else
                    {
                        // A null file list sets the flag directly, so the wait below does not
                        // depend on a message that nothing will send.
                        addImagesCompleted = true;
                    }
                }

                if (param.AddImagesTest.IsUsingFolder)
                {
                    // GetFiles and GetDirectories without arguments are not recursive: top-level
                    // file paths and the paths of direct subfolders are passed as they are, and
                    // the subfolders' contents are not listed here. A missing folder makes
                    // GetFiles throw inside Invoke.
                    DirectoryInfo serRoot = new DirectoryInfo(param.AddImagesTest.ImagesFolder);
                    var files = new List<string>();

                    foreach (var file in serRoot.GetFiles())
                    {
                        files.Add(file.FullName);
                    }

                    foreach (var fileDir in serRoot.GetDirectories())
                    {
                        files.Add(fileDir.FullName);
                    }
                    databaseExplorerTest.AddImagesFromFiles(files);
                }
            });

            // If neither option is set, no add is started and this wait ends only when some
            // RemoveFromStatusBarMessage is sent.
            await Task.Run(async () =>
            {
                // Waiting for adding images finish.
                while (!addImagesCompleted)
                {
                    await Task.Delay(SleepTime);
                }
            });

            // This removes every RemoveFromStatusBarMessage registration held by this recipient,
            // and the flag is then reset for the next call.
            Messenger.Default.Unregister<RemoveFromStatusBarMessage>(this);
            addImagesCompleted = false;
            WriteLog(INFO_RUN_SUCCESS);
        }
        #endregion

        /// <summary>
        /// Confirm the updating database explorer message box
        /// </summary>
        private void CheckUpdateFilter()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Nothing happens unless the message box with the UpdatingDatabaseExplorer
                // resource text is showing. When it is, the screen centre is clicked twice and
                // Enter is sent.
                if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.UpdatingDatabaseExplorer))
                {
                    MainWindow.ClickOnce(GetCenterOfScreen());
                    MainWindow.ClickOnce(GetCenterOfScreen());
                    MainWindow.InputKey(Keys.Enter);
                }
            });
        }

        /// <summary>
        /// Set filter of images
        /// </summary>
        /// <param name="param"></param>
        private void FilterCommand(IParameter param)
        {
            // The task is not awaited, so the filter may not be applied yet when FilterCommand
            // returns.
            Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IDatabaseExplorerViewModel databaseExplorerTest = MainWindow.DatabaseExplorerViewModel;
                    if (databaseExplorerTest == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_FilterCommand Failed_DatabaseExplorerViewModel is Null");
                        return;
                    }

                    // A null or empty filter is rejected, and the current filter stays unchanged.
                    if (string.IsNullOrEmpty(param.Filter))
                    {
                        WriteLog($"[INFO_RUN_FAIL_PARAMETER]_FilterCommand Failed_param.Filter is Null");
                        return;
                    }

                    // The same text is passed as the first two Filter arguments, with an empty
                    // third argument and true.
                    databaseExplorerTest.Filter = new Filter(param.Filter, param.Filter, "", true);
                    WriteLog(INFO_RUN_SUCCESS);
                });
            });
        }

        /// <summary>
        /// Determine whether to have any items in ToolChainViewModel
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="caller"></param>
        /// <returns></returns>
        private bool IsValidToolInstance(IToolChainViewModel viewModel, [CallerMemberName] string caller = null)
        {
            // CallerMemberName fills caller with the invoking method's name, so the log entry
            // names the step that failed.
            if (viewModel == null)
            {
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_{caller}_ToolChainViewModel is Null");
                return false;
            }

            // A chain counts as usable only when both Stream and its Tools collection exist; the
            // chain may still hold no tools.
            if (viewModel.Stream == null || viewModel.Stream.Tools == null)
            {
                WriteLog($"[{INFO_RUN_FAIL_INVALID_TOOL_INSTANCE}]_{caller}_Stream or Tool is Null");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects the names of the top-level stream tools only, not their children, and returns
        /// an empty list when the chain, the stream or the tool list is missing. Calling it from
        /// the UI thread works because Dispatcher.Invoke runs the callback inline on its own
        /// thread.
        /// </summary>
        private List<string> SetTools()
        {
            var tools = new List<string>();
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (MainWindow.ToolChainViewModel != null && MainWindow.ToolChainViewModel.Stream != null && MainWindow.ToolChainViewModel.Stream.Tools != null)
                {
                    foreach (ITool tool in MainWindow.ToolChainViewModel.Stream.Tools)
                    {
                        tools.Add(tool.Name);
                    }
                }
            });

            return tools;
        }

        /// <summary>
        /// Find tool name in ToolChainViewModel and return the tool
        /// </summary>
        /// <param name="param"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private ITool FindTool(IParameter param, IToolList list = null)
        {
            // Both names are required; if either is empty the search returns null right away, even
            // when only ToolName is missing.
            if (string.IsNullOrEmpty(param.ToolChainTest.UpperToolName) || string.IsNullOrEmpty(param.ToolChainTest.ToolName))
            {
                return null;
            }

            // The chain is validated again on every recursive call, so a missing chain logs once
            // per level.
            IToolChainViewModel toolChainViewModel = MainWindow.ToolChainViewModel;
            if (!IsValidToolInstance(toolChainViewModel))
            {
                return null;
            }

            // A null list starts the search at the stream's top-level tools, and a non-null list
            // is a child list passed in by a recursive call.
            if (list == null)
            {
                // A direct match at this level returns straight away through the name indexer.
                if (toolChainViewModel.Stream.Tools.Any(element => element.Name == param.ToolChainTest.UpperToolName))
                {
                    return toolChainViewModel.Stream.Tools[param.ToolChainTest.UpperToolName];
                }

                // Depth-first search: a match found under any child list is stored in
                // _selectedUpperTool, and a later match under a later sibling overwrites an
                // earlier one. For a stream A with child B, and B with child C, searching "C"
                // finds it in B's list and returns C up through both levels.
                foreach (ITool tool in toolChainViewModel.Stream.Tools)
                {
                    if (tool.Children != null)
                    {
                        ITool t = FindTool(param, tool.Children);
                        if (t != null)
                        {
                            _selectedUpperTool = t;
                        }
                    }
                }
            }
            else
            {
                if (list.Any(element => element.Name == param.ToolChainTest.UpperToolName))
                {
                    return list[param.ToolChainTest.UpperToolName];
                }

                foreach (ITool tool in list)
                {
                    if (tool.Children != null)
                    {
                        ITool t = FindTool(param, tool.Children);
                        if (t != null)
                        {
                            _selectedUpperTool = t;
                        }
                    }
                }
            }

            // When nothing matched at this level, the result is whatever _selectedUpperTool holds,
            // which SelectToolForToolChain sets back to null after a successful selection.
            return _selectedUpperTool;
        }
        #region ToolChain

        /// <summary>
        /// Show tool view in ToolChainViewModel
        /// </summary>
        /// <param name="param"></param>
        private void SelectToolForToolChain(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                IToolChainViewModel toolChainViewModel = MainWindow.ToolChainViewModel;
                // The step stops early when there is no chain, or when no upper tool name is given
                // and no tool pill is selected.
                if (toolChainViewModel == null || (string.IsNullOrEmpty(param.ToolChainTest.UpperToolName) && toolChainViewModel.SelectedToolPillViewModel == null))
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SelectToolForToolChain Failed_Objects are Null");
                    return;
                }

                ITool upperTool = FindTool(param, null);
                if (upperTool == null)
                {
                    WriteLog($"[INFO_RUN_FAIL_PARAMETER]_SelectToolForToolChain Failed_UpperTool is Null");
                    return;
                }

                if (string.IsNullOrEmpty(param.ToolChainTest.ToolName))
                {
                    // With no tool name, the first child whose type value equals ToolType is
                    // chosen, compared directly without the +1 used by SelectTool and CreateTool.
                    ITool tool = upperTool.Children.FirstOrDefault(element => (int)element.Type == param.ToolChainTest.ToolType);
                    if (tool == null)
                    {
                        WriteLog($"[INFO_RUN_FAIL_PARAMETER]_SelectToolForToolChain Failed_Tool is Null");
                        return;
                    }

                    toolChainViewModel.Tool = tool;
                }
                else
                {
                    // The name is checked with Any before the indexer is used, so an unknown name
                    // is logged instead of being looked up.
                    if (!upperTool.Children.Any(element => element.Name == param.ToolChainTest.ToolName))
                    {
                        WriteLog($"[INFO_RUN_FAIL_PARAMETER]_SelectToolForToolChain Failed_param.Filter is Null");
                        return;
                    }
                    ITool tool = upperTool.Children[param.ToolChainTest.ToolName];
                    toolChainViewModel.Tool = tool;
                }

                // Clears the result left by FindTool so that a later search does not start from
                // this match.
                _selectedUpperTool = null;
            });
            // Written after Invoke on every path, including after a failure logged inside the
            // callback.
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Select tool in ToolChainViewModel
        /// </summary>
        /// <param name="param"></param>
        private void SelectTool(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                IToolChainViewModel toolChainViewModel = MainWindow.ToolChainViewModel;
                if (!IsValidToolInstance(toolChainViewModel))
                {
                    return;
                }

                // With no name, the type is matched with a +1 offset: SelectedToolType 0 matches
                // the tool whose enum value is 1.
                if (string.IsNullOrEmpty(param.ToolTest.SelectedToolName))
                {
                    // Only use ToolType
                    ITool tool = toolChainViewModel.Stream.Tools.FirstOrDefault(element => (int)element.Type == param.ToolTest.SelectedToolType + 1);
                    if (tool == null)
                    {
                        WriteLog($"[INFO_RUN_FAIL_PARAMETER]_SelectTool Failed_Tool is Null");
                        return;
                    }

                    toolChainViewModel.Tool = tool;
                }
                else
                {
                    // Find a tool with name.
                    if (!toolChainViewModel.Stream.Tools.Any(element => element.Name == param.ToolTest.SelectedToolName))
                    {
                        WriteLog($"[INFO_RUN_FAIL_PARAMETER]_SelectTool Failed_No Tool in Stream");
                        return;
                    }

                    // The name was checked with Any first. The catch covers a BeldeVia.Exception
                    // thrown by the indexer itself.
                    try
                    {
                        ITool tool = toolChainViewModel.Stream.Tools[param.ToolTest.SelectedToolName];
                        if (tool == null)
                        {
                            WriteLog($"[INFO_RUN_FAIL_PARAMETER]_SelectTool Failed_No Tool in Stream");
                            return;
                        }
                        toolChainViewModel.Tool = tool;
                    }
                    catch (BeldeVia.Exception exception)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_EXCEPTION}]_" + exception.Message);
                    }
                }
            });
            // Written after Invoke on every path, including after a failure or a caught exception
            // inside the callback.
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Remove selected tool
        /// </summary>
        /// <param name="param"></param>
        private void SelectToolForRemove(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                IToolChainViewModel toolChainViewModel = MainWindow.ToolChainViewModel;
                if (!IsValidToolInstance(toolChainViewModel))
                {
                    return;
                }

                // RemoveToolType is compared without the +1 offset used by SelectTool.
                if (string.IsNullOrEmpty(param.ToolTest.RemoveToolName))
                {
                    // Only use ToolType
                    ITool tool = toolChainViewModel.Stream.Tools.FirstOrDefault(element => (int)element.Type == param.ToolTest.RemoveToolType);
                    if (tool == null)
                    {
                        WriteLog($"[INFO_RUN_FAIL_PARAMETER]_SelectToolForRemove Failed_Tool is Null");
                        return;
                    }
                    // This only makes the tool the chain's current Tool; the removal itself is not
                    // done here.
                    toolChainViewModel.Tool = tool;
                }
                else
                {
                    // Find a tool with name.
                    if (!toolChainViewModel.Stream.Tools.Any(element => element.Name == param.ToolTest.RemoveToolName))
                    {
                        WriteLog($"[INFO_RUN_FAIL_PARAMETER]_SelectToolForRemove Failed_No Tool in Stream");
                        return;
                    }

                    try
                    {
                        ITool tool = toolChainViewModel.Stream.Tools[param.ToolTest.RemoveToolName];
                        if (tool == null)
                        {
                            WriteLog($"[INFO_RUN_FAIL_PARAMETER]_SelectToolForRemove Failed_No Tool in Stream");
                            return;
                        }
                        toolChainViewModel.Tool = tool;
                    }
                    catch (BeldeVia.Exception exception)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_EXCEPTION}]_" + exception.Message);
                    }
                }
            });
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Select tool in NewToolSelectViewModel using name or tool-type
        /// If a name is null we don't have to set a name.
        /// It will be generated.
        /// </summary>
        /// <param name="param"></param>
        private void SelectAddTool(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // A missing name is generated from the number of top-level tools and written back
                // into param so that SetInfoTool can use it: with 3 tools the name becomes
                // "AutoTest_Tool_4".
                if (string.IsNullOrEmpty(param.ToolTest.ToolName))
                {
                    var tools = SetTools();
                    param.ToolTest.ToolName = $"AutoTest_Tool_{tools.Count + 1}";
                }

                IToolChainViewModel toolChainViewModel = MainWindow.ToolChainViewModel;

                // The null-conditional covers a missing chain, which then takes the same failure
                // path as a missing stream pill.
                IToolChainStreamPillViewModel streakViewModel = toolChainViewModel?.StreamPillViewModel;
                if (streakViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SelectAddTool Failed_StreamPillViewModel is Null");
                    return;
                }
                // Runs the stream pill's add command, which is expected to make
                // NewToolSelectViewModel available to SetInfoTool and CreateTool.
                streakViewModel?.AddToolCommand.Execute(null);
                WriteLog(INFO_RUN_SUCCESS);
            });
        }

        /// <summary>
        /// Set information before create tool
        /// </summary>
        /// <param name="param"></param>
        private void SetInfoTool(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                IToolChainViewModel toolChainViewModel = MainWindow.ToolChainViewModel;

                // Only the name is set here; the tool is created later by CreateTool.
                INewToolSelectViewModel model = toolChainViewModel?.NewToolSelectViewModel;
                if (model != null)
                {
                    model.NewToolName = param.ToolTest.ToolName;
                }
                else
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SetInfoTool Failed_NewToolSelectViewModel is Null");
                    return;
                }
                WriteLog(INFO_RUN_SUCCESS);
            });
        }

        /// <summary>
        /// Create tool in ToolChainViewModel
        /// </summary>
        /// <param name="param"></param>
        private void CreateTool(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                IToolChainViewModel toolChainViewModel = MainWindow.ToolChainViewModel;
                // These are dereferenced without null checks, so a missing view model surfaces as
                // an exception from Invoke rather than as a log entry.
                INewToolSelectViewModel model = toolChainViewModel.NewToolSelectViewModel;
                IEnumerable<IAvailableToolViewModel> models = model.AvailableTools;

                // ToolType is one less than the enum value. The available-tool list is searched by
                // the mapped type, so GreenLegacy is created from the GreenStandard entry and RedLegacy from
                // the RedStandard entry.
                ToolType tempToolType = (ToolType)param.ToolTest.ToolType + 1;

                // Only the two legacy types are remapped to their standard entries; every other
                // value keeps the +1 mapping set above.
                switch ((ToolType)param.ToolTest.ToolType + 1)
                {
                    case ToolType.GreenLegacy:
                        tempToolType = ToolType.GreenStandard;
                        break;
                    case ToolType.RedLegacy:
                        tempToolType = ToolType.RedStandard;
                        break;

                }
                // The first available tool of the mapped type is used, and no entry of that type
                // is logged as a parameter failure.
                IAvailableToolViewModel selectTool = models.FirstOrDefault(element => element.ToolType == tempToolType);
                if (selectTool == null)
                {
                    WriteLog($"[INFO_RUN_FAIL_PARAMETER]_CreateTool Failed_AvailableTool is Null");
                    return;
                }
                // The command receives the mapped type as its parameter, and no success is logged
                // by this step.
                selectTool.AddToolCommand.Execute(tempToolType);
            });
        }

        /// <summary>
        /// Select a tool from tool list
        /// </summary>
        /// <returns></returns>
        private async Task ChangeToolType(IParameter param)
        {
            // Awaiting Task.Run around a synchronous Invoke makes the caller wait until the mode
            // has been set on the UI thread.
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Only GreenStandard and RedLegacy have a mode to set. Each one needs its own parameters
                    // view model type, and any other type does nothing and logs nothing.
                    if (param.ToolTest.ToolType + 1 == (int)ToolType.GreenStandard)
                    {
                        // The green branch needs the parameters view model to be the green
                        // high-detail type, so the wrong type is logged like a missing one.
                        var parametersViewModel = MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;
                        if (parametersViewModel == null)
                        {
                            WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ChangeToolType_ToolParametersViewModel is Null");
                            return;
                        }

                        // If no mode entry has the value GreenStandard, FirstOrDefault yields null
                        // and the selected mode is set to null.
                        var setNode = parametersViewModel.ToolParameterModes.FirstOrDefault(element => element.Value == ToolType.GreenStandard);

                        parametersViewModel.SelectedToolParameterMode = setNode;
                    }
                    else if (param.ToolTest.ToolType + 1 == (int)ToolType.RedLegacy)
                    {
                        // The red branch likewise needs the red high-detail view model, so the
                        // wrong type is logged like a missing one.
                        var parametersViewModel = MainWindow.ToolParametersViewModel as ToolParametersHighDetailRedViewModel;
                        if (parametersViewModel == null)
                        {
                            WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ChangeToolType_ToolParametersViewModel is Null");
                            return;
                        }

                        // The RedLegacy entry is picked the same way, so a missing entry also
                        // leaves the selected mode null; neither branch logs success.
                        var setNode = parametersViewModel.ToolParameterModes.FirstOrDefault(element => element.Value == ToolType.RedLegacy);

                        parametersViewModel.SelectedToolParameterMode = setNode;
                    }
                });
            });
        }
        #endregion
    }
}
