using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using BeldeVia.Training.GUI.Tests.Interface;
using BeldeVia.Training.UI;
using Keyboard = System.Windows.Input.Keyboard;
using System.Windows.Forms;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.UI.SuaResize;
using BeldeVia.UI;
using Key = System.Windows.Input.Key;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI.ViewModels;
using System.Windows.Input;
using System.Threading.Tasks;
using Application = System.Windows.Application;
using ListBox = System.Windows.Controls.ListBox;

namespace BeldeVia.Training.GUI.Tests
{
    public partial class CodedUITest : ICodedUITest
    {
        /// <summary>
        /// Selects the layout region at _layoutIndex in each open model editor window by clicking
        /// the centre of its rectangle, and remembers that region for MoveLayout.
        /// </summary>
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
                    ListBox lb = VisualTreeHelperUtil.FindVisualChildByName<ListBox>(lmvev, "RegionList");

                    // ContainerFromIndex returns null when the item at _layoutIndex has not been
                    // generated, for example when it is scrolled out of a virtualized list, and
                    // the following lines would then throw.
                    var item = lb.ItemContainerGenerator.ContainerFromIndex(_layoutIndex) as ListBoxItem;
                    var itemViewModel = item.DataContext as LayoutModelRegionViewModel;
                    // The selected region is kept so the next MoveLayout call can set its origin
                    // and size directly rather than dragging it on screen.
                    _selectedLayout = itemViewModel.Region;

                    System.Windows.Shapes.Rectangle rectangle = VisualTreeHelperUtil.FindDescendant<System.Windows.Shapes.Rectangle>(item);

                    // The click target is the centre of the region's rectangle in screen
                    // coordinates, so the rectangle must be laid out and visible when this runs.
                    System.Windows.Point point1 = rectangle.PointToScreen(new System.Windows.Point(0.0, 0.0));
                    BeldeVia.Point locatePoint = new BeldeVia.Point(point1.X + (rectangle.ActualWidth / 2), point1.Y + (rectangle.ActualHeight / 2));

