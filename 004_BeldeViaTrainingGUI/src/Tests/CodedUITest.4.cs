/*
 * Helpers for the accept tests that drive the WPF training UI through MainWindow's view models,
 * with every view-model access marshalled onto the application dispatcher. The two
 * SetToolParameter methods copy an IParameter's red or green high-detail settings into the current
 * tool-parameter view model. While they do, a parallel loop watches for the training-check message
 * box and dismisses it with two centre clicks and Return. ApplyROIForToolChain runs the ROI
 * editor's Apply command and can wait on the shared isBusy field, which an MVVM Light messenger
 * handler toggles. CheckTrain and ShowChangedSetColor answer a confirm box and rename and recolor
 * a database set.
 */
using GalaSoft.MvvmLight.Messaging;
using NAssert = NUnit.Framework.Assert;
using System;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using NUnit.Framework;
using BeldeVia;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using KeyboardInputHelper = BeldeVia.Training.GUI.Tests.Interface.KeyboardInputHelper;
using BeldeVia.Training.GUI.Tests.Interface;
using BeldeVia.Training.GUI.Tests;
using System.Threading.Tasks;
using BeldeVia.Local;
using System.Windows.Forms;

namespace BeldeVia.Training.GUI.Tests
{
    public partial class CodedUITest: ICodedUITest
    {
        #region Accept Tests

