/*
 * Drives the training GUI from test code by reaching into live WPF windows and view models, then
 * executing their commands or setting their properties. Most of this runs inside
 * Application.Current.Dispatcher.Invoke, so UI objects are touched on their own thread. Dialog
 * steps share one pattern: scan Application.Current.Windows for windows of exact type Dialog and
 * act on each one whose DataContext is the expected view model, passing over dialogs of another
 * kind. A flow such as selecting a training set needs the opening command first
 * (ShowSelectTrainingSet), then property setting (SetSelectTrainingSet), then apply or close.
 * Mouse-driven steps compute screen points inside the database explorer's ScrollViewer and hand
 * them to MainWindow helpers, and several steps start a Task so the caller returns without waiting
 * for the UI work.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UITesting;
using Microsoft.VisualStudio.TestTools.UITesting.WinControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.VisualStudio.TestTools.UITest.Extension;
using System.Windows.Ink;
using System.Windows.Input.StylusPlugIns;
using BeldeVia.UI;
using BeldeVia.Training.UI.Interfaces;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.Training.UI;
using BeldeVia.Training;

namespace BeldeVia.Training.GUI.Tests
{
    using FluentAssertions;
    using System.Windows;

    using NUnit.Framework;

    using BeldeVia.Training.GUI.Tests.Interface;
    using Newtonsoft.Json.Linq;
    using System.Web.UI.Design.WebControls;

    using Forms = System.Windows.Forms;
    using Form = System.Windows.Forms.Form;
    using Button = System.Windows.Controls.Button;
    using Point = BeldeVia.Point;
    using GS.Common.Encodes;
    using GS.Common.Helpers;
    using System.Windows.Controls;
    using ListBox = System.Windows.Controls.ListBox;

    /// <summary>
    /// Test class using CodedUI tests.
    /// </summary>
    public partial class CodedUITest : ICodedUITest
    {
        #region Implements Commands UI
        /// <summary>
        /// Sets the colour picker's ColorString from the test parameters and then runs its Apply
        /// command, for every open Dialog whose DataContext is a ColorPicker. Windows of other
        /// types or with other contexts are left alone, and nothing happens if no such dialog is
        /// open.
        /// </summary>
        private void ApplyChangedSet(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (Window win in Application.Current.Windows)
                {              
                    if (win.GetType() == typeof(Dialog))
                    {
                        var dialog = win as Dialog;
                        var dialogVM = dialog.DataContext as ColorPicker;
                        if (dialogVM != null)
                        {
                            dialogVM.ColorString = param.TrainTest.SetColor;
                            dialogVM.Apply.Execute(null);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Fails early with a log entry when MainWindow has no database explorer view model, since
        /// the command below would otherwise be invoked on null.
        /// </summary>
        private void ShowSelectTrainingSet()
        {
            var databaseExplorerTest = MainWindow.DatabaseExplorerViewModel;
            if (databaseExplorerTest == null)
            {
                WriteLog($"[{INFO_RUN_FAIL}]_ShowSelectTrainingSet");
                return;
            }

            // The command runs on the dispatcher from a pool thread, so this method returns before
            // the command has run; the following steps find the dialog it opens by scanning the
            // application's windows. Success is logged only after Execute returns.
            System.Threading.Tasks.Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                     {
                         databaseExplorerTest.SelectTrainingSet.Execute(null);
                         WriteLog(INFO_RUN_SUCCESS);
                     });                      
            });
        }

        /// <summary>
        /// Fills the select-training-set dialog from the test parameters: Percent takes the ratio,
        /// IsFromAll clears FilteredTrainingSet, and IsFromSets sets it and then ticks or unticks
        /// each named target.
        /// </summary>
        private void SetSelectTrainingSet(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (Window win in Application.Current.Windows)
                {
                    if (win.GetType() == typeof(Dialog))
                    {
                        var dialog = win as Dialog;
                        var dialogVM = dialog.DataContext as SelectTrainingSetViewModel;
                        // Leaving the lambda here ends the whole window scan, so a Dialog with
                        // another DataContext that is enumerated first stops any later dialog from
                        // being filled.
                        if (dialogVM == null)
                        {
                            return;
                        }

                        dialogVM.Percent = param.TrainTest.Ratio;

                        if (param.TrainTest.IsFromAll)
                        {
                            dialogVM.FilteredTrainingSet = false;
                        }

                        // When both flags are true the later branch wins, leaving
                        // FilteredTrainingSet true; when neither is true the filter flag keeps
                        // whatever value the dialog already had.
                        if (param.TrainTest.IsFromSets)
                        {
                            dialogVM.FilteredTrainingSet = true;

                            foreach (var set in param.TrainTest.SetList)
                            {
                                // First throws InvalidOperationException if no target has the
                                // set's name, so every SetName in the parameters has to match a
                                // target shown in the dialog. For example, SetList entries ("A",
                                // true) and ("B", false) select target A and deselect target B;
                                // targets not listed keep their state.
                                var target = dialogVM.Targets.First(element => element.Name == set.SetName);
                                target.IsSelected = set.IsUsingTrainSet;
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Runs the Apply command of the open select-training-set dialog; one task is started per
        /// Dialog window, and the method returns without waiting for any of them.
        /// </summary>
        private void ApplySelectTrainingSet()
        {
            foreach (Window win in Application.Current.Windows)
            {
                if (win.GetType() == typeof(Dialog))
                {
                    System.Threading.Tasks.Task.Run(() =>
                     {
                         Application.Current.Dispatcher.Invoke(() =>
                         {
                             // win is the loop variable captured by the lambda; each iteration has
                             // its own copy, so each task inspects the window it was started for.
                             var dialog = win as Dialog;
                             var dialogVM = dialog.DataContext as SelectTrainingSetViewModel;

                             if (dialogVM != null)
                             {
                                 dialogVM.Apply.Execute(null);
                             }

                             return;
                         });
                     });
                }
            }
        }

        /// <summary>
        /// Closes the select-training-set dialog: for each Dialog bound to
        /// SelectTrainingSetViewModel, it first calls MainWindow.CloseMessageBox with the
        /// select-training-set resource text and then closes the dialog window itself.
        /// </summary>
        private void CheckSelectTrainingSet()
        {
            WindowCollection win = Application.Current.Windows;
            foreach (Window selectTrainingSetWin in win)
            {
                if (selectTrainingSetWin.GetType() == typeof(Dialog))
                {
                    var dialog = selectTrainingSetWin as Dialog;
                    var dialogVM = dialog.DataContext as SelectTrainingSetViewModel;

                    if (dialogVM != null)
                    {
                        MainWindow.CloseMessageBox(BeldeVia.UI.Properties.Resources.DatabaseCommands_SelectTrainingSet);
                        dialog.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Hands the work to MainWindow on a pool thread and returns at once; no dispatcher call is
        /// made here, so MainWindow.AddViewsToTrainingSet is reached off the UI thread.
        /// </summary>
        private void AddViewsToTrainingSet()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                MainWindow.AddViewsToTrainingSet();
            });
        }

        /// <summary>
        /// Same pattern as AddViewsToTrainingSet: the call runs on a pool thread and the caller
        /// does not wait for it.
        /// </summary>
        private void RemoveViewsToTrainingSet()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                MainWindow.RemoveViewsToTrainingSet();
            });
        }

        /// <summary>
        /// Only when MainWindow.CheckMessageBox reports the generic confirm text does it call
        /// PrintScreen, click the screen centre twice and press Return; otherwise nothing is sent.
        /// </summary>
        private void CheckConfirmDialog()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.Generic_Confirm))
                {
                    PrintScreen(null);
                    MainWindow.ClickOnce(GetCenterOfScreen());
                    MainWindow.ClickOnce(GetCenterOfScreen());

                    MainWindow.InputKey(Forms.Keys.Return);
                }
            });
        }

        /// <summary>
        /// Each of the mouse-driven explorer selection methods finds the DatabaseExplorerListBox
        /// and its ScrollViewer, logs a failure and stops if either is missing, and passes a screen
        /// point inside the viewer to the matching MainWindow helper.
        /// </summary>
        private void SelectImagesFromDatabaseExplorerWithLeftShift()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var databaseExplorer = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
                if (databaseExplorer == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }
                var scrollViewer = VisualTreeHelperUtil.FindChild<ScrollViewer>(databaseExplorer);
                if (scrollViewer == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

                // PointToScreen converts the viewer's top-left corner to screen coordinates, so
                // the offsets below are measured from that corner.
                System.Windows.Point mousePoint = scrollViewer.PointToScreen(new System.Windows.Point(0, 0));

                // Horizontal centre, three quarters down. For a viewer whose corner is at screen
                // (100, 200) and whose size is 400 by 300, the point is (100 + 200, 200 + 225) =
                // (300, 425).
                var middlePoint = new Point(mousePoint.X + (scrollViewer.ActualWidth / 2), mousePoint.Y + scrollViewer.ActualHeight * 3 / 4);
                MainWindow.SelectImagesFromDatabaseExplorerWithLeftShift(middlePoint);
            });
        }

        private void SelectImagesFromDatabaseExplorerWithLeftCtrl()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var databaseExplorer = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
                if (databaseExplorer == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }
                var scrollViewer = VisualTreeHelperUtil.FindChild<ScrollViewer>(databaseExplorer);
                if (scrollViewer == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

                System.Windows.Point mousePoint = scrollViewer.PointToScreen(new System.Windows.Point(0, 0));

                // Horizontal centre, one quarter down: with the same (100, 200) corner and 400 by
                // 300 size, this gives (300, 275), above the three-quarter point used for the
                // Shift selection.
                var middlePoint = new Point(mousePoint.X + (scrollViewer.ActualWidth / 2), mousePoint.Y + scrollViewer.ActualHeight * 1 / 4);
                MainWindow.SelectImagesFromDatabaseExplorerWithLeftCtrl(middlePoint);
            });
        }

        /// <summary>
        /// Selects an image by index rather than by mouse: the list box is found by the element
        /// name "listBox", and the index comes from param.SelectImageTest.IndexOfImage.
        /// </summary>
        private void SelectImageUnit(IParameter param)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var databaseExplorer = VisualTreeHelperUtil.FindVisualChildByName<DatabaseExplorerListBox>(MainWindow, "listBox");
                if (databaseExplorer == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }
                var scrollViewer = VisualTreeHelperUtil.FindChild<ScrollViewer>(databaseExplorer);
                if (scrollViewer == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

                // Selection is attempted only when the list has a source and at least one item; an
                // empty or unbound list is logged as a failure.
                if (databaseExplorer.ItemsSource != null && databaseExplorer.Items.Count != 0)
                {
                    databaseExplorer.SelectedIndex = param.SelectImageTest.IndexOfImage;
                    // ScrollIntoView brings the selected item into the visible part of the list.
                    databaseExplorer.ScrollIntoView(databaseExplorer.SelectedItem);
                }
                else
                {
                    WriteLog(INFO_RUN_FAIL);
                }
            });
        }

        private void SelectImageFromDatabaseExplorer()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var databaseExplorer = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
                if (databaseExplorer == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }
                var scrollViewer = VisualTreeHelperUtil.FindChild<ScrollViewer>(databaseExplorer);
                if (scrollViewer == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

                System.Windows.Point mousePoint = scrollViewer.PointToScreen(new System.Windows.Point(0, 0));

                // Horizontal centre, half way down: corner (100, 200) and size 400 by 300 give
                // (300, 350).
                var middlePoint = new Point(mousePoint.X + (scrollViewer.ActualWidth / 2), mousePoint.Y + scrollViewer.ActualHeight * 2 / 4);
                MainWindow.SelectImageFromDatabaseExplorer(middlePoint);
            });
        }

        private void VerticalScrollFromDatabaseExplorer()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var databaseExplorer = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
                var scrollViewer = VisualTreeHelperUtil.FindChild<ScrollViewer>(databaseExplorer);
                // Moves the explorer down by 3 from the current offset; for a ScrollViewer the
                // unit is items when content scrolls logically and device-independent pixels
                // otherwise.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 3);
            });
        }

        private void ShowContextMenuFromDatabaseExplorer()
        {
            var databaseExplorer = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
            var scrollViewer = VisualTreeHelperUtil.FindChild<ScrollViewer>(databaseExplorer);
            System.Windows.Point mousePoint = scrollViewer.PointToScreen(new System.Windows.Point(0, 0));

            // Uses the same three-quarter point as the Shift selection, so the context menu opens
            // over the area that selection targeted.
            var middlePoint = new Point(mousePoint.X + (scrollViewer.ActualWidth / 2), mousePoint.Y + scrollViewer.ActualHeight * 3 / 4);
            MainWindow.ShowContextMenuFromDatabaseExplorer(middlePoint);        
        }

        private void MoveMouseAndSelectLabelViews()
        {
            var databaseExplorer = VisualTreeHelperUtil.FindChild<DatabaseExplorerListBox>(MainWindow);
            var scrollViewer = VisualTreeHelperUtil.FindChild<ScrollViewer>(databaseExplorer);
            System.Windows.Point mousePoint = scrollViewer.PointToScreen(new System.Windows.Point(0, 0));

            // Also aims at the three-quarter point (centre horizontally, 3/4 of the viewer height
            // down) before MainWindow moves the mouse and selects label views.
            var middlePoint = new Point(mousePoint.X + (scrollViewer.ActualWidth / 2), mousePoint.Y + scrollViewer.ActualHeight * 3/4);
            MainWindow.MoveMouseAndSelectLabelViews(middlePoint);
        }

        /// <summary>
        /// With no parameter the overview expander is opened; with one, its IsExpanded follows
        /// param.ShowDatabaseOverview.
        /// </summary>
        private void ShowDataOverviewExplorer(IParameter param = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var overviewExpander = VisualTreeHelperUtil.FindVisualChildByName<Expander>(MainWindow, "overviewExpander");
                // The following if/else is the whole body of this null check, so nothing is
                // changed when no element named "overviewExpander" is found.
                if (overviewExpander != null)
                if (param == null)
                {
                    overviewExpander.IsExpanded = true;
                }
                else
                {
                    overviewExpander.IsExpanded = param.ShowDatabaseOverview;
                }
            });
        }

        /// <summary>
        /// Runs the database explorer's AcceptView command on the UI thread and waits for it, since
        /// Dispatcher.Invoke is synchronous.
        /// </summary>
        private void AcceptViews()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var databaseExplorer = MainWindow.DatabaseExplorerViewModel;
                databaseExplorer.AcceptView.Execute(null);
            });
        }
        /// <summary>
        /// Switches the selected tool's parameter mode to GreenFocus. The tool parameters view
        /// model has to be the high-detail green one; otherwise a failure is logged and nothing
        /// changes.
        /// </summary>
        private void GoToGreenFocus()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var tool = MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;
                    if (tool == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    // FirstOrDefault yields null when no mode has the GreenFocus value, and that
                    // null is then assigned as the selected mode.
                    var param = tool.ToolParameterModes.FirstOrDefault(element => element.Value == BeldeVia.ToolType.GreenFocus);
                    tool.SelectedToolParameterMode = param;
                });
            });
        }

        /// <summary>
        /// Confirms the train prompt only when a tool is selected, that tool's status is ready, and
        /// MainWindow finds a message box with the generic check-train text; then it clicks the
        /// screen centre twice and presses Return.
        /// </summary>
        private void CheckTrainDialog()
        {
            if (MainWindow.ToolChainViewModel == null)
            {
                return;
            }

            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel == null)
            {
                return;
            }

            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Status.IsReady && MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.Generic_CheckTrain))
            {
                MainWindow.ClickOnce(GetCenterOfScreen());
                MainWindow.ClickOnce(GetCenterOfScreen());

                MainWindow.InputKey(Forms.Keys.Return);
            }
        }

        /// <summary>
        /// Same as GoToGreenFocus, but picks the GreenHighDetectionMask mode.
        /// </summary>
        private void GoToGreenHDM()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var tool = MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;
                    if (tool == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    var param = tool.ToolParameterModes.FirstOrDefault(element => element.Value == BeldeVia.ToolType.GreenHighDetectionMask);
                    tool.SelectedToolParameterMode = param;
                });
            });
        }

        /// <summary>
        /// Runs the explorer's label-views commands from the test flags: IsList runs LabelViews and
        /// IsSelected runs LabelViewsForMultiSelection. If both are set, both run in that order; if
        /// neither is set, nothing runs.
        /// </summary>
        private void ShowLabelViews(IParameter param)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var databaseExplorer = MainWindow.DatabaseExplorerViewModel;

                    if (param.LabelViewTest.IsList)
                    {
                        databaseExplorer.LabelViews.Execute(null);
                    }

                    if (param.LabelViewTest.IsSelected)
                    {
                        databaseExplorer.LabelViewsForMultiSelection.Execute(null);
                    }
                });
            });
        }

        /// <summary>
        /// Fills the open label dialog for the selected tool. Green tools (GreenFocus,
        /// GreenHighDetectionMask) use a GreenTagViewModel, and red tools (RedLocateModel,
        /// RedClassificationHighDetectionModel) use a RedLabelDialogViewModel; any other tool type
        /// is ignored.
        /// </summary>
        private void SetLabel(IParameter param)
        {
            if (MainWindow.ToolChainViewModel == null)
            {
                return;
            }

            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel == null)
            {
                return;
            }

            WindowCollection win = Application.Current.Windows;

            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == BeldeVia.ToolType.GreenFocus
                || MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == BeldeVia.ToolType.GreenHighDetectionMask)
            {
                foreach (Window winTag in win)
                {
                    if (winTag.GetType() == typeof(Dialog))
                    {
                        var dialog = winTag as Dialog;
                        var tagVM = dialog.DataContext as GreenTagViewModel;
                        if (tagVM != null)
                        {
                            if (param.LabelViewTest.IsTag)
                            {
                                // Chooses between adding a new tag and reusing an existing one:
                                // with no tags the new-tag mode is forced, otherwise it is on only
                                // when the name is absent. For example, with Tags {"A", "B"},
                                // TagName "C" sets TagStringAddNew to "C", while TagName "A" sets
                                // TagStringFromExisting to "A".
                                if (tagVM.Tags == null || tagVM.Tags.Count == 0)
                                {
                                    tagVM.ModeAddNewTag = true;
                                }
                                else
                                {
                                    tagVM.ModeAddNewTag = !tagVM.Tags.Any(element => element == param.LabelViewTest.TagName);
                                }

                                if (tagVM.ModeAddNewTag)
                                {
                                    tagVM.TagStringAddNew = param.LabelViewTest.TagName;
                                }
                                else
                                {
                                    tagVM.TagStringFromExisting = param.LabelViewTest.TagName;
                                }
                            }
                            else
                            {
                                // Without IsTag, the dialog is switched to regular-expression mode
                                // and given the pattern from the parameters.
                                tagVM.EditGreenTagMode = GreenTagViewModel.GreenTagMode.RegExpr;
                                tagVM.TagStringFromRegularExpression = param.LabelViewTest.RegularExpression;
                            }
                        }      
                    }
                }
            }
            else if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == BeldeVia.ToolType.RedLocateModel
                || MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == BeldeVia.ToolType.RedClassificationHighDetectionModel)
            {
                foreach (Window winTag in win)
                {
                    if (winTag.GetType() == typeof(Dialog))
                    {
                        var dialog = winTag as Dialog;
                        var tagVM = dialog.DataContext as RedLabelDialogViewModel;
                        if (tagVM != null)
                        {
                            // IsGood maps to LabelNegative and IsBad to LabelPositive. IsGood is
                            // checked first, so it wins if both are set; with neither set, the
                            // dialog is left untouched.
                            if (param.LabelViewTest.IsGood)
                            {
                                tagVM.LabelNegative = true;
                            }
                            else if (param.LabelViewTest.IsBad)
                            {
                                tagVM.LabelPositive = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finishes the label dialog opened for the selected tool, choosing the dialog type by tool
        /// family as SetLabel does, and either cancels or applies according to
        /// param.LabelViewTest.IsCancel.
        /// </summary>
        private void ApplyLabel(IParameter param)
        {
            if (MainWindow.ToolChainViewModel == null)
            {
                return;
            }

            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel == null)
            {
                return;
            }

            WindowCollection win = Application.Current.Windows;

            if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == BeldeVia.ToolType.GreenFocus
                || MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == BeldeVia.ToolType.GreenHighDetectionMask)
            {
                foreach (Window winTag in win)
                {
                    if (winTag.GetType() == typeof(Dialog))
                    {
                        var dialog = winTag as Dialog;
                        var tagVM = dialog.DataContext as GreenTagViewModel;
                        if (tagVM != null)
                        {
                            if (param.LabelViewTest.IsCancel)
                            {
                                // For the green tag dialog a cancel closes the window directly,
                                // whereas the red dialog below is cancelled through its Cancel
                                // command.
                                dialog.Close();
                            }
                            else
                            {
                                tagVM.Apply.Execute(null);
                            }
                        }
                    }
                }
            }
            else if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == BeldeVia.ToolType.RedLocateModel
                || MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type == BeldeVia.ToolType.RedClassificationHighDetectionModel)
            {
                foreach (Window winTag in win)
                {
                    if (winTag.GetType() == typeof(Dialog))
                    {
                        var dialog = winTag as Dialog;
                        var tagVM = dialog.DataContext as RedLabelDialogViewModel;
                        if (tagVM != null)
                        {
                            if (param.LabelViewTest.IsCancel)
                            {
                                tagVM.Cancel.Execute(null);
                            }
                            else
                            {
                                tagVM.Apply.Execute(null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the model editor only for BlueLocate or BlueClassification tools by running the
        /// pill's EditModelsToolCommand. With no tool chain, no selected pill or another tool type,
        /// it returns without doing anything. The method itself returns before the command runs.
        /// </summary>
        private void OpenModelEditorView()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MainWindow.ToolChainViewModel == null)
                    {
                        return;
                    }

                    if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel == null)
                    {
                        return;
                    }

                    if (MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type != BeldeVia.ToolType.BlueLocate
                        && MainWindow.ToolChainViewModel.SelectedToolPillViewModel.Tool.Type != BeldeVia.ToolType.BlueClassification)
                    {
                        return;
                    }

                    MainWindow.ToolChainViewModel.SelectedToolPillViewModel.EditModelsToolCommand.Execute(null);
                });
            });
        }
        #endregion
    }
}
