/*
 * Implements the tool-chain steps of the UI test driver: picking a tool by name, adding, creating,
 * retyping, removing and cloning tools, exporting and importing tool files, switching expert mode,
 * showing the parameter panel and filling in red tool parameters. Nearly every step marshals its
 * work onto the WPF dispatcher with Application.Current.Dispatcher.Invoke, some from a Task.Run
 * thread, and reports through WriteLog. The Select steps set MainWindow.ToolChainViewModel.Tool,
 * which ExportTool, ImportTool and CloneTool later read, so a select step has to come first.
 * ExportTool stores the file path it built in _exportedToolName for CheckExportedTool. Steps that
 * answer message boxes click the screen centre and press Return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using AutomaticTest.Interface;
using AutomaticTest.Helper;
using BeldeVia;
using BeldeVia.Training;
using BeldeVia.Training.GUI;
using BeldeVia.Training.UI.ViewModels;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;
using Mouse = System.Windows.Input.Mouse;
using Path = System.IO.Path;
using ITool = BeldeVia.Training.ITool;
using IBlueTool = BeldeVia.Training.IBlueTool;
using IRedTool = BeldeVia.Training.IRedTool;
using Resources = BeldeVia.UI.Properties.Resources;

namespace AutomaticTest.Core
{
    /// <summary>
    /// Coded UI Test's step implementation
    /// </summary>
    public partial class CodedUITest : ICodedUITest
    {
        /// <summary>
        /// Select upper tool.
        /// when the pill of tool chain is ClickOnce condition.
        /// </summary>
        /// <param name="param">test parameter</param>
        private void SelectUpperTool(IParameter param)
        {
            // Runs synchronously on the UI thread, because the view models are read and written
            // there and the caller waits until the selection is made.
            Application.Current.Dispatcher.Invoke((Action) (() =>
            {
                IToolChainViewModel stream = MainWindow.ToolChainViewModel;

                // A false result from IsValidToolInstance ends the step here. The tool is then
                // looked up by name and assigned to stream.Tool, which becomes the current tool
                // that later export, import and clone steps read.
                if (!IsValidToolInstance(stream, "SelectUpperTool")) return;
                if (string.IsNullOrEmpty(param.ToolChainTest.UpperToolName))
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_SelectUpperTool_UpperToolName is Null");
                    return;
                }

                // A linear scan of the stream's tools for an exact, case-sensitive name match
                // before the indexer lookup below.
                if (stream.Stream.Tools.Any(element => element.Name == param.ToolChainTest.UpperToolName) == false)
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_SelectUpperTool_No Tool is Stream");
                }

                // The indexer lookup is checked again for null, so a name that the indexer cannot
                // resolve also ends the step with a log entry.
                ITool tool = stream.Stream.Tools[param.ToolChainTest.UpperToolName];

                if (tool == null)
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_SelectUpperTool_No Tool is Stream");
                    return;
                }

                // Assigning Tool is the selection itself. The ClickOnce wording in the summary
                // refers to the pill being clicked in the UI; here the selection is made through
                // the view model.
                stream.Tool = tool;
            }));

            // Runs after Invoke returns, outside the dispatcher call, so it is written after the
            // early returns above as well.
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Select add tool for tool chain
        /// </summary>
        /// <param name="param">test parameter</param>
        private void SelectAddToolForToolChain(IParameter param)
        {
            // The parameter object is changed inside this call, so steps that read
            // ToolChainTest.ToolName later, such as SetInfoToolForToolChain, see the generated
            // name.
            Application.Current.Dispatcher.Invoke((Action) (() =>
            {
                // When no name is given, one is built from the count returned by SetTools. For
                // example, three entries give "AutoTest_DownTool_4".
                if (string.IsNullOrEmpty(param.ToolChainTest.ToolName))
                {
                    List<string> tools = SetTools();
                    param.ToolChainTest.ToolName = $"AutoTest_DownTool_{tools.Count + 1}";
                }

                IToolChainViewModel tempStreamWindow = MainWindow.ToolChainViewModel;
                // The add command belongs to the selected pill, so a pill must already be
                // selected. The null-conditional guards against a missing chain view model as
                // well.
                IToolChainToolPillViewModel tempToolPill = tempStreamWindow?.SelectedToolPillViewModel;

                if (tempToolPill == null)
                {
                    WriteLog("[INFO_RUN_FAIL_NOTWORKED]_SelectAddToolForToolChain_SelectedToolPillViewModel is Null");
                    return;
                }
                tempToolPill?.AddToolCommand.Execute(null);
                WriteLog(INFO_RUN_SUCCESS);
            }));
        }

        /// <summary>
        /// Set the Info of tool to be added to the tool chain.
        /// </summary>
        /// <param name="param">test parameter</param>
        private void SetInfoToolForToolChain(IParameter param)
        {
            // Copies the name chosen or generated earlier into the new-tool dialog's view model.
            // This works only while NewToolSelectViewModel exists.
            Application.Current.Dispatcher.Invoke((Action) (() =>
            {
                IToolChainViewModel tempStreamWindow = MainWindow.ToolChainViewModel;

                INewToolSelectViewModel temp = tempStreamWindow?.NewToolSelectViewModel;

                if (temp != null)
                {
                    // An empty or null ToolName is passed through unchanged.
                    // SelectAddToolForToolChain is the step that fills it when it is empty.
                    temp.NewToolName = param.ToolChainTest.ToolName;
                }
                else
                {
                    WriteLog("[INFO_RUN_FAIL_NOTWORKED]_SetInfoToolForToolChain_NewToolSelectViewModel is Null");
                    return;
                }

                WriteLog(INFO_RUN_SUCCESS);
            }));
        }

        /// <summary>
        /// Create new tool for tool chain 
        /// When the tool name is specified.
        /// </summary>
        /// <param name="param">test parameter</param>
        private void CreateToolForToolChain(IParameter param)
        {
            // Needs the new-tool selection view model from the earlier steps. Unlike the other
            // steps, the chain view model and NewToolSelectViewModel are not null-checked here.
            Application.Current.Dispatcher.Invoke((Action) (() =>
            {
                IToolChainViewModel tempStreamViewModel = MainWindow.ToolChainViewModel;
                INewToolSelectViewModel tempToolViewModel = tempStreamViewModel.NewToolSelectViewModel;
                IEnumerable<IAvailableToolViewModel> newTools = tempToolViewModel.AvailableTools;
                // The test parameter counts tool types from zero, one below the ToolType enum
                // value, so 1 is added before the cast. GreenLegacy is then swapped for GreenStandard
                // and RedLegacy for RedStandard, so a parameter naming either of those two types
                // creates the other type of the same color.
                ToolType tempToolType = (ToolType) (param.ToolChainTest.ToolType + 1);
                // Only the two legacy types are remapped. Every other value of tempToolType is
                // used as cast.
                switch (tempToolType)
                {
                    case ToolType.GreenLegacy:
                        tempToolType = ToolType.GreenStandard;
                        break;
                    case ToolType.RedLegacy:
                        tempToolType = ToolType.RedStandard;
                        break;
                }

                // Takes the first available entry whose type equals the adjusted type. When none
                // matches, the step logs a parameter failure and creates nothing.
                IAvailableToolViewModel createTool =
                    newTools.FirstOrDefault(element => element.ToolType == tempToolType);
                if (createTool == null)
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_CreateToolForToolChain_AvailableTool is Null");
                    return;
                }

                // The adjusted type is passed as the command parameter, so the command receives
                // the Standard type even when the parameter named a Legacy one.
                createTool?.AddToolCommand.Execute(tempToolType);
            }));
        }

        /// <summary>
        /// Changed tool type of container selected.(Only green container)
        /// </summary>
        /// <param name="param">test parameter</param>
        /// <returns>Change the tool type of the selected tool. (Locate To Focus)</returns>
        private async Task ChangeToolTypeForToolChain(IParameter param)
        {
            // The dispatcher call is made from a pool thread, and the returned task completes once
            // Invoke has returned.
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke((Action) (() =>
                {
                    // Uses the same plus-one offset as CreateToolForToolChain. Only GreenStandard
                    // and RedLegacy are handled; any other type leaves the parameter panel
                    // untouched and writes no log entry.
                    if ((param).ToolChainTest.ToolType + 1 == (int) ToolType.GreenStandard)
                    {
                        // The `as` cast yields null when the current parameter panel belongs to
                        // another tool family. That case is logged as not worked.
                        var tempToolParamViewModel =
                            MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;
                        if (tempToolParamViewModel == null)
                        {
                            WriteLog(
                                "[INFO_RUN_FAIL_NOTWORKED]_ChangeToolTypeForToolChain_GreenHDMToolParametersViewModel is Null");
                            return;
                        }

                        // Picks the mode entry whose Value is GreenStandard. If none exists,
                        // FirstOrDefault gives null and that null is assigned as the selected
                        // mode.
                        var tempMode = tempToolParamViewModel.ToolParameterModes.FirstOrDefault(element =>
                            element.Value == ToolType.GreenStandard);
                        tempToolParamViewModel.SelectedToolParameterMode = tempMode;
                    }
                    else if ((param).ToolChainTest.ToolType + 1 == (int) ToolType.RedLegacy)
                    {
                        var tempToolParamViewModel =
                            MainWindow.ToolParametersViewModel as ToolParametersHighDetailRedViewModel;
                        if (tempToolParamViewModel == null)
                        {
                            WriteLog(
                                "[INFO_RUN_FAIL_NOTWORKED]_ChangeToolTypeForToolChain_RedToolParametersViewModel is Null");
                            return;
                        }

                        // Same lookup for the red panel, selecting the RedLegacy mode entry.
                        var tempMode = tempToolParamViewModel.ToolParameterModes.FirstOrDefault(element =>
                            element.Value == ToolType.RedLegacy);
                        tempToolParamViewModel.SelectedToolParameterMode = tempMode;
                    }
                }));
            });
        }

        /// <summary>
        /// Tools in tool chain are removed.
        /// </summary>
        /// <param name="param">test parameter</param>
        private void RemoveTool(IParameter param)
        {
            // The task is started but not awaited, so RemoveTool returns to the caller at once
            // while the removal is still queued on the dispatcher. A later step such as
            // CheckMsgBoxForRemoveTool is meant to answer the confirmation box.
            Task.Run((Action) (() =>
            {
                Application.Current.Dispatcher.Invoke((Action) (() =>
                {
                    IToolChainViewModel tempStreamWindow = MainWindow.ToolChainViewModel;
                    IToolChainToolPillViewModel tempToolPill = tempStreamWindow?.SelectedToolPillViewModel;

                    if (tempToolPill == null)
                    {
                        WriteLog("[INFO_RUN_FAIL_NOTWORKED]_RemoveTool_SelectedToolPillViewModel is Null");
                        return;
                    }

                    // CanExecute is checked first, so a pill whose remove command is disabled is
                    // logged as not worked instead of being executed.
                    if (tempToolPill.RemoveToolCommand.CanExecute(null))
                    {
                        tempToolPill.RemoveToolCommand.Execute(null);

                        WriteLog(INFO_RUN_SUCCESS);
                    }
                    else
                    {
                        WriteLog("[INFO_RUN_FAIL_NOTWORKED]_RemoveTool_RemoveToolCommand Cannot Execute");
                    }
                }));
            }));
        }

        /// <summary>
        /// Click yes button on Message Box for RemoveTool;
        /// </summary>
        private void CheckMsgBoxForRemoveTool()
        {
            // Looks for a box with the remove-command resource text. When none is shown, the step
            // does nothing and writes no log entry.
            Application.Current.Dispatcher.Invoke((Action) (() =>
            {
                if (MainWindow.CheckMessageBox(Resources.ToolCommands_Remove))
                {
                    // The centre of the screen is clicked twice before Return is sent, so the key
                    // press reaches the box's default button. The summary calls this the yes
                    // button.
                    MainWindow.ClickOnce(GetCenterOfScreen());

                    MainWindow.ClickOnce(GetCenterOfScreen());
                    MainWindow.InputKey(Keys.Return);
                }
            }));
        }

        /// <summary>
        /// Select for export.
        /// </summary>
        /// <param name="param">test parameter</param>
        private void SelectForExport(IParameter param)
        {
            // Same lookup-and-select pattern as SelectUpperTool, keyed by ExportedToolName. A name
            // not in the stream ends the step here, before the indexer lookup.
            Application.Current.Dispatcher.Invoke((Action) (() =>
            {
                IToolChainViewModel stream = MainWindow.ToolChainViewModel;

                if (!IsValidToolInstance(stream, "SelectForExport")) return;
                if (string.IsNullOrEmpty(param.ToolTest.ExportedToolName))
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_SelectForExport_ExportedToolName is Null");
                    return;
                }

                if (stream.Stream.Tools.Any(element => element.Name == param.ToolTest.ExportedToolName) == false)
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_SelectForExport_No Tool in Stream");
                    return;
                }

                ITool tool = stream.Stream.Tools[param.ToolTest.ExportedToolName];

                if (tool == null)
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_SelectForExport_No Tool in Stream");
                    return;
                }

                // This selection is the tool whose type chooses the file extension and whose name
                // forms the file name in ExportTool.
                stream.Tool = tool;
            }));
            // Written after Invoke returns, whether or not the dispatcher body returned early.
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Tools is exported to external path.
        /// </summary>
        /// <param name="param">test parameter</param>
        /// <returns>Export a tool as a file.</returns>
        private async Task ExportTool(IParameter param)
        {
            // The export runs in a single dispatcher call from a pool thread. The method's task
            // completes after that call returns.
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke((Action) (() =>
                {
                    IToolChainViewModel tempStreamWindow = MainWindow.ToolChainViewModel;

                    if (tempStreamWindow == null)
                    {
                        WriteLog("[INFO_RUN_FAIL_NOTWORKED]_ExportTool_ToolChainViewModel is Null");
                        return;
                    }

                    if (string.IsNullOrEmpty(param.ToolTest.ExportPath))
                    {
                        WriteLog("[INFO_RUN_FAIL_NOTWORKED]_ExportTool_ExportPath is Null");
                        return;
                    }

                    if (tempStreamWindow.Tool == null)
                    {
                        WriteLog("[INFO_RUN_FAIL_NOTWORKED]_Tool is NULL");
                        return;
                    }

                    string tempExtension;
                    // The extension follows the tool's interface: IBlueTool gives .vbta, IRedTool
                    // gives .vrta, and any other tool gives .vgta. The checks run in this order,
                    // so a tool that implements both interfaces gets .vbta.
                    if (tempStreamWindow.Tool is IBlueTool)
                        tempExtension = ".vbta";
                    else if (tempStreamWindow.Tool is IRedTool)
                        tempExtension = ".vrta";
                    else
                        tempExtension = ".vgta";

                    // For example, ExportPath "Out" and a red tool named "Tool1" give
                    // "Out\Auto_Exported_Tool1.vrta". A backslash is always inserted, so an
                    // ExportPath that already ends in one produces a doubled separator.
                    string tempExportedToolName =
                        $"{param.ToolTest.ExportPath}\\Auto_Exported_{tempStreamWindow.Tool.Name}{tempExtension}";
                    // The path is stored before the export runs so that CheckExportedTool can look
                    // for exactly this file later.
                    _exportedToolName = tempExportedToolName;
                    tempStreamWindow.SelectedToolPillViewModel.ExportTool(tempExportedToolName);
                }));
            });
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Expert Mode is Changed.
        /// </summary>
        /// <param name="param">test parameter</param>
        /// <returns>Desired mode is activated.</returns>
        private void ExpertMode(IParameter param)
        {
            // Writes the flag to the running App instance on the UI thread. The `as` cast gives
            // null when Application.Current is not the App type, and that case is only logged.
            Application.Current.Dispatcher.Invoke((Action) (() =>
            {
                App app = Application.Current as App;

                if (app == null)
                {
                    WriteLog("[INFO_RUN_FAIL_NOTWORKED]_App is NULL");
                    return;
                }

                // Nothing is logged on success, unlike most other steps.
                app.IsExpertMode = param.IsExpertMode;
            }));
        }

        /// <summary>
        /// Check exported tool existence of path.
        /// </summary>
        /// <param name="param">test parameter</param>
        /// <returns>Check the existence of files in the specified path.</returns>
        private void CheckExportedTool(IParameter param)
        {
            // The param argument is not used. The file checked is the one recorded by the last
            // ExportTool run, so that step must come first. If _exportedToolName is still null,
            // the FileInfo constructor throws ArgumentNullException.
            System.IO.FileInfo tempFileInfo = new System.IO.FileInfo(_exportedToolName);

            // Exists only tells whether the file is present; it says nothing about when the file
            // was written. A file left from an earlier run with the same tool name also passes.
            if (tempFileInfo.Exists)
            {
                WriteLog("CHECK EXPORTED FILE SUCCESS");
                WriteLog(INFO_RUN_SUCCESS);
                return;
            }

            WriteLog("[INFO_RUN_FAIL_PARAMETER]_CheckExportTool_No File");
        }

        /// <summary>
        /// Select for import
        /// </summary>
        /// <param name="param">test parameter</param>
        private void SelectForImport(IParameter param)
        {
            // Same lookup-and-select pattern, keyed by ImportedToolName. All three failure cases
            // write the same log text.
            Application.Current.Dispatcher.Invoke((Action) (() =>
            {
                IToolChainViewModel stream = MainWindow.ToolChainViewModel;

                if (!IsValidToolInstance(stream, "SelectForImport")) return;
                if (string.IsNullOrEmpty(param.ToolTest.ImportedToolName))
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_SelectForImport");
                    return;
                }

                if (stream.Stream.Tools.Any(element => element.Name == param.ToolTest.ImportedToolName) == false)
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_SelectForImport");
                    return;
                }

                ITool tool = stream.Stream.Tools[param.ToolTest.ImportedToolName];

                if (tool == null)
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_SelectForImport");
                    return;
                }

                // The selected tool's type is what ImportTool checks the file extension against.
                stream.Tool = tool;
            }));
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Tools is imported from external tool path.
        /// </summary>
        /// <param name="param">test parameter</param>
        /// <returns>Import the tool as a file.</returns>
        private async Task ImportTool(IParameter param)
        {
            // The checks and the import run in one dispatcher call from a pool thread. Success is
            // written after the call whether or not a check returned early.
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke((Action) (() =>
                {
                    IToolChainViewModel tempStreamWindow = MainWindow.ToolChainViewModel;

                    if (tempStreamWindow == null)
                    {
                        WriteLog("[INFO_RUN_FAIL_NOTWORKED]_ToolChainViewModel is Null");
                        return;
                    }

                    if (string.IsNullOrEmpty(param.ToolTest.ImportPath))
                    {
                        WriteLog("[INFO_RUN_FAIL_PARAMETER]_ImportPath is Null");
                        return;
                    }

                    if (tempStreamWindow.Tool == null)
                    {
                        WriteLog("[INFO_RUN_FAIL_NOTWORKED]_Tool is Null");
                        return;
                    }

                    // Path.GetExtension keeps the leading dot, and the comparison below is
                    // case-sensitive, so "x.VRTA" is rejected as invalid.
                    string tempExtension = Path.GetExtension(param.ToolTest.ImportPath);
                    if (tempExtension != ".vbta" && tempExtension != ".vrta" && tempExtension != ".vgta")
                    {
                        WriteLog("[INFO_RUN_FAIL_PARAMETER]_ImportPath extension is Invalid");
                        return;
                    }

                    //Matching file extension and tool type is different.
                    //Blue(DOT, PAT) - .vbta, Green - .vgta, Red - .vrta,
                    //It is not possible to create a condition to catch an error by returning an exception.
                    if (tempExtension == ".vbta" && tempStreamWindow.Tool.Type != ToolType.Blue &&
                        tempStreamWindow.Tool.Type != ToolType.BlueRead)
                    {
                        WriteLog("[INFO_RUN_FAIL_PARAMETER]_ImportPath extension is not matched");
                        return;
                    }

                    if (tempExtension == ".vrta" && tempStreamWindow.Tool.Type != ToolType.RedStandard &&
                        tempStreamWindow.Tool.Type != ToolType.RedLegacy)
                    {
                        WriteLog("[INFO_RUN_FAIL_PARAMETER]_ImportPath extension is not matched");
                        return;
                    }

                    if (tempExtension == ".vgta" && tempStreamWindow.Tool.Type != ToolType.GreenStandard &&
                        tempStreamWindow.Tool.Type != ToolType.GreenLegacy)
                    {
                        WriteLog("[INFO_RUN_FAIL_PARAMETER]_ImportPath extension is not matched");
                        return;
                    }

                    // Hands the path to the selected pill. ImportPath itself is not checked for
                    // existence before this call.
                    tempStreamWindow.SelectedToolPillViewModel.ImportTool(param.ToolTest.ImportPath);
                }));
            });
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Specific tools in the tool chain are selected.
        /// </summary>
        /// <param name="param">test parameter</param>
        private void SelectForClone(IParameter param)
        {
            // Same lookup-and-select pattern, keyed by ClonedToolName. CloneTool then works on the
            // selected pill and tool.
            Application.Current.Dispatcher.Invoke((Action) (() =>
            {
                IToolChainViewModel stream = MainWindow.ToolChainViewModel;
                if (!IsValidToolInstance(stream, "SelectForClone")) return;
                if (string.IsNullOrEmpty(param.ToolTest.ClonedToolName))
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_ClonedToolName is Null");
                    return;
                }

                if (stream.Stream.Tools.Any(element => element.Name == param.ToolTest.ClonedToolName) == false)
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_ClonedToolName is not matched");
                    return;
                }

                ITool tool = stream.Stream.Tools[param.ToolTest.ClonedToolName];

                if (tool == null)
                {
                    WriteLog("[INFO_RUN_FAIL_PARAMETER]_ClonedToolName is not matched");
                    return;
                }

                stream.Tool = tool;
            }));
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Cloned tool.
        /// </summary>
        /// <param name="param">test parameter</param>
        /// <returns>Clone Selected Tool</returns>
        private async Task CloneTool(IParameter param)
        {
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke((Action) (() =>
                {
                    IToolChainViewModel tempStreamWindow = MainWindow.ToolChainViewModel;
                    if (tempStreamWindow == null)
                    {
                        WriteLog("[INFO_RUN_FAIL_NOTWORKED]_ToolChainViewModel is Null");
                        return;
                    }

                    if (tempStreamWindow.Tool == null)
                    {
                        WriteLog("[INFO_RUN_FAIL_NOTWORKED]_Tool is Null");
                        return;
                    }

                    if (tempStreamWindow.SelectedToolPillViewModel == null)
                    {
                        WriteLog("[INFO_RUN_FAIL_NOTWORKED]_SelectedToolPillViewModel is Null");
                        return;
                    }

                    // Executes the clone command without calling CanExecute first, unlike
                    // RemoveTool. No success entry is logged by this step.
                    tempStreamWindow.SelectedToolPillViewModel.CloneToolCommand.Execute(null);
                }));
            });
        }

        /// <summary>
        /// Show or Hide ToolParameter
        /// </summary>
        /// <param name="param">test parameter</param>
        /// <returns>Show or Hide ToolParameter</returns>
        private void ShowToolParameter(IParameter param = null)
        {
            // The Expander is searched for by name in MainWindow's visual tree and used without a
            // dispatcher call. WPF elements can only be touched from their owning thread, so this
            // step has to be called on the UI thread.
            Expander tempToolParameter =
                VisualTreeHelperUtil.FindVisualChildByName<Expander>(MainWindow, "toolParamExpander");
            if (tempToolParameter == null)
            {
                WriteLog("[INFO_RUN_FAIL_NOTWORKED]_toolParamExpander is Null");
                return;
            }

            // Called without a parameter, the panel is always expanded. With a parameter,
            // ShowToolParameter decides whether it opens or closes.
            if (param == null)
            {
                tempToolParameter.IsExpanded = true;
            }
            else
            {
                tempToolParameter.IsExpanded = param.ShowToolParameter;
            }

            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Set to red focus tool's tool parameter.
        /// </summary>
        /// <param name="param">test parameter</param>
        /// <returns>Set parameters for Red Focus Tool.</returns>
        private async Task SetToolParameterForRedFocus(IParameter param)
        {
            // Shared between the watcher below and the end of this method. Setting it to false
            // stops the watcher's loop at its next check.
            bool checkFlag = true; // for escape of the Training data check task
            // Find the messagebox to load the train data and select the return key.
            Task check = Task.Run((Action) (() =>
            {
                // Invoke returns as soon as the async lambda reaches its first await. The polling
                // loop then keeps running on the UI thread through Task.Delay continuations,
                // checking once every SleepTime until the training-data box is answered or
                // checkFlag turns false.
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    while (checkFlag)
                    {
                        await Task.Delay(SleepTime);
                        if (MainWindow.CheckMessageBox(Resources.Generic_CheckTrain))
                        {
                            // Captures the screen before the box is dismissed, then clicks the
                            // centre twice and presses Return, in the same way as
                            // CheckMsgBoxForRemoveTool.
                            PrintScreen();

                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.ClickOnce(GetCenterOfScreen());
                            MainWindow.InputKey(Keys.Return);
                            // The loop answers the box at most once. A second training-data box in
                            // the same step is not handled.
                            break;
                        }
                    }
                });
            }));
            // The same message is used for the missing and wrong-typed view model cases and, with
            // the exception text added, for BeldeVia exceptions.
            string failMessage = $"[{INFO_RUN_FAIL_EXCEPTION}]_SetToolParameterForRedFocus";
            await Task.Run(() =>
            {
                try
                {
                    Application.Current.Dispatcher.Invoke((Action) (() =>
                    {
                        if (MainWindow.ToolParametersViewModel == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }

                        // The `as` cast gives null when the parameter panel shown belongs to a
                        // non-red tool, and that case is logged as a failure.
                        RedToolParametersViewModel tempParameterViewModel =
                            MainWindow.ToolParametersViewModel as RedToolParametersViewModel;

                        if (tempParameterViewModel == null)
                        {
                            WriteLog(failMessage);
                            return;
                        }

                        //Check that the model of the current screen.
                        //If the value is different and the value to be changed is true, match the value to the environment with messagebox handling.
                        //If value to be changed is false, convert to high precision model value.
                        if (tempParameterViewModel.GenerateLowPrecisionModel != param.RedFocusParamTest.IsLowPrecision)
                        {
                            // A confirmation box is expected only when switching from high to low
                            // precision on a tool whose status is ready. In that case the watcher
                            // is started before the property is set, so it is already polling when
                            // the box appears.
                            if (param.RedFocusParamTest.IsLowPrecision &&
                                tempParameterViewModel.GenerateLowPrecisionModel == false &&
                                tempParameterViewModel.Tool.Status.IsReady)
                            {
                                Task.Run((Action) (() =>
                                {
                                    Application.Current.Dispatcher.Invoke((Func<Task>) (async () =>
                                    {
                                        // Checks once every SleepTime until the
                                        // convert-to-low-precision box is shown. It has no exit
                                        // flag, so it keeps polling until that box appears.
                                        do
                                        {
                                            await Task.Delay(SleepTime);
                                        } while (!MainWindow.CheckMessageBox(Resources
                                            .ToolCommands_ConvertCurrentModelToLowPrecision));

                                        PrintScreen();

                                        MainWindow.ClickOnce(GetCenterOfScreen());
                                        MainWindow.ClickOnce(GetCenterOfScreen());
                                        MainWindow.InputKey(Keys.Return);
                                    }));
                                }));
                            }

                            // Runs for both directions of the change. A switch back to high
                            // precision is set directly, with no box handling.
                            tempParameterViewModel.GenerateLowPrecisionModel = param.RedFocusParamTest.IsLowPrecision;
                        }

                        // In this block, zero means "leave unchanged" for AspectRatio, and later
                        // for FeatureSize, ColorCh and Epoch, so a parameter of 0 cannot set any
                        // of these to 0.
                        if (param.RedFocusParamTest.AspectRatio != 0 &&
                            tempParameterViewModel.AspectRatio != param.RedFocusParamTest.AspectRatio)
                        {
                            tempParameterViewModel.AspectRatio = param.RedFocusParamTest.AspectRatio;
                        }

                        if (tempParameterViewModel.Incremental != param.RedFocusParamTest.IsIncremental)
                        {
                            tempParameterViewModel.Incremental = param.RedFocusParamTest.IsIncremental;
                        }

                         //Find and set the index for the NetworkModel
                        if (string.IsNullOrEmpty(param.RedFocusParamTest.NetworkModel) == false)
                        {
                            // The key match ignores case. If no key matches, FirstOrDefault
                            // returns a default pair whose Key is null, and IndexOf on the key
                            // list then returns -1.
                            var tempNetwork = tempParameterViewModel.AvailableNetworkModels.FirstOrDefault(element =>
                                element.Key.ToUpper() == param.RedFocusParamTest.NetworkModel.ToUpper());

                            // The index is the key's position in the dictionary's Keys order,
                            // which is the order the model list is shown in the panel.
                            var tempIndex = tempParameterViewModel.AvailableNetworkModels.Keys.ToList()
                                .IndexOf(tempNetwork.Key);;

                            if (tempParameterViewModel.NetworkModelIndex != tempIndex)
                            {
                                tempParameterViewModel.NetworkModelIndex = tempIndex;
                            }
                        }

                        //Set the Featrue Size of height and width to the Red Tool parameter.
                        if (param.RedFocusParamTest.FeatureSize != 0)
                        {
                            // The size is replaced only when neither the current width nor the
                            // current height already equals the requested value. A request of 64
                            // against a size of 64 by 32 therefore leaves it as it is.
                            if (tempParameterViewModel.FeatureSize.Width != param.RedFocusParamTest.FeatureSize &&
                                tempParameterViewModel.FeatureSize.Height != param.RedFocusParamTest.FeatureSize)
                            {
                                // Width and height are both set to the single FeatureSize value,
                                // so the result is always square.
                                tempParameterViewModel.FeatureSize = new BeldeVia.Size(param.RedFocusParamTest.FeatureSize,
                                    param.RedFocusParamTest.FeatureSize);
                            }
                        }

                        if (param.RedFocusParamTest.ColorCh != 0 &&
                            tempParameterViewModel.ColorChannels != param.RedFocusParamTest.ColorCh)
                        {
                            tempParameterViewModel.ColorChannels = param.RedFocusParamTest.ColorCh;
                        }

                        if (param.RedFocusParamTest.Epoch != 0 &&
                            tempParameterViewModel.CountEpochs != param.RedFocusParamTest.Epoch)
                        {
                            tempParameterViewModel.CountEpochs = param.RedFocusParamTest.Epoch;
                        }

                        double tempX, tempY;

                        // Degrees are divided by 180/π. For example, 90 gives about 1.5708 and 45
                        // gives about 0.7854. A value of 0 short-circuits to 0.
                        tempX = param.RedFocusParamTest.RotationX == 0
                            ? 0
                            : param.RedFocusParamTest.RotationX / 57.29577951308232;

                        tempY = param.RedFocusParamTest.RotationY == 0
                            ? 0
                            : param.RedFocusParamTest.RotationY / 57.29577951308232;

                        // Red Tool Parameter of RotationX, RotationY is in radians.
                        // Therefore, we need to convert degrees to radians.
                        tempParameterViewModel.Parameters.Rotation = new List<Interval>() {new Interval(tempX, tempY)};

                        // Scale and Shear are assigned without any comparison or zero test, so a
                        // parameter of 0 does set them to 0.
                        tempParameterViewModel.Scale = param.RedFocusParamTest.Scale;

                        tempParameterViewModel.Shear = param.RedFocusParamTest.Shear;

                        // Set Red Tool Parameter of FlippingMode
                        if (string.IsNullOrEmpty(param.RedFocusParamTest.Flip) == false)
                        {
                            // Compared in upper case, so "horizontal" and "Horizontal" both match.
                            // Any other text leaves the current flip mode as it is.
                            switch (param.RedFocusParamTest.Flip.ToUpper())
                            {
                                case "NONE":
                                    tempParameterViewModel.Parameters.Flip = FlippingMode.None;
                                    break;
                                case "HORIZONTAL":
                                    tempParameterViewModel.Parameters.Flip = FlippingMode.Horizontal;
                                    break;
                                case "VERTICAL":
                                    tempParameterViewModel.Parameters.Flip = FlippingMode.Vertical;
                                    break;
                                case "BOTH":
                                    tempParameterViewModel.Parameters.Flip = FlippingMode.Both;
                                    break;
                            }
                        }

                        // Boolean and numeric settings from here on are written only when they
                        // differ from the panel's current value, which avoids raising a change the
                        // panel does not need.
                        if (tempParameterViewModel.Parameters.SimpleRegions !=
                            param.RedFocusParamTest.IsSimpleRegion)
                        {
                            tempParameterViewModel.Parameters.SimpleRegions =
                                param.RedFocusParamTest.IsSimpleRegion;
                        }

                        if (tempParameterViewModel.Luminance != param.RedFocusParamTest.Luminance)
                        {
                            tempParameterViewModel.Luminance = param.RedFocusParamTest.Luminance;
                        }

                        if (tempParameterViewModel.Contrast != param.RedFocusParamTest.Contrast)
                        {
                            tempParameterViewModel.Contrast = param.RedFocusParamTest.Contrast;
                        }

                        if (tempParameterViewModel.SamplingDensity != param.RedFocusParamTest.Density)
                        {
                            tempParameterViewModel.SamplingDensity = param.RedFocusParamTest.Density;
                        }

                        // Red tool parameters for Capacity and Trainingpass are active only when the training mode is unsupervised.
                        if (tempParameterViewModel.TrainingMode.ToUpper() == "UNSUPERVISED")
                        {
                            if (string.IsNullOrEmpty(param.RedFocusParamTest.Capacity) == false)
                            {
                                // The current enum value's name and the requested text are
                                // compared in upper case, so "Large" matches RedCapacity.Large and
                                // no assignment is made.
                                if (tempParameterViewModel.Capacity.ToString().ToUpper() !=
                                    param.RedFocusParamTest.Capacity.ToUpper())
                                {
                                    // Names other than the five listed leave Capacity unchanged.
                                    switch (param.RedFocusParamTest.Capacity.ToUpper())
                                    {
                                        case "HUGE":
                                            tempParameterViewModel.Capacity = RedCapacity.Huge;
                                            break;
                                        case "LARGE":
                                            tempParameterViewModel.Capacity = RedCapacity.Large;
                                            break;
                                        case "MEDIUM":
                                            tempParameterViewModel.Capacity = RedCapacity.Medium;
                                            break;
                                        case "SMALL":
                                            tempParameterViewModel.Capacity = RedCapacity.Small;
                                            break;
                                        case "TINY":
                                            tempParameterViewModel.Capacity = RedCapacity.Tiny;
                                            break;
                                    }
                                }
                            }

                            if (tempParameterViewModel.TrainingPasses != param.RedFocusParamTest.TrainingPasses)
                            {
                                tempParameterViewModel.TrainingPasses = param.RedFocusParamTest.TrainingPasses;
                            }
                        }
                    }));
                }
                catch (BeldeVia.Exception e)
                {
                    WriteLog(failMessage + " : " + e.Message);
                }
            });

            // Stops the training-data watcher once all parameters have been written. It is not
            // stopped if an exception other than a BeldeVia one escaped above.
            checkFlag = false;
            // check completes when the Invoke inside it returns, which happens at the lambda's
            // first await. Awaiting it does not wait for the polling loop itself to end.
            await check;

            // Written after the watcher is stopped, including when the parameter block logged a
            // failure or an exception.
            WriteLog(INFO_RUN_SUCCESS);
        }
    }
}
