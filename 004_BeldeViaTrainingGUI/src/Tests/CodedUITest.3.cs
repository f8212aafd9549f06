/*
 * Drives the training GUI from an automated test, one step per method: exporting, importing,
 * selecting and cloning tools, toggling expert mode, expanding the parameter panel and writing
 * Red, Green and RedHDM training parameters into the active view model. Each step reads its inputs
 * from the IParameter it is given and reports through WriteLog, using INFO_RUN_FAIL-style markers
 * for failures and INFO_RUN_SUCCESS otherwise. Work on view models runs inside Dispatcher.Invoke
 * on the WPF UI thread, often wrapped in Task.Run so the awaiting caller is not itself blocked on
 * the dispatcher. ExportTool stores the written path in _exportedToolName, which CheckExportedTool
 * later reads, so export must come before the check. The parameter setters run background loops
 * that poll for message boxes and answer them by clicking and pressing Return while the settings
 * are changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Keyboard = System.Windows.Input.Keyboard;
using System.Windows.Forms;
using BeldeVia;
using BeldeVia.Local;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.Training.GUI.Tests.Interface;
using BeldeVia.UI.Properties;


namespace BeldeVia.Training.GUI.Tests
{
    public partial class CodedUITest : ICodedUITest
    {
        /// <summary>
        /// Builds an export file name from the export folder, the current tool's name and an
        /// extension chosen by tool kind, then asks the selected tool pill to write the file there.
        /// </summary>
        private async Task ExportTool(IParameter param)
        {
            // Task.Run moves the wait off the caller; Dispatcher.Invoke is synchronous, so the
            // outer task finishes only after the UI-thread work below has returned.
            await Task.Run(() =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                {
                    // The tool chain view model comes from the main window; without it there is no
                    // tool or pill to export from, so the step logs and stops.
                    var vm = MainWindow.ToolChainViewModel;
                    if (vm == null)
                    {
                        WriteLog("[INFO_RUN_FAIL]_ExportTool_ToolChainViewModel is Null");
                        return;
                    }
                    // An empty or null export folder ends the step before any path is built.
                    if (string.IsNullOrEmpty(param.ToolTest.ExportPath))
                    {
                        WriteLog("[INFO_RUN_FAIL]_ExportTool_ExportPath is Null");
                        return;
                    }

                    if (vm.Tool == null)
                    {
                        WriteLog(INFO_RUN_FAIL);
                        return;
                    }

                    // The extension follows the tool's interface: IBlueTool gives .vbta, IRedTool
                    // gives .vrta, and any other tool falls through to .vgta. The test order
                    // matters only if a tool implements both interfaces, in which case Blue wins.
                    string extendedPath;
                    if (vm.Tool is IBlueTool)
                        extendedPath = ".vbta";
                    else if (vm.Tool is IRedTool)
                        extendedPath = ".vrta";
                    else
                        extendedPath = ".vgta";

                    // For example, folder D:\Exports and a Blue tool named Tool1 give
                    // D:\Exports\Auto_Exported_Tool1.vbta; a backslash is always inserted, so a
                    // folder already ending in one yields a doubled separator.
                    string exportToolPath = param.ToolTest.ExportPath + "\\Auto_Exported_" + vm.Tool.Name + extendedPath;

                    // Saved before the export call so CheckExportedTool can look for the same file
                    // afterwards.
                    _exportedToolName = exportToolPath;

                    // The actual file writing is done by the selected tool pill's view model.
                    vm.SelectedToolPillViewModel.ExportTool(exportToolPath);
                });
            });

            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Copies the requested expert-mode flag onto the running App instance on the UI thread; if
        /// Application.Current is not this App type the step only logs a failure.
        /// </summary>
        private void ExpertMode(IParameter param)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(
            () =>
            {
                App app = System.Windows.Application.Current as App;
                if (app == null)
                {
                    WriteLog(INFO_RUN_FAIL);
                    return;
                }
                // Assigned from the dispatcher thread because App properties are read by UI code
                // on that thread.
                app.IsExpertMode = param.IsExpertMode;
            });
        }


        /// <summary>
        /// Checks that the file whose path ExportTool recorded now exists on disk, logging a
        /// success pair or a failure line; param is not read.
        /// </summary>
        private void CheckExportedTool(IParameter param)
        {
            // _exportedToolName must already be set by ExportTool; FileInfo throws on a null path,
            // so calling this step first ends in an exception rather than a logged failure.
            FileInfo info = new FileInfo(_exportedToolName);
            if (info.Exists)
            {
                WriteLog("CHECK EXPORTED FILE SUCCESS");
                WriteLog(INFO_RUN_SUCCESS);
            }
            else
            {
                WriteLog("[INFO_RUN_FAIL]_CheckExportTool_No File");
            }
        }

        /// <summary>
        /// Makes the tool named in ToolTest.ImportedToolName the current tool of the tool chain
        /// view model, so a following ImportTool step acts on it.
        /// </summary>
        private void SelectForImport(IParameter param)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                {
                    var vm = this.MainWindow.ToolChainViewModel;
                    if (vm == null)
                    {
                        WriteLog("[INFO_RUN_FAIL]_SelectForImport");
                        return;
                    }
                    if (string.IsNullOrEmpty(param.ToolTest.ImportedToolName))
                    {
                        WriteLog("[INFO_RUN_FAIL]_SelectForImport");
                        return;
                    }
                    // Any runs a case-sensitive name match first, so a missing name is logged as a
                    // failure instead of reaching the indexer below.
                    if (!vm.Stream.Tools.Any(element => element.Name == param.ToolTest.ImportedToolName))
                    {
                        WriteLog("[INFO_RUN_FAIL]_SelectForImport");
                        return;
                    }
                    // The tool is then fetched through the collection's name indexer; the null
                    // test covers that lookup returning nothing.
                    var tool = vm.Stream.Tools[param.ToolTest.ImportedToolName];
                    if (tool == null)
                    {
                        WriteLog("[INFO_RUN_FAIL]_SelectForImport");
                        return;
                    }
                    // Setting Tool on the view model changes the current selection that later
                    // import, clone and parameter steps read.
                    vm.Tool = tool;
                });

            // Logged after Invoke returns, on the calling thread, whichever branch the UI-thread
            // code took.
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Imports a tool file into the current tool after checking that the file's extension fits
        /// that tool's type.
        /// </summary>
        private async Task ImportTool(IParameter param)
        {
            string failMessage = "[INFO_RUN_FAIL]_ImportTool";
            await Task.Run(() =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                {
                    var vm = this.MainWindow.ToolChainViewModel;
                    if (vm == null)
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    if (string.IsNullOrEmpty(param.ToolTest.ImportPath))
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    if (vm.Tool == null)
                    {
                        WriteLog(failMessage);
                        return;
                    }

                    // Path.GetExtension returns the extension with its dot, for example .vrta for
                    // a path ending in model.vrta, and the comparisons below are case-sensitive,
                    // so .VRTA is rejected.
                    string fileExtension = Path.GetExtension(param.ToolTest.ImportPath);

                    // Only the three tool file extensions used by ExportTool are accepted;
                    // anything else, including a path with no extension, stops the step.
                    if (fileExtension != ".vbta" && fileExtension != ".vrta" && fileExtension != ".vgta")
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    // Each extension is paired with two tool types: .vbta with BlueLive or Blue,
                    // .vrta with Red or RedHDM, .vgta with Green or GreenHDM. A .vrta file while a
                    // Green tool is current, for instance, fails here.
                    if (fileExtension == ".vbta" && vm.Tool.Type != ToolType.BlueLive && vm.Tool.Type != ToolType.Blue)
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    else if (fileExtension == ".vrta" && vm.Tool.Type != ToolType.Red && vm.Tool.Type != ToolType.RedHDM)
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    else if (fileExtension == ".vgta" && vm.Tool.Type != ToolType.Green && vm.Tool.Type != ToolType.GreenHDM)
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    // The import itself is done by the selected tool pill's view model using the
                    // unchanged import path.
                    vm.SelectedToolPillViewModel.ImportTool(param.ToolTest.ImportPath);
                });
            });

            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Same selection pattern as SelectForImport, but driven by ToolTest.ClonedToolName and
        /// logging with its own failure tag.
        /// </summary>
        private void SelectForClone(IParameter param)
        {
            string failMessage = "[INFO_RUN_FAIL]_SelectForClone";
            System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                {
                    var vm = this.MainWindow.ToolChainViewModel;
                    if (vm == null)
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    if (string.IsNullOrEmpty(param.ToolTest.ClonedToolName))
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    // Name match is exact and case-sensitive, as in SelectForImport.
                    if (!vm.Stream.Tools.Any(element => element.Name == param.ToolTest.ClonedToolName))
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    var tool = vm.Stream.Tools[param.ToolTest.ClonedToolName];
                    if (tool == null)
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    vm.Tool = tool;
                });

            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Clones the current tool by running the selected tool pill's clone command on the UI
        /// thread, after making sure a view model, a tool and a selected pill are all present.
        /// </summary>
        private async Task CloneTool(IParameter param)
        {
            string failMessage = "[INFO_RUN_FAIL]_CloneTool";

            await Task.Run(() =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                {
                    var vm = this.MainWindow.ToolChainViewModel;
                    if (vm == null)
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    if (vm.Tool == null)
                    {
                        WriteLog(failMessage);
                        return;
                    }
                    if (vm.SelectedToolPillViewModel == null)
                    {
                        WriteLog(failMessage);
                        return;
                    }

                    // The command is executed directly with a null parameter, so any CanExecute
                    // test it defines is not consulted here.
                    vm.SelectedToolPillViewModel.CloneToolCommand.Execute(null);
                });
            });
        }

        /// <summary>
        /// Opens or closes the tool parameter expander: with no parameter it is expanded, otherwise
        /// its state follows param.ShowToolParameter.
        /// </summary>
        private void ShowToolParameter(IParameter param = null)
        {
            // The expander is found by element name in the main window's visual tree. This step
            // does not go through the Dispatcher, so it must be called on the UI thread, where WPF
            // allows these element reads and writes.
            Expander expander = VisualTreeHelperUtil.FindVisualChildByName<Expander>(this.MainWindow, "toolParamExpander");
            if (expander == null)
            {
                WriteLog("[INFO_RUN_FAIL]_ShowToolParameter");
                return;
            }

            // A null parameter is allowed here, unlike in the other steps, and means expand.
            if (param == null)
            {
                expander.IsExpanded = true;
            }
            else
            {
                expander.IsExpanded = param.ShowToolParameter;
            }

            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Writes RedFocusParamTest values into the Red tool parameters view model while background
        /// loops answer the message boxes the GUI may show.
        /// </summary>
        private async Task SetToolParameterForRedFocus(IParameter param)
        {
            bool checkFlag = true;
            // Watcher for the check-train message box: started before any setting changes so a box
            // raised by a setter is seen while this method is still running.
            var check = Task.Run(() =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                async () =>
                {
                    // checkFlag is shared with the enclosing method, which clears it once all
                    // settings are written; the loop then ends on its next pass.
                    while (checkFlag)
                    {
                        await Task.Delay(this.SleepTime);
                        // Each pass waits SleepTime and then looks for a box showing the
                        // Generic_CheckTrain text; when found it takes a screenshot, clicks twice
                        // at the screen centre, sends Return and leaves the loop, so at most one
                        // such box is answered.
                        if (MainWindow.CheckMessageBox(Resources.Generic_CheckTrain))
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

            // Exceptions thrown inside Dispatcher.Invoke are rethrown to this thread, so the catch
            // below can log a BeldeVia.Exception with its message; other exception types are not
            // caught here.
            string failMessage = "[INFO_RUN_FAIL]_SetToolParameterForRedFocus";
            await Task.Run(() =>
            {
                // The cast below turns a parameters view model of another tool kind into null,
                // which is logged as a failure.
                try
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        if (MainWindow.ToolParametersViewModel == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }
                        RedToolParametersViewModel vm = MainWindow.ToolParametersViewModel as RedToolParametersViewModel;

                        if (vm == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }

                        // Low precision is changed only when the requested value differs from the
                        // current one.
                        if (vm.GenerateLowPrecisionModel != param.RedFocusParamTest.IsLowPrecision)
                        {
                            if (param.RedFocusParamTest.IsLowPrecision && !vm.GenerateLowPrecisionModel)
                            {
                                // When switching to low precision on a tool whose status is ready,
                                // a second watcher is started before the setter runs so that the
                                // low-precision conversion box, if shown, is answered the same way
                                // as the check-train box.
                                if (vm.Tool.Status.IsReady)
                                {
                                    // This task is not awaited and has no stop flag: its loop
                                    // keeps polling every SleepTime until a box with the
                                    // conversion text appears.
                                    Task.Run(() =>
                                    {
                                        System.Windows.Application.Current.Dispatcher.Invoke(
                                            async () =>
                                            {
                                                do
                                                {
                                                    await Task.Delay(this.SleepTime);
                                                }
                                                while (!this.MainWindow.CheckMessageBox(Resources.ToolCommands_ConvertCurrentModelToLowPrecision));
                                                PrintScreen(null);
                                                MainWindow.ClickOnce(GetCenterOfScreen());
                                                MainWindow.ClickOnce(GetCenterOfScreen());
                                                MainWindow.InputKey(Keys.Return);
                                            });
                                    });
                                }
                            }

                            // Assigned after the watcher is started so that a box raised by this
                            // setter is caught.
                            vm.GenerateLowPrecisionModel = param.RedFocusParamTest.IsLowPrecision;
                        }

                        // Zero in AspectRatio, FeatureSize, ColorCh and Epoch means keep the
                        // current value; other values are written only when they differ.
                        if (param.RedFocusParamTest.AspectRatio != 0 && vm.AspectRatio != param.RedFocusParamTest.AspectRatio)
                        {
                            vm.AspectRatio = param.RedFocusParamTest.AspectRatio;
                        }
                        if (vm.Incremental != param.RedFocusParamTest.IsIncremental)
                        {
                            vm.Incremental = param.RedFocusParamTest.IsIncremental;
                        }
                        // An empty network model name leaves the current selection as it is.
                        if (!string.IsNullOrEmpty(param.RedFocusParamTest.NetworkModel))
                        {
                            // Keys are compared after ToUpper on both sides, so a name given as
                            // resnet matches a key RESNET or ResNet.
                            var modelKvp = vm.AvailableNetworkModels.FirstOrDefault(element => element.Key.ToUpper() == param.RedFocusParamTest.NetworkModel.ToUpper());
                            // The matched key's position in the key list becomes the index, e.g.
                            // keys A, B, C with B matched give 1.
                            int modelIndex = vm.AvailableNetworkModels.Keys.ToList().IndexOf(modelKvp.Key);
                            if (vm.NetworkModelIndex != modelIndex)
                            {
                                vm.NetworkModelIndex = modelIndex;
                            }
                        }
                        // FeatureSize is applied as a square: a value of 64 produces a 64 by 64
                        // Size.
                        if (param.RedFocusParamTest.FeatureSize != 0)
                        {
                            if (vm.FeatureSize.Width != param.RedFocusParamTest.FeatureSize && vm.FeatureSize.Height != param.RedFocusParamTest.FeatureSize)
                            {
                                vm.FeatureSize = new Size(param.RedFocusParamTest.FeatureSize, param.RedFocusParamTest.FeatureSize);
                            }
                        }
                        if (param.RedFocusParamTest.ColorCh != 0 && vm.ColorChannels != param.RedFocusParamTest.ColorCh)
                        {
                            vm.ColorChannels = param.RedFocusParamTest.ColorCh;
                        }
                        if (param.RedFocusParamTest.Epoch != 0 && vm.CountEpochs != param.RedFocusParamTest.Epoch)
                        {
                            vm.CountEpochs = param.RedFocusParamTest.Epoch;
                        }
                        // Rotation, scale and shear have no zero sentinel and are always written;
                        // rotation becomes a single interval from RotationX to RotationY,
                        // replacing any existing list.
                        vm.Parameters.Rotation = new List<Interval>() { new Interval(param.RedFocusParamTest.RotationX, param.RedFocusParamTest.RotationY) };
                        vm.Scale = param.RedFocusParamTest.Scale;
                        vm.Shear = param.RedFocusParamTest.Shear;
                        // Flip names are matched case-insensitively against four modes; an unknown
                        // name falls to the default branch and the current flip stays.
                        if (!string.IsNullOrEmpty(param.RedFocusParamTest.Flip))
                        {
                            switch (param.RedFocusParamTest.Flip.ToUpper())
                            {
                                case "NONE":
                                    vm.Parameters.Flip = FlippingMode.None;
                                    break;
                                case "HORIZONTAL":
                                    vm.Parameters.Flip = FlippingMode.Horizontal;
                                    break;
                                case "VERTICAL":
                                    vm.Parameters.Flip = FlippingMode.Vertical;
                                    break;
                                case "BOTH":
                                    vm.Parameters.Flip = FlippingMode.Both;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Simple regions, luminance, contrast and sampling density are written
                        // whenever they differ from the request, with no zero sentinel.
                        if (vm.Parameters.SimpleRegions != param.RedFocusParamTest.IsSimpleRegion)
                        {
                            vm.Parameters.SimpleRegions = param.RedFocusParamTest.IsSimpleRegion;
                        }

                        if (vm.Luminance != param.RedFocusParamTest.Luminance)
                        {
                            vm.Luminance = param.RedFocusParamTest.Luminance;
                        }
                        if (vm.Contrast != param.RedFocusParamTest.Contrast)
                        {
                            vm.Contrast = param.RedFocusParamTest.Contrast;
                        }
                        if (vm.SamplingDensity != param.RedFocusParamTest.Density)
                        {
                            vm.SamplingDensity = param.RedFocusParamTest.Density;
                        }
                        // Capacity and training passes are applied only when the view model's
                        // training mode reads Unsupervised, compared case-insensitively.
                        if (vm.TrainingMode.ToUpper() == "UNSUPERVISED")
                        {
                            if (!string.IsNullOrEmpty(param.RedFocusParamTest.Capacity))
                            {
                                // Compares the enum's name with the requested text, so Large and
                                // LARGE both count as unchanged when Capacity is already Large; an
                                // unrecognised name leaves it as is.
                                if (vm.Capacity.ToString().ToUpper() != param.RedFocusParamTest.Capacity.ToUpper())
                                {
                                    switch (param.RedFocusParamTest.Capacity.ToUpper())
                                    {
                                        case "HUGE":
                                            vm.Capacity = RedCapacity.Huge;
                                            break;

                                        case "LARGE":
                                            vm.Capacity = RedCapacity.Large;
                                            break;

                                        case "MEDIUM":
                                            vm.Capacity = RedCapacity.Medium;
                                            break;

                                        case "SMALL":
                                            vm.Capacity = RedCapacity.Small;
                                            break;

                                        case "TINY":
                                            vm.Capacity = RedCapacity.Tiny;
                                            break;

                                        default:
                                            break;
                                    }
                                }
                            }
                            // Training passes are written even when zero, unlike epochs above.
                            if (vm.TrainingPasses != param.RedFocusParamTest.TrainingPasses)
                            {
                                vm.TrainingPasses = param.RedFocusParamTest.TrainingPasses;
                            }
                        }
                    });
                }
                catch (BeldeVia.Exception ex)
                {
                    // A caught exception is logged with the failure tag, and the method still goes
                    // on to stop the watcher and log success below.
                    WriteLog(failMessage + " : " + ex.Message);
                }
            });

            // Cleared only after the parameter task has finished, so the check-train watcher
            // covers the whole time the setters run.
            checkFlag = false;
            await check;
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Green counterpart of the Red setter: same watchers, sentinels and flip handling, plus
        /// the exclusive flag and threshold, and no capacity or training passes.
        /// </summary>
        private async Task SetToolParameterForGreenFocus(IParameter param)
        {
            bool checkFlag = true;
            // Watcher for the check-train box, stopped through checkFlag once all settings are
            // written.
            var check = Task.Run(() =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                async () =>
                {
                    while (checkFlag)
                    {
                        await Task.Delay(this.SleepTime);
                        if (MainWindow.CheckMessageBox(Resources.Generic_CheckTrain))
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

            string failMessage = "[INFO_RUN_FAIL]_SetToolParameterForGreenFocus";
            await Task.Run(() =>
            {
                try
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        if (MainWindow.ToolParametersViewModel == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }
                        GreenToolParametersViewModel vm = MainWindow.ToolParametersViewModel as GreenToolParametersViewModel;
                        if (vm == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }
                        // Aspect ratio is set before the other Green values; zero means keep the
                        // current one.
                        if (param.GreenFocusParamTest.AspectRatio != 0 && vm.AspectRatio != param.GreenFocusParamTest.AspectRatio)
                        {
                            vm.AspectRatio = param.GreenFocusParamTest.AspectRatio;
                        }
                        if (vm.Incremental != param.GreenFocusParamTest.IsIncremental)
                        {
                            vm.Incremental = param.GreenFocusParamTest.IsIncremental;
                        }
                        // As in the Red setter, switching a ready tool to low precision starts a
                        // watcher for the conversion box before the value is assigned.
                        if (vm.GenerateLowPrecisionModel != param.GreenFocusParamTest.IsLowPrecision)
                        {
                            if (param.GreenFocusParamTest.IsLowPrecision && !vm.GenerateLowPrecisionModel)
                            {
                                if (vm.Tool.Status.IsReady)
                                {
                                    Task.Run(() =>
                                    {
                                        System.Windows.Application.Current.Dispatcher.Invoke(
                                            async () =>
                                            {
                                                do
                                                {
                                                    await Task.Delay(this.SleepTime);
                                                }
                                                while (!this.MainWindow.CheckMessageBox(Resources.ToolCommands_ConvertCurrentModelToLowPrecision));
                                                PrintScreen(null);
                                                MainWindow.ClickOnce(GetCenterOfScreen());
                                                MainWindow.ClickOnce(GetCenterOfScreen());
                                                MainWindow.InputKey(Keys.Return);
                                            });
                                    });
                                }
                            }

                            vm.GenerateLowPrecisionModel = param.GreenFocusParamTest.IsLowPrecision;
                        }
                        // Same case-insensitive network model lookup as in the Red setter, turning
                        // the matched key into its position in the key list.
                        if (!string.IsNullOrEmpty(param.GreenFocusParamTest.NetworkModel))
                        {
                            var modelKvp = vm.AvailableNetworkModels.FirstOrDefault(element => element.Key.ToUpper() == param.GreenFocusParamTest.NetworkModel.ToUpper());
                            int modelIndex = vm.AvailableNetworkModels.Keys.ToList().IndexOf(modelKvp.Key);
                            if (vm.NetworkModelIndex != modelIndex)
                            {
                                vm.NetworkModelIndex = modelIndex;
                            }
                        }
                        // Turning exclusive on starts a watcher for the Generic_Confirm box before
                        // the setter runs; turning it off starts none.
                        if (vm.Exclusive != param.GreenFocusParamTest.IsExclusive)
                        {
                            if (!vm.Exclusive && param.GreenFocusParamTest.IsExclusive)
                            {
                                // Not awaited and without a stop flag, it polls every SleepTime
                                // until a confirm box appears and then clicks twice and sends
                                // Return.
                                Task.Run(() =>
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(
                                        async () =>
                                        {
                                            do
                                            {
                                                await Task.Delay(this.SleepTime);
                                            }
                                            while (!this.MainWindow.CheckMessageBox(Resources.Generic_Confirm));
                                            PrintScreen(null);
                                            MainWindow.ClickOnce(GetCenterOfScreen());
                                            MainWindow.ClickOnce(GetCenterOfScreen());
                                            MainWindow.InputKey(Keys.Return);
                                        });
                                });
                            }

                            // Assigned after the watcher starts so that a confirm box raised by
                            // this setter is answered.
                            vm.Exclusive = param.GreenFocusParamTest.IsExclusive;
                        }
                        if (param.GreenFocusParamTest.FeatureSize != 0)
                        {
                            if (vm.FeatureSize.Width != param.GreenFocusParamTest.FeatureSize && vm.FeatureSize.Height != param.GreenFocusParamTest.FeatureSize)
                            {
                                vm.FeatureSize = new Size(param.GreenFocusParamTest.FeatureSize, param.GreenFocusParamTest.FeatureSize);
                            }
                        }
                        if (param.GreenFocusParamTest.ColorCh != 0 && vm.ColorChannels != param.GreenFocusParamTest.ColorCh)
                        {
                            vm.ColorChannels = param.GreenFocusParamTest.ColorCh;
                        }
                        if (param.GreenFocusParamTest.Epoch != 0 && vm.CountEpochs != param.GreenFocusParamTest.Epoch)
                        {
                            vm.CountEpochs = param.GreenFocusParamTest.Epoch;
                        }
                        // Rotation, scale and shear are always written, with rotation replaced by
                        // one interval from RotationX to RotationY.
                        vm.Parameters.Rotation = new List<Interval>() { new Interval(param.GreenFocusParamTest.RotationX, param.GreenFocusParamTest.RotationY) };
                        vm.Scale = param.GreenFocusParamTest.Scale;
                        vm.Shear = param.GreenFocusParamTest.Shear;
                        if (!string.IsNullOrEmpty(param.GreenFocusParamTest.Flip))
                        {
                            switch (param.GreenFocusParamTest.Flip.ToUpper())
                            {
                                case "NONE":
                                    vm.Parameters.Flip = FlippingMode.None;
                                    break;
                                case "HORIZONTAL":
                                    vm.Parameters.Flip = FlippingMode.Horizontal;
                                    break;
                                case "VERTICAL":
                                    vm.Parameters.Flip = FlippingMode.Vertical;
                                    break;
                                case "BOTH":
                                    vm.Parameters.Flip = FlippingMode.Both;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Luminance, contrast, density and threshold are assigned with no
                        // difference test, so their setters run even when the value is unchanged.
                        vm.Luminance = param.GreenFocusParamTest.Luminance;
                        vm.Contrast = param.GreenFocusParamTest.Contrast;
                        vm.SamplingDensity = param.GreenFocusParamTest.Density;
                        vm.Threshold = param.GreenFocusParamTest.Threshold;
                    });
                }
                catch (BeldeVia.Exception ex)
                {
                    WriteLog(failMessage + " : " + ex.Message);
                }
            });
            // Stops the check-train watcher and waits for its task before success is logged.
            checkFlag = false;
            await check;
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Sets the two high-detail Red settings, patience and region filter, while the check-train
        /// watcher runs, following the same start, apply and stop order as the other setters.
        /// </summary>
        private async Task SetToolNewParameterForRedHDM(IParameter param)
        {
            bool checkFlag = true;
            var check = Task.Run(() =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                async () =>
                {
                    while (checkFlag)
                    {
                        await Task.Delay(this.SleepTime);
                        if (MainWindow.CheckMessageBox(Resources.Generic_CheckTrain))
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

            string failMessage = "[INFO_RUN_FAIL]_SetToolParameterForRedHDM";
            await Task.Run(() =>
            {
                try
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        if (MainWindow.ToolParametersViewModel == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }
                        ToolParametersHighDetailRedViewModel vm = MainWindow.ToolParametersViewModel as ToolParametersHighDetailRedViewModel;
                        if (vm == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }
                        // Patience and region filter are written only when they differ, with no
                        // zero sentinel, so zero is a value that can be set.
                        if (vm.Patience != param.RedHDMParamTest.Patience)
                        {
                            vm.Patience = param.RedHDMParamTest.Patience;
                        }
                        // RegionFilter lives on the view model's Parameters object rather than on
                        // the view model itself.
                        if (vm.Parameters.RegionFilter != param.RedHDMParamTest.RegionFilter)
                        {
                            vm.Parameters.RegionFilter = param.RedHDMParamTest.RegionFilter;
                        }
                    });
                }
                catch (BeldeVia.Exception ex)
                {
                    WriteLog(failMessage + " : " + ex.Message);
                }
            });
            // Ends the watcher after the parameter task returns; this step writes no success line.
            checkFlag = false;
            await check;
        }
    }
}
