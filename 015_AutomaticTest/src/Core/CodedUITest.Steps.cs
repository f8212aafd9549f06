/*
 * Drives the running training application as scripted test steps: each method finds a view model,
 * window or control under the main window or an open dialog, then runs its commands or sets
 * properties from the IParameter test data, and many steps write a result code through WriteLog.
 * Work on WPF objects is sent to the UI thread with Application.Current.Dispatcher.Invoke, and
 * several steps start that work on a background task and return without waiting for it. Train and
 * Process share the isBusy field with a Messenger handler for tool status messages, and they poll
 * that field every SleepTime milliseconds. The model-editor steps share _nodeIndex, _selectedNode,
 * _layoutIndex and _selectedLayout, so a node or layout model is created first, which resets its
 * index, and then select and move steps alternate, each move advancing to the next parameter
 * entry. Message box checks, clicks and key presses go through MainWindow helpers at screen
 * coordinates computed from control positions.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AutomaticTest.Helper;
using AutomaticTest.Interface;
using BeldeVia;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;
using BeldeVia.UI.SuaResize;
using GalaSoft.MvvmLight.Messaging;
using Application = System.Windows.Application;
using Keys = System.Windows.Forms.Keys;
using Point = BeldeVia.Point;
using Size = BeldeVia.Size;
using ITool = BeldeVia.Training.ITool;
using BlueViewControl = BeldeVia.Training.UI.BlueViewControl;
using IBlueViewOverlayViewModel = BeldeVia.Training.UI.ViewModels.IBlueViewOverlayViewModel;

namespace AutomaticTest.Core
{
    /// <summary>
    /// Steps moved from the older runner copy: train and process, sets, model editor nodes and layouts, red modes,
    /// region editing, blue features, regex and string models, resize.
    /// </summary>
    public partial class CodedUITest
    {
        //Check ROI
        private void CheckROIForMsgBox()
        {
            // Reads the tool chain of the main window; without a selected tool pill there is no
            // tool name to search for, so the step logs that it did not work and returns.
            var selectedToolPillViewModel = MainWindow.ToolChainViewModel;

            if (selectedToolPillViewModel == null || selectedToolPillViewModel.SelectedToolPillViewModel == null)
            {
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_CheckROIForMsgBox");
                isBusy = true;
                return;
            }

            var tool = selectedToolPillViewModel.SelectedToolPillViewModel.Tool;

            // The message text includes the selected tool's name, so for a tool named X the box
            // searched for reads Processing Tool 'X'.
            if (MainWindow.CheckMessageBox($"Processing Tool '{tool.Name}'"))
            {
                // A box that is found is dismissed with a click at the screen center followed by
                // Return, and its presence counts as a failed check; no box counts as success.
                MainWindow.ClickOnce(GetCenterOfScreen());
                MainWindow.InputKey(Keys.Return);
                WriteLog(INFO_CHECK_FAIL);
                return;
            }

            WriteLog(INFO_CHECK_SUCCESS);
        }

        //Train Test
        private async Task Train(IParameter param)
        {
            // Declared outside the dispatcher lambda so the tool captured on the UI thread can
            // still be used afterwards to unregister the status handler.
            ITool tool = null;

            // Invoke is synchronous, so the handler is registered and the train command issued
            // before any waiting starts; the handler is registered before the command runs, so a
            // status message sent as soon as training begins still reaches it.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var selectedToolPillViewModel = MainWindow.ToolChainViewModel;
                                      
                if (selectedToolPillViewModel == null || selectedToolPillViewModel.SelectedToolPillViewModel == null)
                {
                    // With no selected tool pill nothing is trained; setting isBusy to true makes
                    // the completion wait below end at once instead of polling forever.
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_Train");
                    isBusy = true;
                    return;
                }
                
                tool = selectedToolPillViewModel.SelectedToolPillViewModel.Tool;

                // The tool is the token, so only status messages sent with that tool reach this
                // handler; isBusy turns true on any status other than Busy, and that is the
                // condition both wait loops below look for.
                Messenger.Default.Register<ToolStatusChangedMessage>(this, tool, m => isBusy = m.Status != ToolStatusChangedMessage.TaskStatus.Busy, false);

                selectedToolPillViewModel.SelectedToolPillViewModel.TrainToolCommand.Execute(null);
            });

            // Completion mode polls on a pool thread every SleepTime milliseconds until the
            // handler has seen a non-busy status, with no time limit.
            if (param.TrainTest.IsCompletedTrain)
            {
                await Task.Run(async () =>
                {
                    while (!isBusy)
                    {
                        await Task.Delay(SleepTime);
                    }
                });
            }
            else if (param.TrainTest.IsWaitMinutesTrain)
            {
                // Time-limited mode treats WaitTime as minutes, so a WaitTime of 2 allows 120000
                // ms; the loop ends early if the tool reports a non-busy status first.
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                await Task.Run(async () =>
                {
                    while (stopwatch.ElapsedMilliseconds < param.TrainTest.WaitTime * 60000)
                    {
                        await Task.Delay(SleepTime);
                        if (isBusy)
                        {
                            break;
                        }
                    }
                });

                stopwatch.Stop();

                // The abort is dispatched from a background task that is not awaited, so it is
                // sent whether training finished or time ran out, and the method goes on without
                // waiting for it.
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MainWindow.ToolChainViewModel.SelectedToolPillViewModel.AbortToolCommand.Execute(null);
                    });
                });
            }

            // Resets the shared flag for the next waiting step; when neither wait option is set,
            // this runs right after the train command was issued.
            isBusy = false;

            // Removes the handler registered under the same tool token, so later status messages
            // no longer change isBusy.
            Messenger.Default.Unregister<ToolStatusChangedMessage>(this, tool);
        }

        //Process Test
        private async Task Process(IParameter param)
        {
            // Same pattern as Train: register a status handler for the selected tool, run its
            // process command on the UI thread, then poll isBusy.
            ITool tool = null;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var selectedToolPillViewModel = MainWindow.ToolChainViewModel;

                if (selectedToolPillViewModel == null || selectedToolPillViewModel.SelectedToolPillViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_Process");
                    isBusy = true;
                    return;
                }

                tool = selectedToolPillViewModel.SelectedToolPillViewModel.Tool;

                Messenger.Default.Register<ToolStatusChangedMessage>(this, tool, m => isBusy = m.Status != ToolStatusChangedMessage.TaskStatus.Busy, false);

                selectedToolPillViewModel.SelectedToolPillViewModel.ProcessToolCommand.Execute(null);
            });

            // Always waits for completion, with no time limit and no abort, until a non-busy
            // status arrives or the early exit above has set the flag.
            await Task.Run(async () =>
            {
                while (!isBusy )
                {
                    
                    await Task.Delay(SleepTime);
                }
            });

            // Cleared before unregistering so the next Train or Process starts its wait from
            // false.
            isBusy = false;

            Messenger.Default.Unregister<ToolStatusChangedMessage>(this, tool);
        }

        //Add Samples to Set
        private void ShowAddSamplesToSet(IParameter param)
        {
            // Started on a background task that is not awaited, so the caller returns before the
            // commands run; the commands themselves run on the UI thread through the dispatcher.
            Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The three flags are checked in turn and more than one may be set; a missing
                    // view model returns from the whole lambda and skips every later flag.
                    if (param.TrainTest.IsCurrentView)
                    {
                        if (MainWindow.ViewerViewModel == null)
                        {
                            WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ShowAddSamplesToSet");
                            return;
                        }                        

                        // CanExecute is checked first, so a disabled command is skipped with no
                        // log entry.
                        if (MainWindow.ViewerViewModel.AddSampleToSet.CanExecute(null))
                        {
                            MainWindow.ViewerViewModel.AddSampleToSet.Execute(null);
                        }
                    }
                    // Multi-view mode uses the database explorer's AddSampleToSet command, while
                    // the all-views branch below uses its AddSamplesToSet command.
                    if (param.TrainTest.IsMultiViews)
                    {
                        if (MainWindow.DatabaseExplorerViewModel == null)
                        {
                            WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ShowAddSamplesToSet");
                            return;
                        }
                      
                        if (MainWindow.DatabaseExplorerViewModel.AddSampleToSet.CanExecute(null))
                        {
                            MainWindow.DatabaseExplorerViewModel.AddSampleToSet.Execute(null);
                        }
                    }
                    if (param.TrainTest.IsAllViews)
                    {
                        if (MainWindow.DatabaseExplorerViewModel == null)
                        {
                            WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ShowAddSamplesToSet");
                            return;
                        }

                        if (MainWindow.DatabaseExplorerViewModel.AddSamplesToSet.CanExecute(null))
                        {
                            MainWindow.DatabaseExplorerViewModel.AddSamplesToSet.Execute(null);
                        }
                    }
                });
            });
        }

        private void SetAddSamplesToSet(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Scans every open window for a Dialog whose data context is exactly
                // AddSamplesToSetViewModel; the GetType equality means subclasses of either type
                // do not match, and with no such dialog open nothing happens.
                foreach (Window win in Application.Current.Windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var dialog = win as Dialog;
                        if (dialog.DataContext.GetType() == typeof(AddSamplesToSetViewModel))
                        {
                            var viewModel = dialog.DataContext as AddSamplesToSetViewModel;
                            // An empty name gets a default built from the current set count and is
                            // written back into the parameters, so later steps that read
                            // AddedSetName see the same value; with two entries in SetList the
                            // name is AutoSet_3.
                            if (string.IsNullOrEmpty(param.TrainTest.AddedSetName))
                            {
                                param.TrainTest.AddedSetName = $"AutoSet_{param.TrainTest.SetList.Count + 1}";
                            }

                            viewModel.Name = param.TrainTest.AddedSetName;
                        }
                    }
                }
            });
        }

        private void ApplyAddSamplesToSet(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (Window win in Application.Current.Windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var dialog = win as Dialog;
                        if (dialog.DataContext.GetType() == typeof(AddSamplesToSetViewModel))
                        {
                            var viewModel = dialog.DataContext as AddSamplesToSetViewModel;
                            // Runs Apply on every matching dialog, so SetAddSamplesToSet has to
                            // fill in the name before this step.
                            viewModel.Apply.Execute(null);
                        }
                    }
                }
            });
        }

        //Remove Samples from Set
        private void SetRemoveSamplesToSet(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (Window win in Application.Current.Windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var dialog = win as Dialog;
                        if (dialog.DataContext.GetType() == typeof(RemoveSamplesFromSetViewModel))
                        {
                            var viewModel = dialog.DataContext as RemoveSamplesFromSetViewModel;
                            if (string.IsNullOrEmpty(param.TrainTest.RemovedSetName))
                            {
                                // This default uses the count without adding one, so with two
                                // entries in SetList the name is AutoSet_2, the same name the add
                                // step produces when SetList holds one entry.
                                param.TrainTest.RemovedSetName = $"AutoSet_{param.TrainTest.SetList.Count}";
                            }

                            viewModel.Name = param.TrainTest.RemovedSetName;
                        }
                    }
                }
            });
        }

        private void ApplyRemoveSamplesToSet()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (Window win in Application.Current.Windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var dialog = win as Dialog;
                        if (dialog.DataContext.GetType() == typeof(RemoveSamplesFromSetViewModel))
                        {
                            var viewModel = dialog.DataContext as RemoveSamplesFromSetViewModel;
                            // Runs Apply on each open remove-samples dialog; the name is set by
                            // SetRemoveSamplesToSet, which has to run first.
                            viewModel.Apply.Execute(null);
                        }
                    }
                }
            });
        }

        //Show Sets tool page and enable Checkbox
        private void ShowChangedSet(IParameter param)
        {
            // The view-model check runs on the calling thread before dispatching, and only this
            // case is logged as not worked.
            if (MainWindow.DatabaseOverviewViewModel == null)
            {
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ShowChangedSet");
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Walks the visual tree: the control named databaseOverview, then its first
                // ItemsControl, then a ToggleButton named Button inside that; if any link is
                // missing the lambda returns without changing anything.
                var databaseOverview = VisualTreeHelperUtil.FindVisualChildByName<DatabaseOverview>(MainWindow, "databaseOverview");

                if (databaseOverview == null)
                {
                    return;
                }

                var appBar = VisualTreeHelperUtil.FindChild<ItemsControl>(databaseOverview);

                if (appBar == null)
                {
                    return;
                }

                var toggleButton = VisualTreeHelperUtil.FindVisualChildByName<System.Windows.Controls.Primitives.ToggleButton>(appBar, "Button");

                if (toggleButton == null)
                {
                    return;
                }

                // Setting IsChecked changes the toggle's state directly, without a simulated
                // click.
                toggleButton.IsChecked = true;

                return;
            });

            // Written after the dispatched call whatever path it took, including the silent
            // returns when an element was not found.
            WriteLog(INFO_RUN_SUCCESS);
        }

        private void CreateNodeModel()
        {
            // Reads Application.Current.Windows on the calling thread, as the other model-editor
            // steps below do, and acts on every open ModelEditorView.
            WindowCollection win = Application.Current.Windows;

            foreach (Window winTag in win)
            {
                if (winTag.GetType() == typeof(ModelEditorView))
                {
                    var window = winTag as ModelEditorView;
                    if (window == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_CreateNodeModel");
                        return;
                    }
                    var viewModel = window.DataContext as IToolModelsViewModel;
                    if (viewModel == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_CreateNodeModel");
                        return;
                    }
                      
                    // Adds a node model through the editor's models view model; a data context of
                    // another type is logged as not worked and ends the loop.
                    viewModel.AddModelCommand.Execute(ModelType.Node);

                    // Resetting _nodeIndex makes the following SelectNode and MoveNode pairs start
                    // with the first entry of BlueLocateTest.Nodes.
                    _nodeIndex = 0;
                }
            }
        }

        private void CreateNodes(IParameter param)
        {
            WindowCollection win = Application.Current.Windows;

            foreach (Window winTag in win)
            {
                if (winTag.GetType() == typeof(ModelEditorView))
                {
                    var window = winTag as ModelEditorView;
                    if (window != null)
                    {
                        var viewModel = window.DataContext as IToolModelsViewModel;
                        // Nodes are added only when the editor currently shows a node model, one
                        // AddNodeCommand per entry in BlueLocateTest.Nodes; for example, three
                        // entries give three new nodes.
                        var nodeViewModel = viewModel.ModelEditorViewModel as NodeModelEditorViewModel;
                        if (nodeViewModel != null)
                        {
                            for (int i = 0; i < param.BlueLocateTest.Nodes.Count; i++)
                            {
                                nodeViewModel.AddNodeCommand.Execute(null);
                            }
                        }
                    }
                }
            }
        }

        private void SelectNode(IParameter param)
        {
            WindowCollection win = Application.Current.Windows;

            foreach (Window winTag in win)
            {
                if (winTag.GetType() == typeof(ModelEditorView))
                {
                    var window = winTag as ModelEditorView;
                    // Descends from the editor window to the node visual editor and its ListBox
                    // named nodeList, then takes the item container at _nodeIndex.
                    var modelEditorView = VisualTreeHelperUtil.FindChild<ModelVisualEditorView>(window);
                    var nodeModelEditorView = VisualTreeHelperUtil.FindChild<NodeModelVisualEditorView>(modelEditorView);
                    var nodeList = VisualTreeHelperUtil.FindVisualChildByName<ListBox>(nodeModelEditorView, "nodeList");
                    var listBoxItem = nodeList.ItemContainerGenerator.ContainerFromIndex(_nodeIndex) as ListBoxItem;
                    // The node behind that list item is kept in _selectedNode for MoveNode.
                    _selectedNode = listBoxItem.DataContext as INode;

                    var item = VisualTreeHelperUtil.FindDescendant<Canvas>(listBoxItem);
                    // The click target is the screen position of the top-left corner of the item's
                    // Canvas, converted to the point type that MainWindow.BlueLocateSelectModel
                    // takes.
                    System.Windows.Point mousePoint = item.PointToScreen(new System.Windows.Point(0, 0));
                    var location = new Point(mousePoint.X, mousePoint.Y);
                    MainWindow.BlueLocateSelectModel(location);
                }
            }
        }

        private void MoveNode(IParameter param)
        {
            // Does nothing until SelectNode has stored a node.
            if (_selectedNode == null)
            {
                return;          
            }

            // The position comes from the parameter entry with the same index as the selected list
            // item, and then the index advances, so each SelectNode and MoveNode pair handles the
            // next node; with three nodes _nodeIndex goes 0, 1, 2 and ends at 3.
            _selectedNode.Position = new BeldeVia.Point(param.BlueLocateTest.Nodes[_nodeIndex].PosX, param.BlueLocateTest.Nodes[_nodeIndex].PosY);
            _nodeIndex++;
        }

        private void CreateLayoutModel()
        {
            WindowCollection win = Application.Current.Windows;

            foreach (Window winTag in win)
            {
                if (winTag.GetType() == typeof(ModelEditorView))
                {
                    var window = winTag as ModelEditorView;
                    if (window != null)
                    {
                        var viewModel = window.DataContext as IToolModelsViewModel;
                        if (viewModel != null)
                        {
                            // Adds a layout model and resets _layoutIndex so SelectLayout and
                            // MoveLayout start with the first entry of BlueLocateTest.Layouts;
                            // unlike CreateNodeModel, a data context of another type is skipped
                            // without a log entry.
                            viewModel.AddModelCommand.Execute(ModelType.Layout);

                            _layoutIndex = 0;
                        }
                    }
                }
            }
        }

        private void CreateLayouts(IParameter param)
        {
            WindowCollection win = Application.Current.Windows;

            foreach (Window winTag in win)
            {
                if (winTag.GetType() == typeof(ModelEditorView))
                {
                    var window = winTag as ModelEditorView;
                    if (window != null)
                    {
                        var viewModel = window.DataContext as IToolModelsViewModel;
                        // Regions are added only when the active editor is a layout editor, one
                        // AddRegionCommand per entry in BlueLocateTest.Layouts.
                        var layoutViewModel = viewModel.ModelEditorViewModel as LayoutModelEditorViewModel;
                        if (layoutViewModel != null)
                        {
                            for (int i = 0; i < param.BlueLocateTest.Layouts.Count; i++)
                            {
                                layoutViewModel.AddRegionCommand.Execute(null);
                            }
                        }
                    }
                }
            }
        }

        private void SelectLayout(IParameter param)
        {
            WindowCollection wins = Application.Current.Windows;
            foreach (Window win in wins)
            {
                if (win.GetType() == typeof(ModelEditorView))
                {
                    ModelEditorView view = win as ModelEditorView;
                    ModelVisualEditorView mvev = VisualTreeHelperUtil.FindChild<ModelVisualEditorView>(view);
                    BeldeVia.Training.UI.LayoutModelVisualEditorView lmvev = VisualTreeHelperUtil.FindChild<BeldeVia.Training.UI.LayoutModelVisualEditorView>(mvev);
                    // The region list is the ListBox named RegionList inside the layout visual
                    // editor; its item at _layoutIndex gives both the region to move and the
                    // rectangle to click.
                    ListBox lb = VisualTreeHelperUtil.FindVisualChildByName<ListBox>(lmvev, "RegionList");

                    var item = lb.ItemContainerGenerator.ContainerFromIndex(_layoutIndex) as ListBoxItem;
                    var itemViewModel = item.DataContext as LayoutModelRegionViewModel;
                    // The region object is kept in _selectedLayout for MoveLayout.
                    _selectedLayout = itemViewModel.Region;

                    System.Windows.Shapes.Rectangle rectangle = VisualTreeHelperUtil.FindDescendant<System.Windows.Shapes.Rectangle>(item);

                    System.Windows.Point point1 = rectangle.PointToScreen(new System.Windows.Point(0.0, 0.0));
                    // Clicks the center of the item's rectangle: a rectangle with its top-left at
                    // screen (100, 200) and a size of 40 by 20 is clicked at (120, 210).
                    BeldeVia.Point locatePoint = new BeldeVia.Point(point1.X + (rectangle.ActualWidth / 2), point1.Y + (rectangle.ActualHeight / 2));

                    MainWindow.BlueLocateSelectModel(locatePoint);
                }
            }
        }

        //Layout 이동
        private void MoveLayout(IParameter param)
        {
            // Does nothing until SelectLayout has stored a region.
            if (_selectedLayout == null)
            {
                return;
            }

            // Each parameter value is divided by 100 before use, so a PosX of 2500 gives an origin
            // X of 25; origin and size both come from the same entry.
            _selectedLayout.Origin = new Point(param.BlueLocateTest.Layouts[_layoutIndex].PosX / 100, param.BlueLocateTest.Layouts[_layoutIndex].PosY / 100);
            _selectedLayout.Size = new Size(param.BlueLocateTest.Layouts[_layoutIndex].Width / 100, param.BlueLocateTest.Layouts[_layoutIndex].Height / 100);

            // Advancing the index points the next SelectLayout at the next list item and parameter
            // entry.
            _layoutIndex++;
        }

        private void CloseEditModels()
        {
            WindowCollection wins = Application.Current.Windows;
            foreach (Window win in wins)
            {
                // Closes every open model editor window, the windows that the node, layout, regex
                // and string model steps look for.
                if (win.GetType() == typeof(ModelEditorView))
                {
                    ModelEditorView view = win as ModelEditorView;
                    if (view != null)
                    {
                        view.Close();
                    }
                }
            }
        }

        //Feature 생성하기('T'이미지 위에)
        private void MakeFeatureForBlue(IParameter param)
        {
            // Finds the first BlueViewControl under the main window; the four clicks below are
            // placed relative to its screen position and size.
            BlueViewControl view = VisualTreeHelperUtil.FindChild<BlueViewControl>(MainWindow);

            if (view == null)
            {
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_MakeFeatureForBlue");
                return;
            }

            int count = 4;
            System.Windows.Point point = view.PointToScreen(new System.Windows.Point(0.0, 0.0));
            // The start point is offset by a quarter of the control's height on both axes, the end
            // point by three quarters of its width and height, and the distance between them is
            // split into count steps.
            BeldeVia.Point startPoint = new BeldeVia.Point(point.X + view.ActualHeight * 1 / count, point.Y + view.ActualHeight * 1 / count);
            BeldeVia.Point endPoint = new BeldeVia.Point(point.X + view.ActualWidth * 3 / count, point.Y + view.ActualHeight * 3 / count);
            double w = Math.Abs(startPoint.X - endPoint.X) / count;
            double h = Math.Abs(startPoint.Y - endPoint.Y) / count;

            // For a control at screen (0, 0) sized 800 by 400, start is (100, 100), end is (600,
            // 300) and the steps are 125 and 50, so clicks land at (100, 100), (225, 150), (350,
            // 200) and (475, 250); the end point itself is never clicked.
            for (int i = 0; i < count; i++)
            {
                BeldeVia.Point clickPoint = new BeldeVia.Point(startPoint.X + (w * i), startPoint.Y + (h * i));
                MainWindow.ClickOnce(clickPoint);
                // Thread.Sleep blocks the calling thread for SleepTime milliseconds between
                // clicks.
                Thread.Sleep(SleepTime);
            }

            WriteLog(INFO_RUN_SUCCESS);

            return;
        }

        //Feature 생성하기('T'이미지 위에)
        private  void ClickOnceForBlue()
        {
            // Queued on a background task that is not awaited, so the caller goes on before the
            // click happens.
            Task.Factory.StartNew(() => {
                Application.Current.Dispatcher.Invoke(() => {
                    BlueViewControl view = VisualTreeHelperUtil.FindChild<BlueViewControl>(MainWindow);
                    if (view == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ClickOnceForBlue");
                        return;
                    }
                    System.Windows.Point point = view.PointToScreen(new System.Windows.Point(0.0, 0.0));
                    // Both offsets use half the control's height, so a control at (0, 0) sized 800
                    // by 400 is clicked at (200, 200).
                    BeldeVia.Point clickPoint = new BeldeVia.Point(point.X + view.ActualHeight * 1 / 2, point.Y + view.ActualHeight * 1 / 2);
                    MainWindow.ClickOnce(clickPoint);
                    return;
                });

            });
        }

        //Feature 생성 갯수 체크
        private void CheckFeatureMsgBox()
        {
            // Looks for a message box with the editing-features resource text; a box that is shown
            // is dismissed with two clicks at the screen center and Return, and the check is
            // logged as failed.
            if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.DatabaseCommands_EditingFeatures))
            {
                MainWindow.ClickOnce(GetCenterOfScreen());
                MainWindow.ClickOnce(GetCenterOfScreen());
                MainWindow.InputKey(Keys.Return);
                WriteLog(INFO_CHECK_FAIL);
            }
            else
            {
                WriteLog(INFO_CHECK_SUCCESS);
            }
        }

        //Train실행 후
        private void SetTrainInfoForBlue(IParameter param)
        {
            // Both view models come from the current viewer through casts to the tool viewer and
            // blue overlay interfaces; the labeled features are renamed in list order.
            IToolViewerViewModel toolViewerViewModel = MainWindow.ViewerViewModel as IToolViewerViewModel;
            IBlueViewOverlayViewModel blueViewerOverlayViewMode = toolViewerViewModel.ViewOverlayViewModel as IBlueViewOverlayViewModel;

            int toolId = 0;
            // Red tools get the names T1, T2 and so on, and green tools plain numbers 1, 2 and so
            // on; the pre-increment makes numbering start at 1, and any other tool type keeps its
            // names.
            switch (toolViewerViewModel.Tool.Type)
            {
                case ToolType t when t.IsRed():
                    {
                        foreach (var feature in blueViewerOverlayViewMode.LabeledFeatures)
                        {
                            feature.Name = $"T{ ++toolId }";
                        }
                    }
                    break;
                case ToolType t when t.IsGreen():
                    {
                        foreach (var feature in blueViewerOverlayViewMode.LabeledFeatures)
                        {
                            feature.Name = $"{ ++toolId }";
                        }
                    }
                    break;
            }
        }

        private void CreateRegexModel()
        {
            WindowCollection wins = Application.Current.Windows;
            foreach (Window win in wins)
            {
                if (win.GetType() == typeof(ModelEditorView))
                {
                    ModelEditorView view = win as ModelEditorView;
                    if (view != null)
                    {
                        IToolModelsViewModel toolModelsViewModel = view.DataContext as IToolModelsViewModel;

                        if (toolModelsViewModel != null)
                        {
                            // Adds a regex model in each open model editor; SetRegexForRead fills
                            // in its pattern afterwards.
                            toolModelsViewModel.AddModelCommand.Execute(ModelType.Regex);
                        }
                    }
                }
            }
        }

        private void SetRegexForRead(IParameter param)
        {
            WindowCollection wins = Application.Current.Windows;
            foreach (Window win in wins)
            {
                if (win.GetType() == typeof(ModelEditorView))
                {
                    ModelEditorView view = win as ModelEditorView;
                    if (view != null)
                    {
                        IToolModelsViewModel toolModelsViewModel = view.DataContext as IToolModelsViewModel;
                        // Acts only when the editor shows a regex model, copying
                        // BlueReadTest.Regex into the model's Regex property.
                        RegexModelEditorViewModel regexModelEditorViewModel = toolModelsViewModel.ModelEditorViewModel as RegexModelEditorViewModel;

                        if (regexModelEditorViewModel != null)
                        {
                            IRegexModel regModel = regexModelEditorViewModel.Model as IRegexModel;
                            regModel.Regex = param.BlueReadTest.Regex;
                        }
                    }
                }
            }
        }

        private void CreateStringModel()
        {
            WindowCollection wins = Application.Current.Windows;
            foreach (Window win in wins)
            {
                if (win.GetType() == typeof(ModelEditorView))
                {
                    ModelEditorView view = win as ModelEditorView;
                    if (view != null)
                    {
                        IToolModelsViewModel toolModelsViewModel = view.DataContext as IToolModelsViewModel;
                        if (toolModelsViewModel != null)
                        {
                            // Adds a string model, whose minimum length SetStringForRead sets
                            // afterwards.
                            toolModelsViewModel.AddModelCommand.Execute(ModelType.String);
                        }
                    }
                }
            }
        }

        private void SetStringForRead(IParameter param)
        {
            WindowCollection wins = Application.Current.Windows;
            foreach (Window win in wins)
            {
                if (win.GetType() == typeof(ModelEditorView))
                {
                    ModelEditorView view = win as ModelEditorView;
                    if (view != null)
                    {
                        IToolModelsViewModel toolModelsViewModel = view.DataContext as IToolModelsViewModel;
                        // Acts only when the editor shows a string model, and sets its MinLength
                        // from BlueReadTest.StringLength.
                        StringModelEditorViewModel regexModelEditorViewModel = toolModelsViewModel.ModelEditorViewModel as StringModelEditorViewModel;

                        if (regexModelEditorViewModel != null)
                        {
                            IStringModel stringModel = regexModelEditorViewModel.Model as IStringModel;
                            stringModel.MinLength = param.BlueReadTest.StringLength;
                        }
                    }
                }
            }
        }

        //Red Mode 변경
        private void GoToRedFocus()
        {
            // The mode change is dispatched to the UI thread from a background task, and the
            // caller does not wait for it.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() => {
                    // Applies only when the parameters view model is the high-detail red type; the
                    // mode chosen is the first one whose Value is ToolType.RedStandard.
                    ToolParametersHighDetailRedViewModel toolParametersViewModelBase = MainWindow.ToolParametersViewModel as ToolParametersHighDetailRedViewModel;

                    if (toolParametersViewModelBase == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_GoToRedFocus");
                        return;
                    }
                    toolParametersViewModelBase.SelectedToolParameterMode = toolParametersViewModelBase.ToolParameterModes.FirstOrDefault(element => element.Value == ToolType.RedStandard);
                    return;
                });
            });
        }

        private void GoToRedHDM()
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() => {
                    // Unlike GoToRedFocus, this step and the two training-mode steps below need a
                    // RedToolParametersViewModel; the mode picked here has the Value
                    // ToolType.RedLegacy.
                    RedToolParametersViewModel toolParametersViewModelBase = MainWindow.ToolParametersViewModel as RedToolParametersViewModel;

                    if (toolParametersViewModelBase == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_GoToRedHDM");
                        return;
                    }
                    toolParametersViewModelBase.SelectedToolParameterMode = toolParametersViewModelBase.ToolParameterModes.FirstOrDefault(element => element.Value == ToolType.RedLegacy);
                    return;
                });
            });
        }

        private void GoToRedUnsupervised()
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() => {
                    RedToolParametersViewModel toolParametersViewModelBase = MainWindow.ToolParametersViewModel as RedToolParametersViewModel;

                    if (toolParametersViewModelBase == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_GoToRedUnsupervised");
                        return;
                    }
                    // Keys are upper-cased before comparing, so any capitalization of unsupervised
                    // matches; the comparison is exact, so the supervised entry is never picked
                    // here.
                    var trainMode = toolParametersViewModelBase.AvailableTrainingModes.FirstOrDefault(element => element.Key.ToUpper() == "UNSUPERVISED").Value;

                    // An empty or null mode value is logged as not worked and leaves TrainingMode
                    // unchanged.
                    if (string.IsNullOrEmpty(trainMode))
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_GoToRedUnsupervised");
                        return;
                    }

                    toolParametersViewModelBase.TrainingMode = trainMode;
                    return;
                });
            });
        }

        private void GoToRedSupervised()
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() => {
                    RedToolParametersViewModel toolParametersViewModelBase = MainWindow.ToolParametersViewModel as RedToolParametersViewModel;

                    if (toolParametersViewModelBase == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_GoToRedSupervised");
                        return;
                    }

                    // Exact comparison against SUPERVISED, so an UNSUPERVISED key does not match
                    // this step.
                    var trainMode = toolParametersViewModelBase.AvailableTrainingModes.FirstOrDefault(element => element.Key.ToUpper() == "SUPERVISED").Value;

                    if (string.IsNullOrEmpty(trainMode))
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_GoToRedSupervised");
                        return;
                    }

                    toolParametersViewModelBase.TrainingMode = trainMode;
                    return;
                });
            });
        }

        private async Task DrawRegion(IParameter param)
        {
            // Awaited, unlike most UI steps here, so the caller goes on only after the region has
            // been drawn on the UI thread.
            await Task.Run(() => {
                Application.Current.Dispatcher.Invoke(() => {
                    Viewer viewer = VisualTreeHelperUtil.FindChild<BeldeVia.Training.UI.Viewer>(MainWindow);
                    // Finds the first Viewer under the main window and its ScrollViewer named
                    // scrollViewer; only a missing ScrollViewer is logged as not worked.
                    ScrollViewer scroll = VisualTreeHelperUtil.FindVisualChildByName<ScrollViewer>(viewer, "scrollViewer");

                    if (scroll == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_DrawRegion");
                        return;
                    }

                    System.Windows.Point point = scroll.PointToScreen(new System.Windows.Point(0.0, 0.0));
                    // Drawing starts at the on-screen center of the scroll viewer, for example
                    // (400, 300) for an 800 by 600 viewer at the screen origin.
                    BeldeVia.Point clickPoint = new BeldeVia.Point(point.X + scroll.ActualWidth / 2, point.Y + scroll.ActualHeight / 2);
                    MainWindow.DrawRegions(clickPoint);
                    WriteLog(INFO_RUN_SUCCESS);
                    return;
                });
            });
        }

        private void EditRegion()
        {
            Application.Current.Dispatcher.Invoke(() => {
                IViewerViewModel viewerViewModel = MainWindow.ViewerViewModel;

                if (viewerViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_EditRegion");
                    return;
                }

                // Region editing is only reached through the red tool viewer, so any other viewer
                // type is logged as not worked.
                RedToolViewerViewModel redToolViewModel = viewerViewModel as RedToolViewerViewModel;

                if (redToolViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_EditRegion");
                    return;
                }

                ICommand editRegionCommand = redToolViewModel.EditRegions;

                // Success is logged only when the command could run; a disabled command returns
                // with no log entry.
                if (editRegionCommand.CanExecute(null))
                {
                    editRegionCommand.Execute(null);
                    WriteLog(INFO_RUN_SUCCESS);
                }
                return;
            });
        }

        private void ApplyRegion()
        {
            Application.Current.Dispatcher.Invoke(() => {
                IViewerViewModel viewerViewModel = MainWindow.ViewerViewModel;

                if (viewerViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ApplyRegion");
                    return;
                }

                RedToolViewerViewModel redToolViewModel = viewerViewModel as RedToolViewerViewModel;

                if (redToolViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ApplyRegion");
                    return;
                }

                // The region editor view model has to be present, as after EditRegion; a null one
                // is logged as not worked.
                if (redToolViewModel.EditorViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ApplyRegion");
                    return;
                }

                // Applies the region edits through the editor's Apply command, again logging
                // success only when CanExecute allows it.
                ICommand configRegionCommand = redToolViewModel.EditorViewModel.Apply;
                if (configRegionCommand.CanExecute(null))
                {
                    configRegionCommand.Execute(null);
                    WriteLog(INFO_RUN_SUCCESS);
                }
                return;
            });
        }

        private void CloseEditRegions()
        {
            Application.Current.Dispatcher.Invoke(() => {

                IViewerViewModel viewerViewModel = MainWindow.ViewerViewModel;

                if (viewerViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_CloseEditRegions");
                    return;
                }

                RedToolViewerViewModel redToolViewModel = viewerViewModel as RedToolViewerViewModel;

                if (redToolViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_CloseEditRegions");
                    return;
                }

                if (redToolViewModel.EditorViewModel == null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_CloseEditRegions");
                    return;
                }

                // Closes the region editor through its Close command; as in ApplyRegion, success
                // is logged only when the command could run.
                ICommand editRegionCommand = redToolViewModel.EditorViewModel.Close;
                if (editRegionCommand.CanExecute(null))
                {
                    editRegionCommand.Execute(null);
                    WriteLog(INFO_RUN_SUCCESS);
                }
                return;
            });
        }

        private void OnExpertModeForResize()
        {
            // Sends an expert-mode-on message through the default Messenger without a token, so
            // recipients registered for this message type without a token receive it.
            IsExpertModeChangedMessage msg = new IsExpertModeChangedMessage(true);
            Messenger.Default.Send<IsExpertModeChangedMessage>(msg);
        }

        private async Task SetResizeInfo(IParameter param)
        {
            await Task.Run(() => {

                Application.Current.Dispatcher.Invoke(() => {

                    if (MainWindow.ToolParametersViewModel == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SetResizeInfo");
                        return;
                    }

                    // Resize settings belong to the high-detail green parameters view model; any
                    // other parameters type is logged as not worked.
                    ToolParametersHighDetailGreenViewModel hdToolParametersViewModel = MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;

                    if (hdToolParametersViewModel == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SetResizeInfo");
                        return;
                    }
                    
                    // The manual flag is always copied, but the size is set only in manual mode
                    // with both dimensions non-zero; a Width or Height of 0 keeps the current
                    // ResizeSize.
                    hdToolParametersViewModel.IsResizeManualMode = param.ResizeTest.IsManual;

                    if (hdToolParametersViewModel.IsResizeManualMode && param.ResizeTest.Width != 0 && param.ResizeTest.Height != 0)
                    {
                        hdToolParametersViewModel.ResizeSize = new Size(param.ResizeTest.Width, param.ResizeTest.Height);
                    }

                    return;
                });
            });
        }

        private void ShowResizePreviewImage()
        {
            // The preview command runs later on the UI thread, and the caller does not wait for
            // the preview window to appear.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MainWindow.ToolParametersViewModel == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ShowResizePreviewImage");
                        return;
                    }

                    ToolParametersHighDetailGreenViewModel hdToolParametersViewModel = MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;

                    if (hdToolParametersViewModel == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ShowResizePreviewImage");
                        return;
                    }

                    // Runs only when the command allows it; otherwise nothing happens and nothing
                    // is logged.
                    if (hdToolParametersViewModel.ShowResizeImageCommand.CanExecute(null))
                    {
                        hdToolParametersViewModel.ShowResizeImageCommand.Execute(null);
                    }
                    return;
                });
            });
        }

        private void CloseResizePreviewImage()
        {
            WindowCollection wins = Application.Current.Windows;
            foreach (Window win in wins)
            {
                // Enumerates the open windows on the calling thread and closes each
                // ResizedImageViewer through the dispatcher.
                if (win.GetType() == typeof(ResizedImageViewer))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ResizedImageViewer view = win as ResizedImageViewer;
                        view.Close();
                        return;
                    });
                }
            }
        }
    }
}
