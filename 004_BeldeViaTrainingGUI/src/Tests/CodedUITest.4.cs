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

        private async Task SetToolParameterForRedHDM(IParameter param)
        {
            var checkFlag = true;
            var check = Task.Run(() =>
            {
                // The watcher body runs on the UI thread and yields at each delay, so the
                // parameter edits queued below on the same dispatcher can run between polls.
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

            // Logged when the active tool-parameter view model is missing or not the red
            // high-detail type; nothing is changed in either case.
            var failMessage = $"[{INFO_RUN_FAIL}]_SetToolParameterForRedHDM";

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

                        if (!(MainWindow.ToolParametersViewModel is ToolParametersHighDetailRedViewModel model))
                        {
                            WriteLog(failMessage);
                            return;
                        }

                        // An epoch count of zero in the test parameters means "keep the current
                        // value", not "train zero epochs".
                        model.CountEpochs = param.RedHDMParamTest.Epoch != 0 ? param.RedHDMParamTest.Epoch : model.CountEpochs;

                        if (model.MinimumEpochs != param.RedHDMParamTest.MinEpoch)
                        {
                            model.MinimumEpochs = param.RedHDMParamTest.MinEpoch;
                        }

                        if (!string.IsNullOrEmpty(param.RedHDMParamTest.NetworkModel))
                        {
                            // The match ignores case. When no key matches, FirstOrDefault returns
                            // a default pair, IndexOf then yields -1, and that -1 is written to
                            // NetworkModelIndex.
                            var item = model.AvailableNetworkModels.FirstOrDefault(element => element.Key.ToUpper() == param.RedHDMParamTest.NetworkModel.ToUpper());
                            var index = model.AvailableNetworkModels.Keys.ToList().IndexOf(item.Key);
                            if (model.NetworkModelIndex != index)
                            {
                                model.NetworkModelIndex = index;
                            }
                        }

                        // A ratio of zero keeps the current validation ratio. When the ratio
                        // differs and is zero, the property is reassigned its own value.
                        if (model.ValidationSetRatio != param.RedHDMParamTest.Ratio)
                        {
                            model.ValidationSetRatio = param.RedHDMParamTest.Ratio != 0 ? param.RedHDMParamTest.Ratio : model.ValidationSetRatio;
                        }

                        // The threshold is always replaced, unlike the other settings, so its low
                        // and high bounds must both be supplied by the test parameters.
                        model.Parameters.Threshold = new Interval(param.RedHDMParamTest.LowThreshold, param.RedHDMParamTest.HighThreshold);

                        if (param.RedHDMParamTest.Augs != null)
                        {
                            for (int i = 0; i < param.RedHDMParamTest.Augs.Count; i++)
                            {
                                // The red-tool augmentations share the green perturbation names.
                                // Names without a case here are skipped, and a later entry with
                                // the same name overrides an earlier one.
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
            // Polling stops only after every parameter has been written; a confirmation box that
            // appears later is left for the next step to handle.
            checkFlag = false;
            await check;
        }

        /// <summary>
        /// Same flow as the red variant, plus probability threshold and patience. Confirmation
        /// boxes are watched for while the parameters are applied.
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

                        model.CountEpochs = param.GreenHDMParamTest.Epoch != 0 ? param.GreenHDMParamTest.Epoch : model.CountEpochs;

                        if (model.MinimumEpochs != param.GreenHDMParamTest.MinEpoch)
                        {
                            model.MinimumEpochs = param.GreenHDMParamTest.MinEpoch;
                        }

                        if (!string.IsNullOrEmpty(param.GreenHDMParamTest.NetworkModel))
                        {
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
                            // The test value is a percentage and the model expects a fraction, so
                            // 75 becomes 0.75f. Zero keeps the current value. The comparison above
                            // is made against the unscaled number, so any nonzero percentage above
                            // 1 always counts as a change.
                            model.ProbabilityThreshold = param.GreenHDMParamTest.Threshold != 0 ? (float)((float)param.GreenHDMParamTest.Threshold / 100d) : model.ProbabilityThreshold;
                        }

                        if (model.Patience != param.GreenHDMParamTest.Patience)
                        {
                            // Patience is copied even when it is zero, unlike epochs, ratio and
                            // threshold.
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
                    WriteLog(failMessage + " : " + e.Message);
                }
            });
            checkFlag = false;
            await check;
           
        }

        /// <summary>
        /// Applies the editor ROI of the selected tool. When the tool's parent is ready, it waits
        /// for the ROI-changed message before logging success.
        /// </summary>
        private async Task ApplyROIForToolChain()
        {
            ITool tool = null;

            var failMessage = $"[{INFO_RUN_FAIL}]_ApplyROIForToolChain";
            
            Application.Current.Dispatcher.Invoke(() =>
            {
                var viewModel = MainWindow.ToolChainViewModel;

                if (viewModel == null || viewModel.SelectedToolPillViewModel == null)
                {
                    WriteLog(failMessage);
                    // Setting isBusy here releases any wait loop that is polling this flag, so a
                    // missing tool cannot hang the run.
                    isBusy = true;
                    return;
                }

                tool = viewModel.SelectedToolPillViewModel.Tool;

                if (tool.Parent != null && tool.Parent.Status.IsReady)
                {
                    // The handler toggles rather than sets isBusy, so two ROI-changed messages
                    // before the wait would cancel each other out. The registration happens before
                    // Apply runs, so the first message cannot be missed.
                    Messenger.Default.Register<SelectedViewROIChangedMessage>(this, tool, m => isBusy = !isBusy, false);
                }

                var vm = MainWindow.ViewerViewModel;

                if (vm == null)
                {
                    WriteLog(failMessage);
                    return;
                }

                if (!(vm is IToolViewerViewModel tvm))
                {
                    WriteLog(failMessage);
                    return;
                }

                var editor = tvm.EditorViewModel;

                if (editor == null)
                {
                    WriteLog(failMessage);
                    return;
                }

                editor.Apply.Execute(null);
            });

            // The parent's readiness is checked again here. If the parent became ready after the
            // registration check, this waits for a message whose handler was never registered.
            if (tool != null && tool.Parent != null && tool.Parent.Status.IsReady)
            {
                await Task.Run(async () => 
                {
                    while (!isBusy)
                    {
                        await Task.Delay(SleepTime);
                    }
                });

                // isBusy is shared by all steps. It is reset here so the next step starts its wait
                // from false.
                isBusy = false;

                Messenger.Default.Unregister<SelectedViewROIChangedMessage>(this, tool);
            }

            WriteLog(INFO_RUN_SUCCESS);
        }

        //Check ROI
        private void CheckROIForMsgBox()
        {
            var selectedToolPillViewModel = MainWindow.ToolChainViewModel;

            if (selectedToolPillViewModel == null || selectedToolPillViewModel.SelectedToolPillViewModel == null)
            {
                WriteLog($"[{INFO_RUN_FAIL}]_CheckROIForMsgBox");
                isBusy = true;
                return;
            }

            var tool = selectedToolPillViewModel.SelectedToolPillViewModel.Tool;

            // The box is matched by its text, which embeds the tool name, so renaming the tool
            // between steps changes what is looked for.
            if (MainWindow.CheckMessageBox($"Processing Tool '{tool.Name}'"))
            {
                MainWindow.ClickOnce(GetCenterOfScreen());
                MainWindow.InputKey(Keys.Return);
                WriteLog(INFO_CHECK_FAIL);
                return;
            }

            WriteLog(INFO_CHECK_SUCCESS);
        }

        /// <summary>
        /// Dismisses the generic confirmation box when it is open. It clicks twice at the screen
        /// centre to focus the box, then presses Return to accept.
        /// </summary>
        private void CheckTrain()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.Generic_Confirm))
                {
                    MainWindow.ClickOnce(GetCenterOfScreen());
                    MainWindow.ClickOnce(GetCenterOfScreen());
                    MainWindow.InputKey(Keys.Return);
                }
            });
        }

        //Train Test
        private async Task Train(IParameter param)
        {
            ITool tool = null;

            Application.Current.Dispatcher.Invoke(() =>
            {
                var selectedToolPillViewModel = MainWindow.ToolChainViewModel;
                                      
                if (selectedToolPillViewModel == null || selectedToolPillViewModel.SelectedToolPillViewModel == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    isBusy = true;
                    return;
                }
                
                tool = selectedToolPillViewModel.SelectedToolPillViewModel.Tool;

                // isBusy becomes true when the tool reports that it is no longer busy, which is
                // what ends the waits below. The registration is made before the train command so
                // that no early status change is lost.
                Messenger.Default.Register<ToolBusyStatusChangedMessage>(this, tool, m => isBusy = !m.IsBusy, false);

                selectedToolPillViewModel.SelectedToolPillViewModel.TrainToolCommand.Execute(null);
            });

            // When neither option is set, the method does not wait: it resets the flag and
            // unregisters at once while training continues.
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
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                await Task.Run(async () =>
                {
                    // WaitTime is in minutes; 2 gives a limit of 120000 ms. The loop ends early if
                    // training finishes first.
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

                // The abort is fire-and-forget and is sent even when training already finished.
                // The unregister below can run before the abort lands.
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MainWindow.ToolChainViewModel.SelectedToolPillViewModel.AbortToolCommand.Execute(null);
                    });
                });
            }

            // Reset before unregistering so a late status message cannot leave isBusy true for the
            // next step.
            isBusy = false;

            Messenger.Default.Unregister<ToolBusyStatusChangedMessage>(this, tool);
        }

        //Process Test
        private async Task Process(IParameter param)
        {
            ITool tool = null;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var selectedToolPillViewModel = MainWindow.ToolChainViewModel;

                if (selectedToolPillViewModel == null || selectedToolPillViewModel.SelectedToolPillViewModel == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    isBusy = true;
                    return;
                }

                tool = selectedToolPillViewModel.SelectedToolPillViewModel.Tool;

                Messenger.Default.Register<ToolBusyStatusChangedMessage>(this, tool, m => isBusy = !m.IsBusy, false);

                selectedToolPillViewModel.SelectedToolPillViewModel.ProcessToolCommand.Execute(null);
            });

            // Unlike Train, this has no timeout: it waits until the tool reports that it is no
            // longer busy or the selection check above fails.
            await Task.Run(async () =>
            {
                while (!isBusy )
                {
                    
                    await Task.Delay(SleepTime);
                }
            });

            isBusy = false;

            Messenger.Default.Unregister<ToolBusyStatusChangedMessage>(this, tool);
        }

        //Add Samples to Set
        private void ShowAddSamplesToSet(IParameter param)
        {
            // Fire-and-forget, so the add dialog opens after this method returns. The caller must
            // wait for the dialog before SetAddSamplesToSet looks for it.
            Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (param.TrainTest.IsCurrentView)
                    {
                        if (MainWindow.ViewerViewModel == null)
                        {
                            WriteLog($"[{INFO_RUN_FAIL}]_ShowAddSamplesToSet");
                            return;
                        }                        

                        if (MainWindow.ViewerViewModel.AddSampleToSet.CanExecute(null))
                        {
                            MainWindow.ViewerViewModel.AddSampleToSet.Execute(null);
                        }
                    }
                    // The three view options are checked independently, so more than one may open
                    // a dialog. A null view model ends the whole callback, skipping the later
                    // options.
                    if (param.TrainTest.IsMultiViews)
                    {
                        if (MainWindow.DatabaseExplorerViewModel == null)
                        {
                            WriteLog($"[{INFO_RUN_FAIL}]_ShowAddSamplesToSet");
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
                            WriteLog($"[{INFO_RUN_FAIL}]_ShowAddSamplesToSet");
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

        /// <summary>
        /// Only a window that is exactly of type Dialog with an AddSamplesToSetViewModel context is
        /// filled in; subclasses are ignored.
        /// </summary>
        private void SetAddSamplesToSet(IParameter param)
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
                            if (string.IsNullOrEmpty(param.TrainTest.AddedSetName))
                            {
                                // A default name is stored back into the parameters so that later
                                // steps reuse it. With 3 sets in SetList, the name is AutoSet_4.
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
                                // Without an explicit name, this targets the highest-numbered auto
                                // set, for example AutoSet_3 when SetList holds 3 entries. That
                                // pairs with the +1 used when adding.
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
                            viewModel.Apply.Execute(null);
                        }
                    }
                }
            });
        }

        //Show Sets tool page and enable Checkbox
        private void ShowChangedSet(IParameter param)
        {
            // The view model is only checked for null, and before entering the dispatcher; the
            // visual-tree search below uses the window itself.
            if (MainWindow.DatabaseOverviewViewModel == null)
            {
                WriteLog($"[{INFO_RUN_FAIL}]_ShowChangedSet");
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                var databaseOverview = VisualTreeHelperUtil.FindVisualChildByName<DatabaseOverview>(MainWindow, "databaseOverview");

                // A missing control ends the callback silently, and success is still logged after
                // it.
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

                toggleButton.IsChecked = true;

                return;
            });

            WriteLog(INFO_RUN_SUCCESS);
        }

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

                    var set = databaseOverview.Sets.FirstOrDefault(element => element.Name == param.TrainTest.ChangedSetName);

                    if (set == null)
                    {
                        WriteLog($"[{INFO_RUN_FAIL}]_ShowChangedSetColor");
                        return;
                    }

                    // The set is renamed before the colour command, so later lookups by
                    // ChangedSetName no longer find it.
                    set.Name = "Changed_to_" + set.Name;

                    if (set.ChangeSetColorCommand.CanExecute(null))
                    {
                        set.ChangeSetColorCommand.Execute(null);
                    }
                });
            });

            // Logged as soon as the background task is queued, before the rename or colour change
            // has run and whether or not they succeed.
            WriteLog(INFO_RUN_SUCCESS);
        }

        #endregion

    }
}