        /// <summary>
        /// Copies param.RedHDMParamTest into the open ToolParametersHighDetailRedViewModel, while a
        /// watcher dismisses the training-check box that editing may raise. The watcher is started
        /// first so it is already polling when the setters run, and it is told to stop only after
        /// all the setters have finished.
        /// </summary>
        private async Task SetToolParameterForRedHDM(IParameter param)
        {
            // Captured by the watcher's closure and cleared at the end of the method. The watcher
            // reads it once per SleepTime tick, so it stops at its next check after the flag turns
            // false.
            var checkFlag = true;
            var check = Task.Run(() =>
            {
                // The async lambda runs on the UI thread and gives that thread back at each
                // Task.Delay, so the parameter setters can run between polls. Invoke returns at
                // the first await, so awaiting check waits only until the loop has started, not
                // until it ends.
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    while (checkFlag)
                    {
                        await Task.Delay(SleepTime);
                        // When the training-check box is found, the screen is captured first and
                        // the box is then dismissed. The loop breaks after one dismissal, so a
                        // second box in the same call is not handled.
                        if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.Generic_CheckTrain))
                        {
                            PrintScreen(null);
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.InputKey(Keys.Return);
                            break;
                        }
                    }
                });
            });

            var failMessage = $"[{INFO_RUN_FAIL}]_SetToolParameterForRedHDM";

            await Task.Run(() =>
            {
                try
                {
                    // All view-model reads and writes happen inside this one synchronous Invoke,
                    // so they run in order on the UI thread and none interleaves with the
                    // watcher's body.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // A missing view model, or one of a different tool type, is logged as a
                        // failure and leaves everything unchanged. No exception is raised to the
                        // caller.
                        if (MainWindow.ToolParametersViewModel == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }

                        if (!(MainWindow.ToolParametersViewModel is ToolParametersHighDetailRedViewModel model))
                        {
                            WriteLog(failMessage);
                            return;
                        }

                        // An epoch count of 0 means "keep the current value". For example, Epoch =
                        // 0 with CountEpochs = 50 leaves 50, while Epoch = 30 sets 30.
                        model.CountEpochs = param.RedHDMParamTest.Epoch != 0 ? param.RedHDMParamTest.Epoch : model.CountEpochs;

                        // Unlike the epoch count, MinEpoch is applied even when it is 0.
                        if (model.MinimumEpochs != param.RedHDMParamTest.MinEpoch)
                        {
                            model.MinimumEpochs = param.RedHDMParamTest.MinEpoch;
                        }

                        if (!string.IsNullOrEmpty(param.RedHDMParamTest.NetworkModel))
                        {
                            // The model name is matched without regard to case by upper-casing
                            // both sides. For example, "resnet" selects a key "ResNet". If no key
                            // matches, FirstOrDefault yields a default pair, and its key is what
                            // gets looked up below.
                            var item = model.AvailableNetworkModels.FirstOrDefault(element => element.Key.ToUpper() == param.RedHDMParamTest.NetworkModel.ToUpper());
                            // The index is the key's position in the Keys sequence, so it stays
                            // correct only while the selector lists models in that same order.
                            var index = model.AvailableNetworkModels.Keys.ToList().IndexOf(item.Key);
                            if (model.NetworkModelIndex != index)
                            {
                                model.NetworkModelIndex = index;
                            }
                        }

                        if (model.ValidationSetRatio != param.RedHDMParamTest.Ratio)
                        {
                            // A ratio of 0 keeps the current validation ratio, just as an epoch
                            // count of 0 does.
                            model.ValidationSetRatio = param.RedHDMParamTest.Ratio != 0 ? param.RedHDMParamTest.Ratio : model.ValidationSetRatio;
                        }

                        // The threshold interval is always replaced with the given bounds, with no
                        // zero check. LowThreshold = 20 and HighThreshold = 80 yield Interval(20,
                        // 80).
                        model.Parameters.Threshold = new Interval(param.RedHDMParamTest.LowThreshold, param.RedHDMParamTest.HighThreshold);

                        // Each augmentation entry sets one Use* flag to its IsChecked. Names
                        // matching no case are ignored, and if a name appears twice the later
                        // entry wins. Flags not listed keep their current values.
                        if (param.RedHDMParamTest.Augs != null)
                        {
                            for (int i = 0; i < param.RedHDMParamTest.Augs.Count; i++)
                            {
                                switch (param.RedHDMParamTest.Augs[i].Name)
                                {
                                    case GreenHDMPerturbation.Blur:
                                        model.UseBlur = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.ColorWise:
                                        model.UseColorwise = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break; 
                                    case GreenHDMPerturbation.Contrast:
                                        model.UseContrast = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Distortion:
                                        model.UseDistortion = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Gradation:
                                        model.UseGradation = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.HFlip:
                                        model.UseHFlip = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Luminance:
                                        model.UseLuminance = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;                                        
                                    case GreenHDMPerturbation.Noise:
                                        model.UseNoise = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Rotate:
                                        model.UseRotation = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Rotate90:
                                        model.UseRotation90 = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Sharpen:
                                        model.UseSharpen = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.VFlip:
                                        model.UseVFlip = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.ZoomIn:
                                        model.UseZoomIn = param.RedHDMParamTest.Augs[i].IsChecked;
                                        break;
                                }
                            }
                        }
                    });
                }
                catch (BeldeVia.Exception e)
                {
                    // Only BeldeVia.Exception is caught and logged; any other exception propagates
                    // out of the awaited task to the caller.
                    WriteLog(failMessage + " : " +  e.Message);
                }
            });
            checkFlag = false;
            await check;
        }

        /// <summary>
        /// The green counterpart of SetToolParameterForRedHDM. It drives
        /// ToolParametersHighDetailGreenViewModel and also sets the probability threshold and
        /// patience, using the same watcher and dismissal sequence.
        /// </summary>
        private async Task SetToolParameterForGreenHDM(IParameter param)
        {
            var checkFlag = true;
            var check = Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    while (checkFlag)
                    {
                        await Task.Delay(SleepTime);
                        if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.Generic_CheckTrain))
                        {
                            PrintScreen(null);
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.InputKey(Keys.Return);
                            break;
                        }
                    }
                });
            });

            var failMessage = $"[{INFO_RUN_FAIL}]_SetToolParameterForGreenHDM";

            await Task.Run(() =>
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (MainWindow.ToolParametersViewModel == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }

                        if (!(MainWindow.ToolParametersViewModel is ToolParametersHighDetailGreenViewModel model))
                        {
                            WriteLog(failMessage);
                            return;
                        }

                        // As in the red path, Epoch = 0 and Ratio = 0 keep the model's current
                        // values, while MinEpoch and Patience are written even when they are 0.
                        model.CountEpochs = param.GreenHDMParamTest.Epoch != 0 ? param.GreenHDMParamTest.Epoch : model.CountEpochs;

                        if (model.MinimumEpochs != param.GreenHDMParamTest.MinEpoch)
                        {
                            model.MinimumEpochs = param.GreenHDMParamTest.MinEpoch;
                        }

                        if (!string.IsNullOrEmpty(param.GreenHDMParamTest.NetworkModel))
                        {
                            // Case-insensitive lookup of the network model, the same as the red
                            // path. The resulting index again follows the dictionary's key order.
                            var item = model.AvailableNetworkModels.FirstOrDefault(element => element.Key.ToUpper() == param.GreenHDMParamTest.NetworkModel.ToUpper());
                            var index = model.AvailableNetworkModels.Keys.ToList().IndexOf(item.Key);
                            if (model.NetworkModelIndex != index)
                            {
                                model.NetworkModelIndex = index;
                            }
                        }

                        if (model.ValidationSetRatio != param.GreenHDMParamTest.Ratio)
                        {
                            model.ValidationSetRatio = param.GreenHDMParamTest.Ratio != 0 ? param.GreenHDMParamTest.Ratio : model.ValidationSetRatio;
                        }

                        if (model.ProbabilityThreshold != param.GreenHDMParamTest.Threshold)
                        {
                            // The test gives the threshold as a percentage, and the model stores
                            // it as a fraction. Threshold = 75 gives 75 / 100 = 0.75f, and 0 keeps
                            // the current value. The guard above compares the stored fraction with
                            // the raw percentage.
                            model.ProbabilityThreshold = param.GreenHDMParamTest.Threshold != 0 ? (float)((float)param.GreenHDMParamTest.Threshold / 100d) : model.ProbabilityThreshold;
                        }

                        if (model.Patience != param.GreenHDMParamTest.Patience)
                        {
                            model.Patience = param.GreenHDMParamTest.Patience;
                        }

                        if (param.GreenHDMParamTest.Augs != null)
                        {
                            for (int i = 0; i < param.GreenHDMParamTest.Augs.Count; i++)
                            {
                                switch (param.GreenHDMParamTest.Augs[i].Name)
                                {
                                    case GreenHDMPerturbation.Blur:
                                        model.UseBlur = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.ColorWise:
                                        model.UseColorwise = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Contrast:
                                        model.UseContrast = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Distortion:
                                        model.UseDistortion = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Gradation:
                                        model.UseGradation = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.HFlip:
                                        model.UseHFlip = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Luminance:
                                        model.UseLuminance = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Noise:
                                        model.UseNoise = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Rotate:
                                        model.UseRotation = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Rotate90:
                                        model.UseRotation90 = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.Sharpen:
                                        model.UseSharpen = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.VFlip:
                                        model.UseVFlip = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                    case GreenHDMPerturbation.ZoomIn:
                                        model.UseZoomIn = param.GreenHDMParamTest.Augs[i].IsChecked;
                                        break;
                                }
                            }
                        }
                    });
                }
                catch (BeldeVia.Exception e)
                {
                    // As in the red path, only BeldeVia.Exception is logged here. Exceptions of
                    // other types propagate out of the awaited task.
                    WriteLog(failMessage + " : " + e.Message);
                }
            });
            checkFlag = false;
            await check;
           
        }

        /// <summary>
        /// Runs the ROI editor's Apply command for the selected tool in the tool chain. If the
        /// tool's parent reports ready, it then waits for the matching
        /// SelectedViewROIChangedMessage before unregistering. The shared isBusy field is the
        /// signal between the messenger handler and the wait loop.
        /// </summary>
        private async Task ApplyROIForToolChain()
        {
            // Set inside the dispatcher callback and read after it returns. This works because
            // Invoke is synchronous, so the assignment has completed before the check below.
            ITool tool = null;

            var failMessage = $"[{INFO_RUN_FAIL}]_ApplyROIForToolChain";
            
            Application.Current.Dispatcher.Invoke(() =>
            {
                var viewModel = MainWindow.ToolChainViewModel;

                if (viewModel == null || viewModel.SelectedToolPillViewModel == null)
                {
                    WriteLog(failMessage);
                    // Each failure path sets isBusy to true so that any later wait loop ends at
                    // once instead of polling forever. When the failure happens before tool is
                    // assigned, no wait runs and isBusy stays true for later callers.
                    isBusy = true;
                    return;
                }

                tool = viewModel.SelectedToolPillViewModel.Tool;

                if (tool.Parent != null && tool.Parent.Status.IsReady)
                {
                    // The handler is registered only for messages sent with this tool as token,
                    // and derived message types are excluded. Each matching message flips isBusy,
                    // so an odd number of messages leaves it true and ends the wait below.
                    Messenger.Default.Register<SelectedViewROIChangedMessage>(this, tool, m => isBusy = !isBusy, false);
                }

                var vm = MainWindow.ViewerViewModel;

                if (vm == null)
                {
                    WriteLog(failMessage);
                    isBusy = true;
                    return;
                }

                if (!(vm is IToolViewerViewModel tvm))
                {
                    WriteLog(failMessage);
                    isBusy = true;
                    return;
                }

                var editor = tvm.EditorViewModel;

                if (editor == null)
                {
                    WriteLog(failMessage);
                    isBusy = true;
                    return;
                }

                // Apply runs on the UI thread. The ROI-change message it may cause is what flips
                // isBusy through the handler registered above.
                editor.Apply.Execute(null);
            });

            // The wait uses the same ready condition as the registration, so it runs only when a
            // handler is in place. If a failure path set isBusy after registration, the loop exits
            // on its first check.
            if (tool != null && tool.Parent != null && tool.Parent.Status.IsReady)
            {
                await Task.Run(async () => 
                {
                    while (!isBusy)
                    {
                        await Task.Delay(SleepTime);
                    }
                });

                // The flag is reset before unregistering so the next call starts from false,
                // because the wait loop treats true as "done".
                isBusy = false;

                Messenger.Default.Unregister<SelectedViewROIChangedMessage>(this, tool);
            }

            // The success line is written on every path, including after the early failure returns
            // inside the dispatcher callback.
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// A synchronous one-shot check. The confirm box is dismissed only if it is already showing
        /// when this runs, and nothing waits for it to appear.
        /// </summary>
        private void CheckTrain()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.Generic_Confirm))
                {
                    // Two clicks at the centre of the screen, then Return, are the same dismissal
                    // sequence the training-check watcher uses.
                    MainWindow.ClickOnce(GetCenterOfScreen());
                    MainWindow.ClickOnce(GetCenterOfScreen());
                    MainWindow.InputKey(Keys.Return);
                }
            });
        }

        /// <summary>
        /// Queues a background task that renames the set named by param.TrainTest.ChangedSetName
        /// and runs its color-change command, then returns without waiting for that task.
        /// </summary>
        private void ShowChangedSetColor(IParameter param)
        {
            Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MainWindow.DatabaseOverviewViewModel == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL}]_ShowChangedSetColor");
                        return;
                    }

                    var databaseOverview = MainWindow.DatabaseOverviewViewModel as DatabaseOverviewViewModel;

                    // The set name must match exactly, including case. Only the first set with
                    // that name is changed.
                    var set = databaseOverview.Sets.FirstOrDefault(element => element.Name == param.TrainTest.ChangedSetName);

                    if (set == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL}]_ShowChangedSetColor");
                        return;
                    }

                    // The prefix is applied before the color command runs. A set named "Train"
                    // becomes "Changed_to_Train", so a second call with the same ChangedSetName no
                    // longer finds it.
                    set.Name = "Changed_to_" + set.Name;

                    // The command runs only if CanExecute allows it. Otherwise the set keeps its
                    // new name with the old color.
                    if (set.ChangeSetColorCommand.CanExecute(null))
                    {
                        set.ChangeSetColorCommand.Execute(null);
                    }
                });
            });

            // Because the queued task is not awaited, this success line can be logged before the
            // rename runs, and it is logged even when that task later logs a failure.
            WriteLog(INFO_RUN_SUCCESS);
        }

        #endregion

    }
}
