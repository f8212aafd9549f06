/*
 * Drives the training application's interface for automated UI test steps: renaming and recoloring
 * sets, the training-set selection dialog, adding views to or removing them from the training set,
 * picking images in the database explorer by simulated mouse input at computed screen points, the
 * database overview expander, tool parameter modes, the per-tool label dialogs and the model
 * editor. Most dialog steps come in a sequence: a Show step runs a view-model command, then Set
 * and Apply steps look in Application.Current.Windows for a window of exactly type Dialog whose
 * DataContext is the expected view model, fill its properties and execute its commands. UI objects
 * are touched inside Application.Current.Dispatcher.Invoke, or in methods that the caller must
 * already run on the UI thread. Problems are written with WriteLog under the
 * INFO_RUN_FAIL_NOTWORKED prefix rather than thrown.
 */
using AutomaticTest.Helper;
using AutomaticTest.Interface;
using AutomaticTest.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using BeldeVia.Training.UI;
using System.Windows;
using System.Windows.Controls.Primitives;
using BeldeVia.UI.Properties;
using BeldeVia.Training.UI.ViewModels;
using System.Windows.Controls;
using System.Windows.Threading;
using BeldeVia.Local;
using ToolType = BeldeVia.ToolType;

namespace AutomaticTest.Core
{
    public partial class CodedUITest : ICodedUITest
    {
        /// <summary>
        /// Renames the set whose Name equals TrainTest.ChangedSetName by adding the prefix
        /// "Modified_" (for example "Cars" becomes "Modified_Cars"), then runs its
        /// ChangeSetColorCommand if CanExecute allows it. The rename comes first, so any later step
        /// that looks this set up by its old name no longer finds it.
        /// </summary>
        private void ShowChangedSetColor(IParameter param)
        {
            // Task.Run followed by Dispatcher.Invoke lets this method return at once. The lookup
            // and the command then run on the UI thread without holding up the caller.
            Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MainWindow.DatabaseOverviewViewModel is not null)
                    {
                        var data = MainWindow.DatabaseOverviewViewModel as DatabaseOverviewViewModel;
                        // FirstOrDefault takes the first set whose name matches exactly, so with
                        // duplicate names only the first one is renamed and recolored.
                        var getSetInfo = data.Sets.FirstOrDefault(element => element.Name == param.TrainTest.ChangedSetName);
                        if (getSetInfo is not null)
                        {
                            getSetInfo.Name = "Modified_" + getSetInfo.Name;
                            if (getSetInfo.ChangeSetColorCommand.CanExecute(default))
                            {
                                getSetInfo.ChangeSetColorCommand.Execute(default);
                            }
                        }
                        else
                        {
                            //Log
                            WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_Sets don't have ChangedSetName");
                        }
                    }
                    else
                    {
                        //Log
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_DatabaseExplorerViewModel is Null");
                    }
                });
            });
            // This entry is written as soon as the task is queued, on the calling thread. It does
            // not wait for the lookup, so it may come before or after the failure entries written
            // inside the task.
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Intended to follow ShowChangedSetColor. For every open Dialog whose DataContext is a
        /// ColorPicker, it sets ColorString from TrainTest.SetColor and runs the picker's Apply
        /// command. Nothing is logged, whether or not such a dialog is found.
        /// </summary>
        private void ApplyChangedSet(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (var win in Application.Current.Windows)
                {
                    // The type check uses GetType(), which is an exact match, so windows of
                    // classes derived from Dialog are skipped here and in the similar scans below.
                    if (win.GetType() == typeof(Dialog))
                    {
                        var newWorkspaceDlg = win as Dialog;
                        var setData = newWorkspaceDlg.DataContext as ColorPicker;
                        if (setData is not null)
                        {
                            setData.ColorString = param.TrainTest.SetColor;
                            setData.Apply.Execute(default);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Runs the explorer's SelectTrainingSet command. It logs and stops early when the explorer
        /// view model is missing, and logs success only after the command has returned on the UI
        /// thread.
        /// </summary>
        private void ShowSelectTrainingSet()
        {
            var databaseExplorerTest = MainWindow.DatabaseExplorerViewModel;
            if (databaseExplorerTest is null)
            {
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_DatabaseExplorerViewModel is Null");
                return;
            }

            // The work is wrapped in a task, so this method returns before the command finishes.
            Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    databaseExplorerTest.SelectTrainingSet.Execute(default);
                    WriteLog(INFO_RUN_SUCCESS);
                });
            });
        }

        /// <summary>
        /// Fills the training-set selection dialog from TrainTest. The Ratio percentage becomes a
        /// fraction, so a Ratio of 30 sets Percent to 0.3. IsFromAll clears FilteredTrainingSet.
        /// IsFromSets sets it and marks each listed target as selected or not. When both flags are
        /// true, IsFromSets is checked second and wins.
        /// </summary>
        private void SetSelectTrainingSet(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (var win in Application.Current.Windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var newWorkspaceDlg = win as Dialog;
                        var selectTrainingSetViewModel = newWorkspaceDlg.DataContext as SelectTrainingSetViewModel;
                        if (selectTrainingSetViewModel is null)
                        {
                            // This return leaves the whole dispatcher delegate, not only the
                            // current iteration, so it ends the scan of the remaining windows.
                            return;
                        }
                        selectTrainingSetViewModel.Percent = param.TrainTest.Ratio / 100d;
                        if (param.TrainTest.IsFromAll)
                        {
                            selectTrainingSetViewModel.FilteredTrainingSet = false;
                        }
                        if (param.TrainTest.IsFromSets)
                        {
                            selectTrainingSetViewModel.FilteredTrainingSet = true;
                            foreach (var set in param.TrainTest.SetList)
                            {
                                // First throws when no target has the given SetName. Every SetName
                                // in SetList must therefore match the name of a target the dialog
                                // lists.
                                var modifyTarget = selectTrainingSetViewModel.Targets
                                    .First(element => element.Name == set.SetName);
                                modifyTarget.IsSelected = set.IsUsingTrainSet;
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Runs Apply on each open selection dialog. The window list is read on the calling thread,
        /// and each matching Dialog gets its own task that goes back to the UI thread. The method
        /// returns without waiting for any of those tasks.
        /// </summary>
        private void ApplySelectTrainingSet()
        {
            foreach (var win in Application.Current.Windows)
            {
                if (win.GetType() == typeof(Dialog))
                {
                    Task.Run(() =>
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // Each loop iteration captures its own win variable, so every queued
                            // task works on the window that was matched in that iteration.
                            var newWorkspaceDlg = win as Dialog;
                            var selectTrainingSetViewModel = newWorkspaceDlg.DataContext as SelectTrainingSetViewModel;
                            if (selectTrainingSetViewModel is not null)
                            {
                                selectTrainingSetViewModel.Apply.Execute(default);
                            }
                        });
                    });                    
                }
            }
        }

        /// <summary>
        /// Closes the training-set selection dialog: first the message box titled with the
        /// SelectTrainingSet resource text, then the Dialog itself. There is no dispatcher hop
        /// here, so the caller must already be on the UI thread.
        /// </summary>
        private void CheckSelectTrainingSet()
        {
            var windows = Application.Current.Windows;
            foreach (var win in windows)
            {
                if (win.GetType() == typeof(Dialog))
                {
                    var newWorkspaceDlg = win as Dialog;
                    var selectTrainingSetViewModel = newWorkspaceDlg.DataContext as SelectTrainingSetViewModel;
                    if (selectTrainingSetViewModel is not null)
                    {
                        MainWindow.CloseMessageBox(Resources.DatabaseCommands_SelectTrainingSet);
                        newWorkspaceDlg.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Starts AddSelectionToTrainSet on a worker thread and returns immediately. Callers cannot
        /// tell when the views have been added.
        /// </summary>
        private void AddViewsToTrainingSet()
        {
            Task.Run(() => AddSelectionToTrainSet());
        }

        /// <summary>
        /// Runs RemoveSelectionFromTrainSet the same way, as a task that nobody waits on.
        /// </summary>
        private void RemoveViewsToTrainingSet()
        {
            Task.Run(() => RemoveSelectionFromTrainSet());
        }

        /// <summary>
        /// When a message box with the Generic_Confirm text is open, it takes a screenshot, clicks
        /// the screen center twice and then presses Return. If no such box is found, nothing
        /// happens and nothing is logged.
        /// </summary>
        private void CheckConfirmDialog()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (MainWindow.CheckMessageBox(Resources.Generic_Confirm))
                {
                    PrintScreen(default);
                    var centerOfScreen = GetCenterOfScreen();
                    MainWindow.ClickOnce(centerOfScreen);
                    MainWindow.ClickOnce(centerOfScreen);
                    MainWindow.InputKey(System.Windows.Forms.Keys.Return);
                }
            });
        }

        /// <summary>
        /// Shift-selects images in the database explorer. The point is at the viewer's horizontal
        /// middle and three quarters of the way down. For example, a viewer whose origin is at
        /// screen point (100, 200), 400 wide and 600 high, gives the point (300, 650).
        /// </summary>
        private void SelectImagesFromDatabaseExplorerWithLeftShift()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var listBox = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
                if (listBox is null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_DatabaseExplorerListBox is Null");
                    return;
                }

                // The ScrollViewer that FindChild returns inside the list box supplies both the
                // screen origin and the size used to place the click point.
                var sv = VisualTreeHelperUtil.FindChild<ScrollViewer>(listBox);
                if (sv is null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ScrollViewer is Null");
                    return;
                }

                var pBase = sv.PointToScreen(new Point(0, 0));
                // The BeldeVia.Point is built from screen coordinates, because PointToScreen has
                // already converted the viewer origin.
                var posSelect = new BeldeVia.Point(pBase.X + sv.ActualWidth / 2, pBase.Y + sv.ActualHeight * 3 / 4);
                MainWindow.SelectImagesFromDatabaseExplorerWithLeftShift(posSelect);
            });
        }

        /// <summary>
        /// Ctrl-selects at the horizontal middle, one quarter of the way down the viewer. The same
        /// origin (100, 200) with a 400 by 600 viewer gives (300, 350).
        /// </summary>
        private void SelectImagesFromDatabaseExplorerWithLeftCtrl()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var listBox = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
                if (listBox is null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_DatabaseExplorerListBox is Null");
                    return;
                }

                var sv = VisualTreeHelperUtil.FindChild<ScrollViewer>(listBox);
                if (sv is null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ScrollViewer is Null");
                    return;
                }

                var pBase = sv.PointToScreen(new Point(0, 0));
                // ActualHeight is a double and the expression is evaluated left to right, so
                // ActualHeight * 1 / 4 divides in floating point and does not truncate to zero.
                var posSelect = new BeldeVia.Point(pBase.X + sv.ActualWidth / 2, pBase.Y + sv.ActualHeight * 1 / 4);
                MainWindow.SelectImagesFromDatabaseExplorerWithLeftCtrl(posSelect);
            });
        }

        /// <summary>
        /// Selects an item by its index instead of with the mouse. It looks up the
        /// DatabaseExplorerListBox named "listBox", sets SelectedItem to
        /// Items[SelectImageTest.IndexOfImage], then scrolls that item into view so it is visible
        /// on screen.
        /// </summary>
        private void SelectImageUnit(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var listBox = VisualTreeHelperUtil.FindVisualChildByName<DatabaseExplorerListBox>(MainWindow, "listBox");
                if (listBox is null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_DatabaseExplorerListBox is Null");
                    return;
                }

                if (listBox.ItemsSource is null || listBox.Items.Count == 0)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ScrollViewer is Null");
                    return;
                }

                // The index is not range-checked here. A value below zero, or at or above
                // Items.Count, makes the indexer throw.
                listBox.SelectedItem = listBox.Items[param.SelectImageTest.IndexOfImage];
                listBox.ScrollIntoView(listBox.SelectedItem);
            });
        }

        /// <summary>
        /// Clicks one image at the center of the explorer's viewer, halfway across and halfway
        /// down. With origin (100, 200) and a 400 by 600 viewer that is (300, 500).
        /// </summary>
        private void SelectImageFromDatabaseExplorer()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var listBox = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
                if (listBox is null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_DatabaseExplorerListBox is Null");
                    return;
                }

                var sv = VisualTreeHelperUtil.FindChild<ScrollViewer>(listBox);
                if (sv is null)
                {
                    WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ScrollViewer is Null");
                    return;
                }

                var pBase = sv.PointToScreen(new Point(0, 0));
                var posSelect = new BeldeVia.Point(pBase.X + sv.ActualWidth / 2, pBase.Y + sv.ActualHeight * 2 / 4);
                MainWindow.SelectImageFromDatabaseExplorer(posSelect);
            });
        }

        /// <summary>
        /// Moves the explorer's scroll position down by 3 from its current VerticalOffset. In WPF
        /// that unit is items when the viewer scrolls by item and device-independent pixels
        /// otherwise. Unlike the selection methods, there are no null checks before the lookups are
        /// used.
        /// </summary>
        private void VerticalScrollFromDatabaseExplorer()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var listBox = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
                var sv = VisualTreeHelperUtil.FindChild<ScrollViewer>(listBox);
                var scrollHeight = sv.VerticalOffset + 3;
                sv.ScrollToVerticalOffset(scrollHeight);
            });
        }

        /// <summary>
        /// Opens the context menu at the same point the Shift selection uses, three quarters of the
        /// way down. There is no dispatcher hop, so the visual-tree reads and PointToScreen need
        /// the caller to be on the UI thread.
        /// </summary>
        private void ShowContextMenuFromDatabaseExplorer()
        {
            var listBox = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
            var sv = VisualTreeHelperUtil.FindChild<ScrollViewer>(listBox);
            var pBase = sv.PointToScreen(new Point(0, 0));
            var posSelect = new BeldeVia.Point(pBase.X + sv.ActualWidth / 2, pBase.Y + sv.ActualHeight * 3 / 4);
            MainWindow.ShowContextMenuFromDatabaseExplorer(posSelect);
        }

        /// <summary>
        /// Passes the same three-quarters-down point to MainWindow.MoveMouseAndSelectLabelViews.
        /// Like ShowContextMenuFromDatabaseExplorer, it has to be called on the UI thread.
        /// </summary>
        private void MoveMouseAndSelectLabelViews()
        {
            var listBox = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
            var sv = VisualTreeHelperUtil.FindChild<ScrollViewer>(listBox);
            var pBase = sv.PointToScreen(new Point(0, 0));
            var posSelect = new BeldeVia.Point(pBase.X + sv.ActualWidth / 2, pBase.Y + sv.ActualHeight * 3 / 4);
            MainWindow.MoveMouseAndSelectLabelViews(posSelect);
        }

        /// <summary>
        /// Opens or closes the "overviewExpander" expander. With no parameter it always expands.
        /// Otherwise IsExpanded follows ShowDatabaseOverview. If the expander is not found, nothing
        /// happens and nothing is logged.
        /// </summary>
        private void ShowDataOverviewExplorer(IParameter param = default)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var expandDatabaseOverview = VisualTreeHelperUtil.FindVisualChildByName<Expander>(MainWindow, "overviewExpander");
                if (expandDatabaseOverview is not null)
                {
                    if (param is null)
                    {
                        expandDatabaseOverview.IsExpanded = true;
                    }
                    else
                    {
                        expandDatabaseOverview.IsExpanded = param.ShowDatabaseOverview;
                    }
                }
            });
        }

        /// <summary>
        /// Runs the explorer's AcceptView command synchronously on the UI thread. There is no null
        /// check on DatabaseExplorerViewModel here.
        /// </summary>
        private void AcceptViews()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var databaseExplorerTest = MainWindow.DatabaseExplorerViewModel;
                databaseExplorerTest.AcceptView.Execute(default);
            });
        }

        /// <summary>
        /// Switches the tool parameters to the GreenStandard mode, but only when the current tool
        /// parameters view model is a ToolParametersHighDetailGreenViewModel. The "is not" pattern
        /// also treats null as a mismatch and logs it. If no mode has that value, FirstOrDefault's
        /// default becomes the selected mode.
        /// </summary>
        private void GoToGreenFocus()
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MainWindow.ToolParametersViewModel is not ToolParametersHighDetailGreenViewModel toolParamsViewModel)
                    {
                        //Log
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ToolParametersHighDetailGreenViewModel is Null");
                        return;
                    }
                    var toolModes = toolParamsViewModel.ToolParameterModes
                        .FirstOrDefault(element => element.Value == ToolType.GreenStandard);
                    toolParamsViewModel.SelectedToolParameterMode = toolModes;
                });
            });
        }

        /// <summary>
        /// Confirms the check-train message box, but only when a tool pill is selected and its tool
        /// status is ready. It then clicks the screen center twice and presses Return, as
        /// CheckConfirmDialog does, but without a screenshot. It runs on the calling thread and
        /// returns silently when any precondition fails.
        /// </summary>
        private void CheckTrainDialog()
        {
            if (MainWindow.ToolChainViewModel is null)
            {
                return;
            }

            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel is null)
            {
                return;
            }
            
            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Status.IsReady)
            {
                if (MainWindow.CheckMessageBox(Resources.Generic_CheckTrain))
                {
                    var centerOfScreen = GetCenterOfScreen();
                    MainWindow.ClickOnce(centerOfScreen);
                    MainWindow.ClickOnce(centerOfScreen);
                    MainWindow.InputKey(System.Windows.Forms.Keys.Return);
                }
            }
        }

        /// <summary>
        /// Same as GoToGreenFocus except that it selects the GreenLegacy mode.
        /// </summary>
        private void GoToGreenHDM()
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MainWindow.ToolParametersViewModel is not ToolParametersHighDetailGreenViewModel toolParamsViewModel)
                    {
                        //Log
                        WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ToolParametersHighDetailGreenViewModel is Null");
                        return;
                    }
                    var toolModes = toolParamsViewModel.ToolParameterModes
                        .FirstOrDefault(element => element.Value == ToolType.GreenLegacy);
                    toolParamsViewModel.SelectedToolParameterMode = toolModes;
                });
            });
        }

        /// <summary>
        /// Runs the explorer's label commands in a background task. LabelViews runs when IsList is
        /// true, then LabelViewsForMultiSelection runs when IsSelected is true. Both can run in one
        /// call, in that order, and any flag that is not true skips its command.
        /// </summary>
        private void ShowLabelViews(IParameter param)
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var databaseExplorerTest = MainWindow.DatabaseExplorerViewModel;
                    if(param.LabelViewTest.IsList == true)
                    {
                        databaseExplorerTest.LabelViews.Execute(default);
                    }
                    if (param.LabelViewTest.IsSelected == true)
                    {
                        databaseExplorerTest.LabelViewsForMultiSelection.Execute(default);
                    }
                    
                });
            });            
        }

        /// <summary>
        /// Fills the open label dialog for the selected tool. Green tools get tags or a regular
        /// expression in a GreenTagViewModel dialog. Red tools get a good or bad label in a
        /// RedLabelDialogViewModel. BlueRead runs the dialog's Preview command. Other tool types
        /// change nothing. The method touches windows and view models directly, so it has to run on
        /// the UI thread. ApplyLabel then confirms or cancels the dialog.
        /// </summary>
        private void SetLabel(IParameter param)
        {
            if (MainWindow.ToolChainViewModel is null)
            {
                //Log
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ToolChainViewModel is Null");
                return;
            }    
            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel is null)
            {
                //Log
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SelectedToolPillViewModel is Null");
                return;
            }    
            var windows = Application.Current.Windows;
            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.GreenStandard ||
                MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.GreenLegacy)
            {
                foreach (var win in windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var newWorkspaceDlg = win as Dialog;
                        var tagData = newWorkspaceDlg.DataContext as GreenTagViewModel;
                        if (tagData is not null)
                        {
                            // The cast and the Exclusive test are reached only for GreenStandard,
                            // because && stops after a false first operand. Only a non-exclusive
                            // GreenStandard tool accepts several comma-separated tags. GreenLegacy
                            // and exclusive tools take the else branch, which handles TagName as
                            // one tag.
                            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.GreenStandard &&
                                (MainWindow.ToolParametersViewModel as GreenToolParametersViewModel).Exclusive == false)
                            {
                                if (param.LabelViewTest.IsTag)
                                {
                                    // TagName is split on commas. A value without a comma gives
                                    // one part and goes to the single-tag path below, even though
                                    // IsTag is set.
                                    var strTags = param.LabelViewTest.TagName.Split(',').ToList();
                                    if (strTags.Count > 1)
                                    {
                                        var tagStrings = string.Empty;
                                        // Each part is trimmed before the lookup in Tags. Unknown
                                        // parts switch the dialog to add-new mode and are
                                        // collected into one string joined with ", ". Known parts
                                        // are selected in the "lbNonExclusive" list box. For
                                        // example, "a,b,c" where only "b" exists selects "b" and
                                        // sets TagStringAddNew to "a, c".
                                        strTags.ForEach(element =>
                                        {
                                            var originTag = element.Trim();
                                            var tagExisting = tagData.Tags
                                                .Any(item =>  item == originTag);
                                            if (tagExisting == false)
                                            {
                                                if (tagData.ModeAddNewTag == false)
                                                {
                                                    tagData.ModeAddNewTag = true;
                                                }
                                                if (string.IsNullOrEmpty(tagStrings))
                                                {
                                                    tagStrings += element;
                                                }
                                                else
                                                {
                                                    tagStrings += ", " + element;
                                                }
                                            }
                                            else
                                            {
                                                var listBox = VisualTreeHelperUtil.FindVisualChildByName<ListBox>(newWorkspaceDlg, "lbNonExclusive");
                                                if (listBox is not null)
                                                {
                                                    var indexOfItem = tagData.Tags.IndexOf(originTag);
                                                    // The container is looked up at the tag's index in
                                                    // Tags, which relies on the list box showing its
                                                    // items in the same order as Tags.
                                                    var itemListBox = listBox.ItemContainerGenerator.ContainerFromIndex(indexOfItem) as ListBoxItem;
                                                    itemListBox.IsSelected = true;
                                                }
                                            }
                                        });

                                        // The collected string is assigned only in add-new mode.
                                        // When every part already exists, only list-box selections
                                        // are made.
                                        if (tagData.ModeAddNewTag)
                                        {
                                            tagData.TagStringAddNew = tagStrings;
                                        }
                                    }
                                    else
                                    {
                                        // A missing or empty Tags list means the tag cannot
                                        // already exist, so the dialog goes to add-new mode.
                                        // Otherwise add-new mode is on only when no existing tag
                                        // equals TagName exactly. The name then goes to
                                        // TagStringAddNew or TagStringFromExisting to match that
                                        // mode.
                                        if (tagData.Tags == null || tagData.Tags.Count == 0)
                                        {
                                            tagData.ModeAddNewTag = true;
                                        }
                                        else
                                        {
                                            tagData.ModeAddNewTag = !tagData.Tags
                                                .Any(element => element == param.LabelViewTest.TagName);
                                        }
                                        if (tagData.ModeAddNewTag)
                                        {
                                            tagData.TagStringAddNew = param.LabelViewTest.TagName;
                                        }
                                        else
                                        {
                                            tagData.TagStringFromExisting = param.LabelViewTest.TagName;
                                        }
                                    }                                    
                                }
                                else
                                {
                                    // When IsTag is false, the dialog switches to
                                    // regular-expression mode and takes
                                    // LabelViewTest.RegularExpression instead of a tag name.
                                    tagData.EditGreenTagMode = GreenTagViewModel.GreenTagMode.Regular_expression;
                                    tagData.TagStringFromRegularExpression = param.LabelViewTest.RegularExpression;
                                }
                            }
                            else
                            {
                                // Handles GreenLegacy and exclusive GreenStandard tools. The rules
                                // are the same as the single-tag path above, but TagName is never
                                // split, so a name containing commas is looked up and added as one
                                // tag.
                                if (param.LabelViewTest.IsTag)
                                {
                                    if (tagData.Tags == null || tagData.Tags.Count == 0)
                                    {
                                        tagData.ModeAddNewTag = true;
                                    }
                                    else
                                    {
                                        tagData.ModeAddNewTag = !tagData.Tags
                                            .Any(element => element == param.LabelViewTest.TagName);
                                    }
                                    if (tagData.ModeAddNewTag)
                                    {
                                        tagData.TagStringAddNew = param.LabelViewTest.TagName;
                                    }
                                    else
                                    {
                                        tagData.TagStringFromExisting = param.LabelViewTest.TagName;
                                    }
                                }
                                else
                                {
                                    tagData.EditGreenTagMode = GreenTagViewModel.GreenTagMode.Regular_expression;
                                    tagData.TagStringFromRegularExpression = param.LabelViewTest.RegularExpression;
                                }
                            }
                        }
                    }
                }
            }
            else if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.RedLegacy ||
                     MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.RedStandard)
            {
                foreach (var win in windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var newWorkspaceDlg = win as Dialog;
                        var labelData = newWorkspaceDlg.DataContext as RedLabelDialogViewModel;
                        if (labelData is not null)
                        {
                            // IsGood sets LabelNegative and IsBad sets LabelPositive. IsGood is
                            // checked first and wins when both are set. If neither is set, the
                            // dialog stays as it is.
                            if (param.LabelViewTest.IsGood)
                            {
                                labelData.LabelNegative = true;
                            }
                            else if (param.LabelViewTest.IsBad)
                            {
                                labelData.LabelPositive = true;
                            }
                        }
                    }
                }
            }
            else if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.BlueRead)
            {
                foreach (var win in windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var newWorkspaceDlg = win as Dialog;
                        var labelData = newWorkspaceDlg.DataContext as BlueReadLabelData;
                        if (labelData is not null)
                        {
                            // For BlueRead, nothing is copied from LabelViewTest. The dialog's
                            // Preview command runs, and ApplyLabel later runs Apply.
                            labelData.Preview.Execute(default);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finishes the label dialog that SetLabel filled in, choosing the dialog type by the
        /// selected tool's type, the same way SetLabel does. Like SetLabel, it checks for a tool
        /// chain and a selected pill first, and it has to run on the UI thread.
        /// </summary>
        private void ApplyLabel(IParameter param)
        {
            if (MainWindow.ToolChainViewModel is null)
            {
                //Log
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_ToolChainViewModel is Null");
                return;
            }
            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel is null)
            {
                //Log
                WriteLog($"[{INFO_RUN_FAIL_NOTWORKED}]_SelectedToolPillViewModel is Null");
                return;
            }
            var windows = Application.Current.Windows;
            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.GreenStandard ||
                MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.GreenLegacy)
            {
                foreach (var win in windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var newWorkspaceDlg = win as Dialog;
                        var tagData = newWorkspaceDlg.DataContext as GreenTagViewModel;
                        if (tagData is not null)
                        {
                            // For green tools, IsCancel closes the Dialog window directly instead
                            // of running a cancel command. Otherwise the tag view model's Apply
                            // command runs.
                            if (param.LabelViewTest.IsCancel)
                            {
                                newWorkspaceDlg.Close();
                            }
                            else
                            {
                                tagData.Apply.Execute(default);
                            }
                        }
                    }
                }
            }
            else if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.RedLegacy ||
                     MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.RedStandard)
            {
                foreach (var win in windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var newWorkspaceDlg = win as Dialog;
                        var labelData = newWorkspaceDlg.DataContext as RedLabelDialogViewModel;
                        if (labelData is not null)
                        {
                            // For red tools, IsCancel runs the dialog's own Cancel command, and
                            // any other value runs Apply.
                            if (param.LabelViewTest.IsCancel)
                            {
                                labelData.Cancel.Execute(default);
                            }
                            else
                            {
                                labelData.Apply.Execute(default);
                            }
                        }
                    }
                }
            }
            else if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == ToolType.BlueRead)
            {
                foreach (var win in windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var newWorkspaceDlg = win as Dialog;
                        var labelData = newWorkspaceDlg.DataContext as BlueReadLabelData;
                        if (labelData is not null)
                        {
                            // For BlueRead, Apply always runs. IsCancel is not consulted.
                            labelData.Apply.Execute(default);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the model editor through the selected pill's EditModelsToolCommand, but only for
        /// Blue and BlueRead tools. With no tool chain, no selected pill or any other tool type, it
        /// returns without logging. The check and the command run on the UI thread inside a task,
        /// and this method does not wait for that task.
        /// </summary>
        private void OpenModelEditorView()
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MainWindow.ToolChainViewModel is null)
                    {
                     return;
                    }
                    if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel is null)
                    {
                        return;
                    }
                    if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type != ToolType.Blue &&
                        MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type != ToolType.BlueRead)
                    {
                        return;
                    }
                    MainWindow.ToolChainViewModel.SelectedToolPillViewModel.EditModelsToolCommand.Execute(default);
                });
            });
        }
    }
}
