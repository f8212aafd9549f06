/*
 * Drives UI automation waits against the running application by polling its main window on a
 * background task and touching UI state only through the WPF dispatcher. Each method loops with a
 * SleepTime delay, then checks the workspace browser's status list or looks for a message box
 * whose text comes from the app's resources. When a matching box is found, the loop dismisses it
 * by clicking the screen centre twice and pressing Return. StartCheckBlueLocateCheck runs two
 * dialog-watching loops alongside a one-off pass that copies test parameters into the BlueLocate
 * tool view model, and a shared flag stops both loops once that pass ends.
 */
using AutomaticTest.Interface;
using AutomaticTest.Helper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using BeldeVia.UI.Properties;
using AutomaticTest.Config;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia;

namespace AutomaticTest.Core
{
    public partial class CodedUITest : ICodedUITest
    {
        /// <summary>
        /// Completes once the workspace browser's StatusItemContainer is empty, polling every
        /// SleepTime; if the list never empties, the returned task never completes.
        /// </summary>
        public async Task WaitProgressTraining()
        {
            // Captured by both lambdas, so the write made on the dispatcher thread is what ends
            // the background loop.
            bool _isBusy = false;
            await Task.Run(async () =>
            {
                while (!_isBusy)
                {
                    await Task.Delay(SleepTime);
                    // The view model belongs to the UI thread, so the count is read inside a
                    // synchronous Invoke rather than from the pool thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var _viewModel = MainWindow.WorkspaceBrowserViewModel;
                        _isBusy = _viewModel.StatusItemContainer.Count == 0;
                    });
                }
            });
        }

        /// <summary>
        /// Waits only for the export-runtime confirmation box; unlike Export it ignores the status
        /// list, so it keeps polling until that box appears.
        /// </summary>
        public async Task ExportRuntimeWorkspace()
        {
            bool _isBusy = false;
            await Task.Run(async () =>
            {
                while (!_isBusy)
                {
                    await Task.Delay(SleepTime);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (MainWindow.CheckMessageBox(Resources.WorkspaceCommands_ExportRuntimeWorkspace))
                        {
                            // Set before the clicks so this pass is the last one even though the
                            // dismissal happens in the same dispatcher call.
                            _isBusy = true;
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.InputKey(System.Windows.Forms.Keys.Return);
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Ends on whichever comes first: an empty status list or the export message box, which is
        /// dismissed before stopping.
        /// </summary>
        public async Task Export()
        {
            bool _isBusy = false;
            await Task.Run(async () =>
            {
                while (!_isBusy)
                {
                    await Task.Delay(SleepTime);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var _viewModel = MainWindow.WorkspaceBrowserViewModel;
                        // Assigned first so that an empty status list alone can end the loop; the
                        // message box check below can only set it to true, never back to false.
                        _isBusy = _viewModel.StatusItemContainer.Count == 0;
                        if (MainWindow.CheckMessageBox(Resources.WorkspaceCommands_Export))
                        {
                            _isBusy = true;
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.InputKey(System.Windows.Forms.Keys.Return);
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Same pattern as Export but keyed on the delete-workspace message box text.
        /// </summary>
        public async Task ClickDeleteWorkSpace()
        {
            bool _isBusy = false;
            await Task.Run(async () =>
            {
                while (!_isBusy)
                {
                    await Task.Delay(SleepTime);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var _viewModel = MainWindow.WorkspaceBrowserViewModel;
                        _isBusy = _viewModel.StatusItemContainer.Count == 0;
                        if (MainWindow.CheckMessageBox(Resources.WorkspaceCommands_Delete))
                        {
                            _isBusy = true;
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.InputKey(System.Windows.Forms.Keys.Return);
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Applies param.BlueLocateToolParamTest to the current BlueLocate view model while two
        /// watchers dismiss the check-train and confirm dialogs that may pop up, and completes only
        /// after both watchers have stopped.
        /// </summary>
        public async Task StartCheckBlueLocateCheck(IParameter param)
        {
            bool checkFlag = true;
            // Logged when the view model is missing or of another type, and used as the prefix
            // when a library exception is caught.
            string failMessage = "Doesn't have BlueLocate ToolParametersViewModel.";

            // The two watcher loops read checkFlag, which is cleared once the settings have been
            // applied. This method then waits for both loops to finish before it returns.
            Task checkTask = Task.Run(async () =>
            {
                while (checkFlag)
                {
                    // The flag is tested before this delay, so a loop may run one more dialog
                    // check after the settings pass has cleared it.
                    await Task.Delay(SleepTime);

                    // An async lambda passed as Func<Task>, so Dispatcher.Invoke returns its Task
                    // and the await below waits for that lambda to finish.
                    Func<Task> check = async () =>
                    {
                        if (MainWindow.CheckMessageBox(Resources.Generic_CheckTrain))
                        {
                            // A screenshot is taken before the dialog is dismissed, so the
                            // captured image still shows it.
                            PrintScreen();
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.InputKey(System.Windows.Forms.Keys.Return);
                        }
                    };

                    await Application.Current.Dispatcher.Invoke(check);
                }
            });

            Task processTask = Task.Run(async () =>
            {
                while (checkFlag)
                {
                    await Task.Delay(SleepTime);

                    Func<Task> process = async () =>
                    {
                        // Watches for the generic confirm dialog; the dismissal steps match the
                        // check-train watcher.
                        if (MainWindow.CheckMessageBox(Resources.Generic_Confirm))
                        {
                            PrintScreen();
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.InputKey(System.Windows.Forms.Keys.Return);
                        }
                    };

                    await Application.Current.Dispatcher.Invoke(process);
                }
            });

            // Each return inside the dispatcher lambda only leaves that lambda, so the finally
            // below still clears the flag.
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
                        var locate_viewModel = MainWindow.ToolParametersViewModel as BlueToolParametersViewModel;
                        if (locate_viewModel == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }
                        // The model name is matched case-insensitively against the keys; the index
                        // is only changed when the key is found and differs from the current
                        // selection.
                        if (!string.IsNullOrEmpty(param.BlueLocateToolParamTest.NetworkModel))
                        {
                            ////check exists before set
                            ////Because when there is no proper model network in file, AvailableNetworkModels is empty, it will crashed here
                            var modelExisting = locate_viewModel.AvailableNetworkModels.FirstOrDefault(x => x.Key.ToUpper() == param.BlueLocateToolParamTest.NetworkModel.ToUpper());
                            // The position of the matched key in the key list becomes
                            // NetworkModelIndex; for keys A, B, C and a requested "b", mindex is
                            // 1.
                            var mindex = locate_viewModel.AvailableNetworkModels.Keys.ToList().IndexOf(modelExisting.Key);
                            if (mindex >= 0 && locate_viewModel.NetworkModelIndex != mindex)
                                locate_viewModel.NetworkModelIndex = mindex;
                        }
                        if (param.BlueLocateToolParamTest.IsOriented != locate_viewModel.OrientedFeatures)
                        {
                            locate_viewModel.OrientedFeatures = param.BlueLocateToolParamTest.IsOriented;
                        }

                        if (param.BlueLocateToolParamTest.IsScaled != locate_viewModel.ScaledFeatures)
                        {
                            locate_viewModel.ScaledFeatures = param.BlueLocateToolParamTest.IsScaled;
                        }

                        // The scale mode is only applied when scaling is on; "uniform" in any case
                        // gives uniform scaling, and any other non-empty text turns on non-uniform
                        // scaling.
                        if (param.BlueLocateToolParamTest.IsScaled && !string.IsNullOrEmpty(param.BlueLocateToolParamTest.ScaleMode))
                        {
                            if (param.BlueLocateToolParamTest.ScaleMode.ToUpper() == "UNIFORM")
                            {
                                locate_viewModel.NonUniformlyScaledFeatures = false;
                            }
                            else
                            {
                                locate_viewModel.NonUniformlyScaledFeatures = true;
                            }
                        }

                        // Like most boolean settings here, it is written only when it differs from
                        // the current value.
                        if (param.BlueLocateToolParamTest.IsLegacy != locate_viewModel.LegacyMode)
                        {
                            locate_viewModel.LegacyMode = param.BlueLocateToolParamTest.IsLegacy;
                        }

                        // Zero means leave the size alone; otherwise a square size is set, but
                        // only when both width and height differ from the request, so 20x20 with
                        // 30 becomes 30x30 while 30x20 is kept.
                        if (param.BlueLocateToolParamTest.FeatureSize != 0)
                        {
                            if (locate_viewModel.FeatureSize.Width != param.BlueLocateToolParamTest.FeatureSize && locate_viewModel.FeatureSize.Height != param.BlueLocateToolParamTest.FeatureSize)
                            {
                                locate_viewModel.FeatureSize = new BeldeVia.Size(param.BlueLocateToolParamTest.FeatureSize, param.BlueLocateToolParamTest.FeatureSize);
                            }
                        }

                        // For channels, epochs, aspect ratio and detail, zero in the test
                        // parameters means keep the view model's current value.
                        if (param.BlueLocateToolParamTest.ColorCh != 0 && locate_viewModel.ColorChannels != param.BlueLocateToolParamTest.ColorCh)
                        {
                            locate_viewModel.ColorChannels = param.BlueLocateToolParamTest.ColorCh;
                        }

                        if (param.BlueLocateToolParamTest.Epoch != 0 && locate_viewModel.CountEpochs != param.BlueLocateToolParamTest.Epoch)
                        {
                            locate_viewModel.CountEpochs = param.BlueLocateToolParamTest.Epoch;
                        }

                        // Dividing by degrees per radian converts the test's degree values, so 90
                        // becomes about 1.5708 and 0 stays exactly 0.
                        double radianRotationX = param.BlueLocateToolParamTest.RotationX == 0 ? 0 : param.BlueLocateToolParamTest.RotationX / 57.29577951308232;
                        double radianRotationY = param.BlueLocateToolParamTest.RotationY == 0 ? 0 : param.BlueLocateToolParamTest.RotationY / 57.29577951308232;
                        // Always replaces the rotation list with one interval from the X value to
                        // the Y value, even when both are zero.
                        locate_viewModel.Parameters.Rotation = new List<BeldeVia.Interval> { new BeldeVia.Interval(radianRotationX, radianRotationY) };
                        if (param.BlueLocateToolParamTest.AspectRatio != 0.0 && locate_viewModel.AspectRatio != param.BlueLocateToolParamTest.AspectRatio)
                        {
                            locate_viewModel.AspectRatio = param.BlueLocateToolParamTest.AspectRatio; //using AspectRatio in ToolParametersViewModel, not Parameters 
                        }

                        // From here on, shear, scale, luminance, contrast, invert, density,
                        // threshold, precision and size range are copied unconditionally, with no
                        // zero check.
                        locate_viewModel.Shear = param.BlueLocateToolParamTest.Shear;
                        locate_viewModel.Scale = param.BlueLocateToolParamTest.Scale;
                        // Flip text is matched case-insensitively; an unrecognised value leaves
                        // the current flipping mode unchanged.
                        if (!string.IsNullOrEmpty(param.BlueLocateToolParamTest.Flip))
                        {
                            switch (param.BlueLocateToolParamTest.Flip.ToUpper())
                            {
                                case "NONE":
                                    locate_viewModel.Parameters.Flip = BeldeVia.FlippingMode.None;
                                    break;
                                case "HORIZONTAL":
                                    locate_viewModel.Parameters.Flip = BeldeVia.FlippingMode.Horizontal;
                                    break;
                                case "VERTICAL":
                                    locate_viewModel.Parameters.Flip = BeldeVia.FlippingMode.Vertical;
                                    break;
                                case "BOTH":
                                    locate_viewModel.Parameters.Flip = BeldeVia.FlippingMode.Both;
                                    break;
                            }
                        }
                        locate_viewModel.Luminance = param.BlueLocateToolParamTest.Luminance;
                        locate_viewModel.Contrast = param.BlueLocateToolParamTest.Contrast;
                        locate_viewModel.Parameters.InvertContrast = param.BlueLocateToolParamTest.IsInvert;
                        locate_viewModel.SamplingDensity = param.BlueLocateToolParamTest.Density;
                        locate_viewModel.Threshold = param.BlueLocateToolParamTest.Threshold;
                        locate_viewModel.Precision = param.BlueLocateToolParamTest.Precision;
                        // The size range is built from the low and high bounds as given, without
                        // reordering them.
                        locate_viewModel.Parameters.SizeRange = new BeldeVia.Interval(param.BlueLocateToolParamTest.SizeRangeLow, param.BlueLocateToolParamTest.SizeRangeHigh);
                        if (param.BlueLocateToolParamTest.Detail != 0 && locate_viewModel.FeatureDetail != param.BlueLocateToolParamTest.Detail)
                        {
                            locate_viewModel.FeatureDetail = param.BlueLocateToolParamTest.Detail;
                        }
                        // Only "black" and "replicate" are recognised, in any case; anything else
                        // keeps the existing border type.
                        if (!string.IsNullOrEmpty(param.BlueLocateToolParamTest.Border))
                        {
                            switch (param.BlueLocateToolParamTest.Border.ToUpper())
                            {
                                case "BLACK":
                                    locate_viewModel.Parameters.BorderType = BeldeVia.BorderType.Black;
                                    break;
                                case "REPLICATE":
                                    locate_viewModel.Parameters.BorderType = BeldeVia.BorderType.Replicate;
                                    break;
                            }
                        }
                        // Masking mode accepts transparent, mask or overlay in any case; other
                        // text is ignored.
                        if (!string.IsNullOrEmpty(param.BlueLocateToolParamTest.MaskingMode))
                        {
                            switch (param.BlueLocateToolParamTest.MaskingMode.ToUpper())
                            {
                                case "TRANSPARENT":
                                    locate_viewModel.MaskingMode = BeldeVia.MaskingMode.Transparent;
                                    break;
                                case "MASK":
                                    locate_viewModel.MaskingMode = BeldeVia.MaskingMode.Mask;
                                    break;
                                case "OVERLAY":
                                    locate_viewModel.MaskingMode = BeldeVia.MaskingMode.Overlay;
                                    break;
                            }
                        }
                        // The filter text is passed through as given whenever it is non-empty.
                        if (!string.IsNullOrEmpty(param.BlueLocateToolParamTest.FeatureFilter))
                        {
                            locate_viewModel.Parameters.FeatureFilter = param.BlueLocateToolParamTest.FeatureFilter;
                        }
                    }
                    );
                }
                catch (BeldeVia.Exception e)
                {
                    // Only the library's own exception type is caught here; the log line joins the
                    // fixed message with the exception text.
                    WriteLog(failMessage + " : " + e.Message);
                }
                finally
                {
                    // Runs however the settings pass ends, which is what lets both watcher loops
                    // exit their while conditions.
                    checkFlag = false;
                }
            });
            // Completes once both watchers have finished their current pass after the flag was
            // cleared.
            await Task.WhenAll(checkTask, processTask);
        }
    }
}