                    MainWindow.BlueLocateSelectModel(locatePoint);
                }
            }
        }

        //Layout 이동
        private void MoveLayout(IParameter param)
        {
            if (_selectedLayout == null)
            {
                return;
            }

            // Parameter positions and sizes are divided by 100 before being applied to the region,
            // so a PosX of 2500 becomes an origin X of 25. The integer or floating nature of the
            // division depends on the parameter types.
            _selectedLayout.Origin = new Point(param.BlueLocateTest.Layouts[_layoutIndex].PosX / 100, param.BlueLocateTest.Layouts[_layoutIndex].PosY / 100);
            _selectedLayout.Size = new Size(param.BlueLocateTest.Layouts[_layoutIndex].Width / 100, param.BlueLocateTest.Layouts[_layoutIndex].Height / 100);

            // Advancing the index here makes the next SelectLayout and MoveLayout pair act on the
            // following region in the list, so the two steps must be called in that order for each
            // layout.
            _layoutIndex++;
        }

        private void CloseEditModels()
        {
            WindowCollection wins = Application.Current.Windows;
            foreach (Window win in wins)
            {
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
            BlueViewControl view = VisualTreeHelperUtil.FindChild<BlueViewControl>(MainWindow);

            if (view == null)
            {
                WriteLog(INFO_RUN_FAIL);
                return;
            }

            int count = 4;
            System.Windows.Point point = view.PointToScreen(new System.Windows.Point(0.0, 0.0));
            // The start X uses ActualHeight, not ActualWidth, so on a non-square view the start
            // point sits at a quarter of the height from both the left and top edges.
            BeldeVia.Point startPoint = new BeldeVia.Point(point.X + view.ActualHeight * 1 / count, point.Y + view.ActualHeight * 1 / count);
            BeldeVia.Point endPoint = new BeldeVia.Point(point.X + view.ActualWidth * 3 / count, point.Y + view.ActualHeight * 3 / count);
            // The diagonal from start to end is split into count equal steps. With count 4 and a
            // 400 by 400 view, start is at 100,100, end at 300,300 and each step is 50 pixels, so
            // clicks land at 100, 150, 200 and 250.
            double w = Math.Abs(startPoint.X - endPoint.X) / count;
            double h = Math.Abs(startPoint.Y - endPoint.Y) / count;

            for (int i = 0; i < count; i++)
            {
                BeldeVia.Point clickPoint = new BeldeVia.Point(startPoint.X + (w * i), startPoint.Y + (h * i));
                MainWindow.ClickOnce(clickPoint);
                // The pause between clicks gives the application time to create each feature
                // before the next click arrives.
                Thread.Sleep(SleepTime);
            }

            WriteLog(INFO_RUN_SUCCESS);

            return;
        }

        //Feature 생성하기('T'이미지 위에)
        private  void ClickOnceForBlue()
        {
            // The work is queued to a background task and marshalled back to the UI thread, so
            // this method returns before the click happens and callers cannot wait for it.
            Task.Factory.StartNew(() => {
                Application.Current.Dispatcher.Invoke(() => {
                    BlueViewControl view = VisualTreeHelperUtil.FindChild<BlueViewControl>(MainWindow);
                    if (view == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }
                    System.Windows.Point point = view.PointToScreen(new System.Windows.Point(0.0, 0.0));
                    // The click X also uses ActualHeight, so the point is half the height in from
                    // the left, which is the centre only when the view is square.
                    BeldeVia.Point clickPoint = new BeldeVia.Point(point.X + view.ActualHeight * 1 / 2, point.Y + view.ActualHeight * 1 / 2);
                    MainWindow.ClickOnce(clickPoint);
                    return;
                });

            });
        }

        //Feature 생성 갯수 체크
        private void CheckFeatureMsgBox()
        {
            // The editing-features message box appearing means the feature count check did not
            // pass; it is dismissed with two centre clicks and Return before the failure is
            // logged.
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
            IToolViewerViewModel toolViewerViewModel = MainWindow.ViewerViewModel as IToolViewerViewModel;
            IBlueViewOverlayViewModel blueViewerOverlayViewMode = toolViewerViewModel.ViewOverlayViewModel as IBlueViewOverlayViewModel;

            // Features are numbered from 1 in their listed order: Red tools get names T1, T2 and
            // so on, Green tools get 1, 2 and so on. Other tool types leave the names unchanged.
            int toolId = 0;
            switch (toolViewerViewModel.Tool.Type)
            {
                case ToolType.Red:
                    {
                        foreach (var feature in blueViewerOverlayViewMode.LabeledFeatures)
                        {
                            feature.Name = $"T{ ++toolId }";
                        }
                    }
                    break;
                case ToolType.Green:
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
                            // Adds a Regex model through the editor's command in every open model
                            // editor window whose DataContext is a tool models view model.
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
                        // toolModelsViewModel is not checked for null here, unlike in
                        // CreateRegexModel, so a model editor window with another DataContext
                        // throws.
                        RegexModelEditorViewModel regexModelEditorViewModel = toolModelsViewModel.ModelEditorViewModel as RegexModelEditorViewModel;

                        if (regexModelEditorViewModel != null)
                        {
                            IRegexModel regModel = regexModelEditorViewModel.Model as IRegexModel;
                            // The regex is only set when the current model editor is a Regex
                            // editor, so CreateRegexModel has to run first.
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
                        StringModelEditorViewModel regexModelEditorViewModel = toolModelsViewModel.ModelEditorViewModel as StringModelEditorViewModel;

                        if (regexModelEditorViewModel != null)
                        {
                            IStringModel stringModel = regexModelEditorViewModel.Model as IStringModel;
                            // Only the minimum length is taken from the parameters, and only when
                            // the current editor is a String editor, so CreateStringModel has to
                            // run first.
                            stringModel.MinLength = param.BlueReadTest.StringLength;
                        }
                    }
                }
            }
        }

        //Red Mode 변경
        private void GoToRedFocus()
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() => {
                    ToolParametersHighDetailRedViewModel toolParametersViewModelBase = MainWindow.ToolParametersViewModel as ToolParametersHighDetailRedViewModel;

                    if (toolParametersViewModelBase == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }
                    // FirstOrDefault yields null when no mode with this tool type is offered, and
                    // that null is assigned as the selected mode.
                    toolParametersViewModelBase.SelectedToolParameterMode = toolParametersViewModelBase.ToolParameterModes.FirstOrDefault(element => element.Value == ToolType.RedHighDetail);
                    return;
                });
            });
        }

        private void GoToRedHDM()
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() => {
                    RedToolParametersViewModel toolParametersViewModelBase = MainWindow.ToolParametersViewModel as RedToolParametersViewModel;

                    if (toolParametersViewModelBase == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }
                    toolParametersViewModelBase.SelectedToolParameterMode = toolParametersViewModelBase.ToolParameterModes.FirstOrDefault(element => element.Value == ToolType.RedHDM);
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
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }
                    // When no key matches, FirstOrDefault returns a default pair whose Value is
                    // null, which the following check treats as a failure. Keys are compared in
                    // upper case so the match ignores case.
                    var trainMode = toolParametersViewModelBase.AvailableTrainingModes.FirstOrDefault(element => element.Key.ToUpper() == "UNSUPERVISED").Value;

                    if (string.IsNullOrEmpty(trainMode))
                    {
                        WriteLog(INFO_RUN_FAIL);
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
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    // The comparison is exact after upper-casing, so a key such as "Unsupervised"
                    // does not match "SUPERVISED".
                    var trainMode = toolParametersViewModelBase.AvailableTrainingModes.FirstOrDefault(element => element.Key.ToUpper() == "SUPERVISED").Value;

                    if (string.IsNullOrEmpty(trainMode))
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    toolParametersViewModelBase.TrainingMode = trainMode;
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
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

                RedToolViewerViewModel redToolViewModel = viewerViewModel as RedToolViewerViewModel;

                if (redToolViewModel == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

                ICommand editRegionCommand = redToolViewModel.EditRegions;

                // Success is only logged when the command can execute; when it cannot, nothing is
                // logged.
                if (editRegionCommand.CanExecute(null))
                {
                    editRegionCommand.Execute(null);
                    WriteLog(INFO_RUN_SUCCESS);
                }
                return;
            });
        }

        private async Task DrawRegion(IParameter param)
        {
            await Task.Run(() => {
                Application.Current.Dispatcher.Invoke(() => {
                    Viewer viewer = VisualTreeHelperUtil.FindChild<BeldeVia.Training.UI.Viewer>(MainWindow);
                    ScrollViewer scroll = VisualTreeHelperUtil.FindVisualChildByName<ScrollViewer>(viewer, "scrollViewer");

                    if (scroll == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    System.Windows.Point point = scroll.PointToScreen(new System.Windows.Point(0.0, 0.0));
                    // Regions are drawn starting from the centre of the viewer's scroll area in
                    // screen coordinates.
                    BeldeVia.Point clickPoint = new BeldeVia.Point(point.X + scroll.ActualWidth / 2, point.Y + scroll.ActualHeight / 2);
                    MainWindow.DrawRegions(clickPoint);
                    WriteLog(INFO_RUN_SUCCESS);
                    return;
                });
            });
        }

        private void ApplyRegion()
        {
            Application.Current.Dispatcher.Invoke(() => {
                IViewerViewModel viewerViewModel = MainWindow.ViewerViewModel;

                if (viewerViewModel == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

                RedToolViewerViewModel redToolViewModel = viewerViewModel as RedToolViewerViewModel;

                if (redToolViewModel == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

                if (redToolViewModel.EditorViewModel == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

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
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

                RedToolViewerViewModel redToolViewModel = viewerViewModel as RedToolViewerViewModel;

                if (redToolViewModel == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

                if (redToolViewModel.EditorViewModel == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }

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
            // Expert mode is switched on through the messenger, presumably so that the resize
            // options become available for the following resize steps.
            IsExpertModeChangedMessage msg = new IsExpertModeChangedMessage(true);
            Messenger.Default.Send<IsExpertModeChangedMessage>(msg);
        }

        private async Task SetResizeInfo(IParameter param)
        {
            await Task.Run(() => {

                Application.Current.Dispatcher.Invoke(() => {

                    if (MainWindow.ToolParametersViewModel == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    ToolParametersHighDetailGreenViewModel hdToolParametersViewModel = MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;

                    if (hdToolParametersViewModel == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }
                    
                    hdToolParametersViewModel.ResizeMode = param.ResizeTest.IsManual;

                    // A manual size is only applied when manual mode is set and both width and
                    // height are non-zero; otherwise the existing size is kept.
                    if (hdToolParametersViewModel.ResizeMode && param.ResizeTest.Width != 0 && param.ResizeTest.Height != 0)
                    {
                        hdToolParametersViewModel.ResizeSize = new Size(param.ResizeTest.Width, param.ResizeTest.Height);
                    }

                    return;
                });
            });
        }

        private void ShowResizePreviewImage()
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MainWindow.ToolParametersViewModel == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    ToolParametersHighDetailGreenViewModel hdToolParametersViewModel = MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;

                    if (hdToolParametersViewModel == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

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
            // The window list is read on the calling thread, while each close is sent to the
            // dispatcher, so this needs the UI thread or access the collection allows from other
            // threads.
            WindowCollection wins = Application.Current.Windows;
            foreach (Window win in wins)
            {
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

        private async Task InitCreateFolder(string name)
        {
            await Task.Run(() => {
                Application.Current.Dispatcher.Invoke(() => {
                    // The scene folder and its ScreenShots subfolder are created under
                    // _recordPath, and both paths are stored for later log and screenshot writes.
                    // Create succeeds silently when a folder already exists.
                    string path = _recordPath + @"\" + name;
                    _scenePath = path;
                    DirectoryInfo info = new DirectoryInfo(path);
                    if (!info.Exists)
                    {
                        info.Create();
                    }

                    string screenPath = path + @"\ScreenShots";
                    _screenShotPath = screenPath;
                    info = new DirectoryInfo(screenPath);
                    if (!info.Exists)
                    {
                        info.Create();
                    }

                    return;
                });
            });
        }

        private async Task InitRecordScenarions(List<Scenario> scenes)
        {
            await Task.Run(() => {
                Application.Current.Dispatcher.Invoke(() => {
                    // Info.txt is written into the current scene folder, so InitCreateFolder must
                    // run first to set _scenePath.
                    string infoPath = _scenePath + @"\Info.txt";
                    if (File.Exists(infoPath))
                    {
                        // The attributes are reset first because File.Delete fails on a read-only
                        // file.
                        File.SetAttributes(infoPath, FileAttributes.Normal);
                        File.Delete(infoPath);
                    }

                    using (StreamWriter sw = new StreamWriter(infoPath))
                    {
                        // One line is written for each scenario's step, in list order; an empty
                        // list leaves an empty file.
                        scenes.ForEach(element => sw.WriteLine(element.Step.ToString()));
                    }
                    return;
                });
            });
        }

        private void WriteLog(string msg)
        {
            // Nothing is logged until a scene folder has been set, so messages written before
            // InitCreateFolder are dropped.
            if (string.IsNullOrEmpty(_scenePath))
                return;

            string path = _scenePath + @"\Log.txt";

            using (StreamWriter sw = new StreamWriter(path, true))
            {
                // The hh format is a 12-hour clock with no AM or PM marker, so morning and
                // afternoon entries with the same time look identical.
                sw.WriteLine(DateTime.Now.ToString("yyyy_MM_dd_hh:mm:ss") + "_[Step]_" + msg);
            }
        }
    }
}
