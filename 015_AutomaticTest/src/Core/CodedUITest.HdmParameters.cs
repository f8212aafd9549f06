/*
 * Sets a high-detail tool's training parameters from test input and then runs training. There are
 * two near-identical variants, one for the red view model and one for the green. Each method waits
 * SleepTime, copies values from the param object onto the current tool-parameter view model on the
 * UI dispatcher, clicks Done, and starts a background poller that dismisses the training check
 * message box while the train action runs. The poller shares a local flag with its method. The
 * flag is cleared in a finally block once training returns or throws, and the poller task is
 * awaited before the method returns true. Any exception that reaches the outer catch is logged
 * with failMessage and yields false.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Atlassian.Jira;
using Newtonsoft.Json.Linq;

using AutomaticTest.Interface;
using AutomaticTest.Helper;

using BeldeVia;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;

using System.Windows;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataGrid = System.Windows.Controls.DataGrid;
using Keyboard = System.Windows.Input.Keyboard;
using Key = System.Windows.Input.Key;
using Keys = System.Windows.Forms.Keys;
using MessageBox = System.Windows.MessageBox;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Automation;
using OxyPlot;
using OxyPlot.Annotations;
using GalaSoft.MvvmLight.Command;
using BeldeVia.Training;
using System.Runtime.CompilerServices;

namespace AutomaticTest.Core
{
    public partial class CodedUITest : ICodedUITest
    {
        #region Parameters



        /// <summary>
        /// Applies RedHDMParamTest to a ToolParametersHighDetailRedViewModel and then trains. If
        /// the view model is missing or of another type, only failMessage is logged inside the
        /// dispatcher call; Done and training still run, and the method can still return true.
        /// </summary>
        public async Task<bool> ChanageToolParametersRedHDM(IParameter param, string failMessage)
        {
            try
            {
                await Task.Delay(SleepTime);
                // Dispatcher.Invoke runs the lambda synchronously on the UI thread, so properties
                // bound to controls are set from the thread that owns them. The return statements
                // inside only leave the lambda, not the method.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (MainWindow.ToolParametersViewModel == null)
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    var ttpV = MainWindow.ToolParametersViewModel as ToolParametersHighDetailRedViewModel;
                    if (ttpV == null)
                    {
                        WriteLog(failMessage);
                        return;
                    }

                    // An Epoch of 0 means keep the current value: with CountEpochs 50, Epoch 0
                    // leaves 50 and Epoch 20 sets 20. MinEpoch has no such guard, so a 0 there is
                    // written through.
                    ttpV.CountEpochs = param.RedHDMParamTest.Epoch == 0 ? ttpV.CountEpochs : param.RedHDMParamTest.Epoch;

                    if (ttpV.MinimumEpochs != param.RedHDMParamTest.MinEpoch)
                    {
                        ttpV.MinimumEpochs = param.RedHDMParamTest.MinEpoch;
                    }

                    if (!string.IsNullOrEmpty(param.RedHDMParamTest.NetworkModel))
                    {
                        // Both sides are upper-cased, so "resnet" and "ResNet" select the same
                        // key.
                        var model = ttpV.AvailableNetworkModels.FirstOrDefault(element => element.Key.ToUpper() == param.RedHDMParamTest.NetworkModel.ToUpper());
                        // The view model selects a model by its position in the Keys order, so the
                        // matched key is turned into that index before it is compared and
                        // assigned.
                        var indexNetWorkModel = ttpV.AvailableNetworkModels.Keys.ToList().IndexOf(model.Key);
                        if (ttpV.NetworkModelIndex != indexNetWorkModel)
                        {
                            ttpV.NetworkModelIndex = indexNetWorkModel;
                        }
                    }

                    if (ttpV.ValidationSetRatio != param.RedHDMParamTest.Ratio)
                    {
                        // A Ratio of 0 keeps the current validation ratio. The surrounding
                        // inequality check only skips a redundant set.
                        ttpV.ValidationSetRatio = param.RedHDMParamTest.Ratio == 0 ? ttpV.ValidationSetRatio : param.RedHDMParamTest.Ratio;
                    }

                    // The interval is replaced only when both bounds are nonzero. With Low 0 and
                    // High 80 the existing threshold stays as it is.
                    if (param.RedHDMParamTest.LowThreshold != 0 && param.RedHDMParamTest.HighThreshold != 0)
                    {
                        ttpV.Parameters.Threshold = new Interval(param.RedHDMParamTest.LowThreshold, param.RedHDMParamTest.HighThreshold);
                    }

                    if (param.RedHDMParamTest.Augs != null)
                    {
                        // Each entry sets one augmentation flag by name. A name with no case in
                        // the switch is ignored, and if a name repeats, the last entry wins.
                        for (int itemAugument = 0; itemAugument < param.RedHDMParamTest.Augs.Count; itemAugument++)
                        {

                            switch (param.RedHDMParamTest.Augs[itemAugument].Name)
                            {
                                case GreenHDMPerturbation.Blur: ttpV.UseBlur = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.ColorWise: ttpV.UseColorwise = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.Contrast: ttpV.UseContrast = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.Distortion: ttpV.UseDistortion = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.Gradation: ttpV.UseGradation = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.HFlip: ttpV.UseHFlip = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.Luminance: ttpV.UseLuminance = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.Noise: ttpV.UseNoise = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.Rotate: ttpV.UseRotation = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.Rotate90: ttpV.UseRotation90 = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.Sharpen: ttpV.UseSharpen = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.VFlip: ttpV.UseVFlip = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                                case GreenHDMPerturbation.ZoomIn: ttpV.UseZoomIn = param.RedHDMParamTest.Augs[itemAugument].IsChecked; break;
                            }
                        }
                    }

                });
                // Dispatcher.Invoke has already returned by this point, so Done is clicked only
                // after every parameter has been written.
                ClickButtonDone();

                var checkFlag = true;

                // Local poller that runs while checkFlag is set. Every SleepTime it checks on the
                // UI thread for the training-check message box; if the box is shown, it takes a
                // screenshot, clicks the screen centre twice and presses Return. It reads
                // checkFlag through the closure, so clearing the flag ends the loop after the
                // current pass.
                async Task Check()
                {
                    while (checkFlag)
                    {
                        await Task.Delay(SleepTime);

                        // Invoke returns the async lambda's Task, which is awaited here. The
                        // lambda contains no await, so all of its work finishes inside the Invoke
                        // call.
                        await Application.Current.Dispatcher.Invoke(async () =>
                        {
                            if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.Generic_CheckTrain))
                            {
                                PrintScreen();
                                MainWindow.ClickOnce(GetCenterOfScreen());
                                MainWindow.ClickOnce(GetCenterOfScreen());
                                MainWindow.InputKey(Keys.Return);
                            }
                        });
                    }
                }

                // Task.Run unwraps a Task-returning delegate, so checkTask completes when the
                // Check loop exits, not when it first yields.
                var checkTask = Task.Run((() => Check()));

                // The poller stops once the train action returns or throws; awaiting checkTask lets
                // the last loop finish before returning.
                try
                {
                    // The poller is started before this call so that a check message box raised
                    // during training can be dismissed while the train action is still running.
                    await Task.Run(() => RedView_TrainClassifier_ActionClick());
                }
                finally
                {
                    checkFlag = false;
                }
                await checkTask;

                return true;
            }
            catch (System.Exception ex)
            {
                // This catch receives exceptions from the Done click, the train action, and the
                // poller. A poller exception surfaces at await checkTask, after checkFlag has
                // already been cleared.
                WriteLog(failMessage + " : " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Green variant of the red method. It uses GreenHDMParamTest and
        /// ToolParametersHighDetailGreenViewModel and also sets the probability threshold, patience
        /// and heat map. The parameter copy runs through Dispatcher.Invoke inside Task.Run, so the
        /// Done click follows only after that task completes.
        /// </summary>
        public async Task<bool> ChanageToolParametersGreenHDM(IParameter param, string failMessage)
        {
            try
            {
                await Task.Delay(SleepTime);

                // Only BeldeVia.Exception is caught inside; it is logged and Done and training still
                // run. Other exceptions reach the outer catch and return false.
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
                            var ttpV = MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;
                            if (ttpV == null)
                            {
                                WriteLog(failMessage);
                                return;
                            }


                            // As in the red method, an Epoch of 0 keeps CountEpochs, while
                            // MinEpoch is always written when it differs.
                            ttpV.CountEpochs = param.GreenHDMParamTest.Epoch == 0 ? ttpV.CountEpochs : param.GreenHDMParamTest.Epoch;

                            if (ttpV.MinimumEpochs != param.GreenHDMParamTest.MinEpoch)
                            {
                                ttpV.MinimumEpochs = param.GreenHDMParamTest.MinEpoch;
                            }

                            if (!string.IsNullOrEmpty(param.GreenHDMParamTest.NetworkModel))
                            {
                                // The lookup is case-insensitive, and the matched key's position
                                // in Keys becomes NetworkModelIndex.
                                var model = ttpV.AvailableNetworkModels.FirstOrDefault(element => element.Key.ToUpper() == param.GreenHDMParamTest.NetworkModel.ToUpper());
                                var indexNetWorkModel = ttpV.AvailableNetworkModels.Keys.ToList().IndexOf(model.Key);
                                if (ttpV.NetworkModelIndex != indexNetWorkModel)
                                {
                                    ttpV.NetworkModelIndex = indexNetWorkModel;
                                }
                            }

                            if (ttpV.ValidationSetRatio != param.GreenHDMParamTest.Ratio)
                            {
                                ttpV.ValidationSetRatio = param.GreenHDMParamTest.Ratio == 0 ? ttpV.ValidationSetRatio : param.GreenHDMParamTest.Ratio;
                            }

                            if (ttpV.ProbabilityThreshold != param.GreenHDMParamTest.Threshold)
                            {
                                // Threshold is read as a percentage and stored as a fraction, so
                                // 75 becomes 0.75f; a 0 keeps the current value. The guard
                                // compares the raw percentage with the stored fraction, so with 75
                                // against 0.75 the assignment still runs and writes the same 0.75.
                                ttpV.ProbabilityThreshold = param.GreenHDMParamTest.Threshold == 0 ? ttpV.ProbabilityThreshold : (float)((float)param.GreenHDMParamTest.Threshold / 100.0);
                            }

                            // Patience and HeatMap are copied as given, with no zero guard, so a 0
                            // patience or a false heat map is applied.
                            if (ttpV.Patience != param.GreenHDMParamTest.Patience)
                            {
                                ttpV.Patience = param.GreenHDMParamTest.Patience;
                            }

                            if (ttpV.HeatMapOn != param.GreenHDMParamTest.HeatMap)
                            {
                                ttpV.HeatMapOn = param.GreenHDMParamTest.HeatMap;
                            }

                            if (param.GreenHDMParamTest.Augs != null)
                            {
                                // Same name-to-flag mapping as the red method: unknown names are
                                // ignored and a repeated name takes its last value.
                                for (int itemAugument = 0; itemAugument < param.GreenHDMParamTest.Augs.Count; itemAugument++)
                                {
                                    switch (param.GreenHDMParamTest.Augs[itemAugument].Name)
                                    {
                                        case GreenHDMPerturbation.Blur: ttpV.UseBlur = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.ColorWise: ttpV.UseColorwise = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.Contrast: ttpV.UseContrast = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.Distortion: ttpV.UseDistortion = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.Gradation: ttpV.UseGradation = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.HFlip: ttpV.UseHFlip = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.Luminance: ttpV.UseLuminance = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.Noise: ttpV.UseNoise = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.Rotate: ttpV.UseRotation = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.Rotate90: ttpV.UseRotation90 = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.Sharpen: ttpV.UseSharpen = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.VFlip: ttpV.UseVFlip = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                        case GreenHDMPerturbation.ZoomIn: ttpV.UseZoomIn = param.GreenHDMParamTest.Augs[itemAugument].IsChecked; break;
                                    }
                                }
                            }

                        });
                    }
                    catch (BeldeVia.Exception ex)
                    {
                        // An exception thrown in the dispatcher lambda is rethrown by Invoke on
                        // this thread, which is how a BeldeVia.Exception reaches this handler.
                        WriteLog(failMessage + " : " + ex.Message);
                    }
                });
                // This runs after the parameter task has completed, whether or not that task
                // logged an exception.
                ClickButtonDone();

                var checkFlag = true;

                // This is the same dismissal poller as in the red method, stopped by the same
                // shared flag.
                async Task Check()
                {
                    while (checkFlag)
                    {
                        await Task.Delay(SleepTime);

                        await Application.Current.Dispatcher.Invoke(async () =>
                        {
                            if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.Generic_CheckTrain))
                            {
                                PrintScreen();
                                MainWindow.ClickOnce(GetCenterOfScreen());
                                MainWindow.ClickOnce(GetCenterOfScreen());
                                MainWindow.InputKey(Keys.Return);
                            }
                        });
                    }
                }

                var checkTask = Task.Run((() => Check()));

                try
                {
                    await Task.Run(() => GreenView_TrainClassifier_ActionClick());
                }
                finally
                {
                    checkFlag = false;
                }
                // Awaited only after checkFlag is cleared, so the poller can finish its last pass
                // and exit.
                await checkTask;

                return true;
            }
            catch (System.Exception ex)
            {
                WriteLog(failMessage + " : " + ex.Message);

                return false;
            }
            
        }
        #endregion
    }
}
