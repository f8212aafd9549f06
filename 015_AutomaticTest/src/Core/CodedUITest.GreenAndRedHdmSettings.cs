/*
 * Applies test parameters to the training tool's settings view model by driving the running WPF
 * application. Each public method starts a background watcher and then runs one settings pass. The
 * watcher polls for the training check message box and dismisses it. The settings pass, marshalled
 * onto the UI dispatcher, copies values from the IParameter object onto the tool view model,
 * writing only where a value was supplied and differs from the current one. For settings that
 * raise their own confirmation box, a one-shot watcher is queued just before the property is
 * written, so the prompt can be answered automatically. A local checkFlag, shared with the watcher
 * through its closure, stops the background loop once the pass ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

using AutomaticTest.Interface;
using AutomaticTest.Helper;

using BeldeVia;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;

namespace AutomaticTest.Core
{
    public partial class CodedUITest : ICodedUITest
    {
        #region Green CodedUITest
        /// <summary>
        /// Configures the Green focus tool. It returns without changing anything, after logging,
        /// when the open view model is missing or of another type.
        /// </summary>
        public async Task GSetting(IParameter param)
        {
            string failMessage = BeldeVia.UI.Properties.Resources.Generic_TrainingSettings;
            // Captured by the watcher lambda below; clearing it at the end stops that loop on its
            // next iteration.
            bool checkFlag = true;

            // Fire-and-forget watcher: every SleepTime it checks on the UI thread for the training
            // check message box, then takes a screenshot, clicks the screen centre twice and
            // presses Return to dismiss it.
            _ = Task.Run(async () =>
            {
                while (checkFlag)
                {
                    await Task.Delay(SleepTime);
                    // The async lambda makes Invoke return a Task, so awaiting it keeps this loop
                    // from starting a new check before the previous one has finished.
                    await System.Windows.Application.Current.Dispatcher.Invoke(async () =>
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
            });

            // Runs the whole settings pass on a pool thread, which blocks in Dispatcher.Invoke
            // until the UI thread has applied every value.
            await Task.Run(() =>
            {
                try
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        // A missing view model or one of the wrong type is only logged; the method
                        // still completes normally.
                        if (MainWindow.ToolParametersViewModel == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }

                        if (!(MainWindow.ToolParametersViewModel is GreenToolParametersViewModel greenTool))
                        {
                            WriteLog(failMessage);
                            return;
                        }

                        // Zero acts as "not specified", so AspectRatio is left as it is in that
                        // case.
                        if (param.GreenFocusParamTest.AspectRatio != 0 && param.GreenFocusParamTest.AspectRatio != greenTool.AspectRatio)
                        {
                            greenTool.AspectRatio = param.GreenFocusParamTest.AspectRatio;
                        }

                        if (greenTool.Incremental != param.GreenFocusParamTest.IsIncremental)
                            greenTool.Incremental = param.GreenFocusParamTest.IsIncremental;

                        // The low-precision flag and every other boolean are always synced; there
                        // is no "not specified" value for them.
                        if (greenTool.GenerateLowPrecisionModel != param.GreenFocusParamTest.IsLowPrecision)
                        {
                            // Only switching low precision on from a ready tool queues a watcher
                            // for the conversion prompt. It must be queued before the setter
                            // below, because that setter is what brings up the box the watcher
                            // waits for.
                            if (param.GreenFocusParamTest.IsLowPrecision && greenTool.GenerateLowPrecisionModel == false && greenTool.Tool.Status.IsReady)
                            {
                                Task.Run(() =>
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(async () =>
                                    {
                                        // Polls until a message box matching the conversion
                                        // resource text is open, then dismisses it the same way as
                                        // the main watcher.
                                        do
                                        {
                                            await Task.Delay(SleepTime);
                                        }
                                        while (!MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.ToolCommands_ConvertCurrentModelToLowPrecision));

                                        PrintScreen();
                                        MainWindow.ClickOnce(GetCenterOfScreen());
                                        MainWindow.ClickOnce(GetCenterOfScreen());
                                        MainWindow.InputKey(Keys.Return);
                                    });
                                });
                            }
                            greenTool.GenerateLowPrecisionModel = param.GreenFocusParamTest.IsLowPrecision;
                        }

                        // The model is matched by key, ignoring case, and selected by its position
                        // in the Keys list. For example, with keys Fast and Normal, the value
                        // "normal" gives index 1.
                        if (!string.IsNullOrEmpty(param.GreenFocusParamTest.NetworkModel))
                        {
                            var networkModel = greenTool.AvailableNetworkModels.FirstOrDefault(element => element.Key.ToUpper() == param.GreenFocusParamTest.NetworkModel.ToUpper());
                            var indexOf = greenTool.AvailableNetworkModels.Keys.ToList().IndexOf(networkModel.Key);
                            if (greenTool.NetworkModelIndex != indexOf)
                                greenTool.NetworkModelIndex = indexOf;
                        }

                        if (greenTool.Exclusive != param.GreenFocusParamTest.IsExclusive)
                        {
                            // As with low precision, only switching Exclusive from false to true
                            // gets a watcher, here for the generic confirm box.
                            if (greenTool.Exclusive == false && param.GreenFocusParamTest.IsExclusive == true)
                            {
                                Task.Run(() =>
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(async () =>
                                    {
                                        do
                                        {
                                            await Task.Delay(SleepTime);
                                        }
                                        while (!MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.Generic_Confirm));

                                        PrintScreen();
                                        MainWindow.ClickOnce(GetCenterOfScreen());
                                        MainWindow.ClickOnce(GetCenterOfScreen());
                                        MainWindow.InputKey(Keys.Return);
                                    });
                                });
                            }
                            greenTool.Exclusive = param.GreenFocusParamTest.IsExclusive;
                        }

                        // FeatureSize is a square built from one number. It is replaced only when
                        // the value is non-zero and both the current width and the current height
                        // differ from it.
                        if (param.GreenFocusParamTest.FeatureSize != 0)
                        {
                            if (greenTool.FeatureSize.Width != param.GreenFocusParamTest.FeatureSize)
                            {
                                if (greenTool.FeatureSize.Height != param.GreenFocusParamTest.FeatureSize)
                                {
                                    greenTool.FeatureSize = new BeldeVia.Size(param.GreenFocusParamTest.FeatureSize, param.GreenFocusParamTest.FeatureSize);
                                }
                            }
                        }

                        // Zero means "keep the current value" for channels and epochs alike.
                        if (param.GreenFocusParamTest.ColorCh != 0)
                            if (greenTool.ColorChannels != param.GreenFocusParamTest.ColorCh)
                                greenTool.ColorChannels = param.GreenFocusParamTest.ColorCh;

                        if (param.GreenFocusParamTest.Epoch != 0)
                            if (greenTool.CountEpochs != param.GreenFocusParamTest.Epoch)
                                greenTool.CountEpochs = param.GreenFocusParamTest.Epoch;

                        // Dividing by 57.29577951308232 (180/π) turns degrees into radians. For
                        // example, a RotationX of 90 becomes about 1.5708. A zero input stays
                        // exactly 0.
                        var rotationX = param.GreenFocusParamTest.RotationX == 0 ? (double)0 : (double)param.GreenFocusParamTest.RotationX / 57.29577951308232;
                        var rotationY = param.GreenFocusParamTest.RotationY == 0 ? (double)0 : (double)param.GreenFocusParamTest.RotationY / 57.29577951308232;
                        // The rotation list is always replaced by a single interval. Its lower
                        // bound comes from RotationX and its upper bound from RotationY.
                        greenTool.Parameters.Rotation = new List<Interval>()
                        {
                            new Interval(rotationX, rotationY)
                        };

                        // Scale, Shear, Luminance, Contrast, SamplingDensity and Threshold are
                        // assigned unconditionally, so a zero in the parameters is written as
                        // zero.
                        greenTool.Scale = param.GreenFocusParamTest.Scale;

                        greenTool.Shear = param.GreenFocusParamTest.Shear;

                        if (!string.IsNullOrEmpty(param.GreenFocusParamTest.Flip))
                        {
                            // Matching ignores case. A non-empty value outside these four names
                            // leaves Flip unchanged.
                            switch (param.GreenFocusParamTest.Flip.ToUpper())
                            {
                                case "NONE":
                                    greenTool.Parameters.Flip = FlippingMode.None;
                                    break;
                                case "HORIZONTAL":
                                    greenTool.Parameters.Flip = FlippingMode.Horizontal;
                                    break;
                                case "VERTICAL":
                                    greenTool.Parameters.Flip = FlippingMode.Vertical;
                                    break;
                                case "BOTH":
                                    greenTool.Parameters.Flip = FlippingMode.Both;
                                    break;
                            }
                        }

                        greenTool.Luminance = param.GreenFocusParamTest.Luminance;

                        greenTool.Contrast = param.GreenFocusParamTest.Contrast;

                        greenTool.SamplingDensity = param.GreenFocusParamTest.Density;

                        greenTool.Threshold = param.GreenFocusParamTest.Threshold;
                    });
                }
                catch (BeldeVia.Exception e)
                {
                    // Dispatcher.Invoke rethrows exceptions from the delegate on this thread, so
                    // library exceptions raised by the setters are logged here. Exceptions of
                    // other types propagate to the caller.
                    WriteLog(failMessage + " : " + e.Message);
                }
            });

            // Reached only after the settings pass has finished, which ends the background
            // watcher.
            checkFlag = false;
        }
        #endregion Green CodedUITest

        #region Red HDM CodedUITest
        /// <summary>
        /// Configures the high-detail Red tool with the same watcher-plus-pass pattern as GSetting,
        /// wrapped in try/finally.
        /// </summary>
        public async Task RHDMSetting(IParameter param)
        {
            string failMessage = BeldeVia.UI.Properties.Resources.Generic_TrainingSettings;
            bool checkFlag = true;
            try
            {
                // Shared field raised for the duration of this method and lowered again in the
                // finally block.
                gridChange = true;

                // Same training check watcher as in GSetting, stopped through checkFlag in the
                // finally block.
                _ = Task.Run(async () =>
                {
                    while (checkFlag)
                    {
                        await Task.Delay(SleepTime);
                        await System.Windows.Application.Current.Dispatcher.Invoke(async () =>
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
                });

                await Task.Run(() =>
                {
                    try
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (MainWindow.ToolParametersViewModel == null)
                            {
                                WriteLog(failMessage);
                                return;
                            }

                            // Any other view model type is logged and skipped, leaving every
                            // setting untouched.
                            if (!(MainWindow.ToolParametersViewModel is ToolParametersHighDetailRedViewModel hdmRedTool))
                            {
                                WriteLog(failMessage);
                                return;
                            }


                            // Patience and the three flags below are always synced to the
                            // parameter values. Only real differences trigger a property write.
                            if (hdmRedTool.Patience != param.RedHDMParamTest.Patience)
                                hdmRedTool.Patience = param.RedHDMParamTest.Patience;

                            if (hdmRedTool.RegionSmoothing != param.RedHDMParamTest.IsSmoothing)
                                hdmRedTool.RegionSmoothing = param.RedHDMParamTest.IsSmoothing;

                            if (hdmRedTool.OptimizedBatchSizeOn != param.RedHDMParamTest.IsOptimized)
                                hdmRedTool.OptimizedBatchSizeOn = param.RedHDMParamTest.IsOptimized;

                            if (hdmRedTool.MaxDownSamplingSize != param.RedHDMParamTest.MaxDownSize)
                                hdmRedTool.MaxDownSamplingSize = param.RedHDMParamTest.MaxDownSize;

                            // An empty RegionFilter is treated as "not specified".
                            if (!string.IsNullOrEmpty(param.RedHDMParamTest.RegionFilter))
                                if (hdmRedTool.Parameters.RegionFilter != param.RedHDMParamTest.RegionFilter)
                                    hdmRedTool.Parameters.RegionFilter = param.RedHDMParamTest.RegionFilter;

                            // A zero Stride is skipped. Stride is written on the Parameters object
                            // rather than through a view-model property, so the change
                            // notification is raised by hand.
                            if (hdmRedTool.Parameters.Stride != param.RedHDMParamTest.Stride)
                                if (param.RedHDMParamTest.Stride != 0)
                                {
                                    hdmRedTool.Parameters.Stride = param.RedHDMParamTest.Stride;
                                    hdmRedTool.RaisePropertyChanged("Stride");
                                }

                            // The comparison uses Parameters.PatchSize, but the assignment goes
                            // through the view model's PatchSize, using the Value paired with the
                            // matching key in AvailablePatchSizes. If no key matches, the default
                            // pair's Value is assigned.
                            if (!string.IsNullOrEmpty(param.RedHDMParamTest.PatchSize))
                                if (hdmRedTool.Parameters.PatchSize != param.RedHDMParamTest.PatchSize)
                                {
                                    hdmRedTool.PatchSize = hdmRedTool.AvailablePatchSizes.FirstOrDefault(element => element.Key == param.RedHDMParamTest.PatchSize).Value;
                                    hdmRedTool.RaisePropertyChanged("PatchSize");
                                }
                        });
                    }
                    catch (BeldeVia.Exception e)
                    {
                        // Only library exceptions are logged; other exception types leave through
                        // the finally block, which still resets both flags.
                        WriteLog(failMessage + " : " + e.Message);
                    }
                });
            }
            finally
            {
                // Runs on every exit path, so the watcher stops and gridChange is lowered even
                // when the pass throws.
                checkFlag = false;
                gridChange = false;
            }
        }
        #endregion Red HDM CodedUITest
    }
}
