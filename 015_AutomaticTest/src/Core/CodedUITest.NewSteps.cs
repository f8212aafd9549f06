using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Application = System.Windows.Application;
using Keys = System.Windows.Forms.Keys;
using AutomaticTest.Helper;
using AutomaticTest.Interface;
using BeldeVia;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

namespace AutomaticTest.Core
{
    /// <summary>
    /// Steps with no earlier runner code: clone error check, image removal, clearing views, stopping a process,
    /// removing sets, the resize document, Blue Read parameters, and removing, exporting and importing Blue models.
    /// </summary>
    public partial class CodedUITest
    {
        /// <summary>An error box left by the clone (empty or taken name, or a failed copy) fails the check.</summary>
        private void CheckErrorDialogForClone()
        {
            if (AnswerMessageBox(Resources.WorkspaceCommands_Cloning) || AnswerMessageBox(Resources.WorkspaceCommands_Clone))
                WriteLog(INFO_CHECK_FAIL);
            else
                WriteLog(INFO_CHECK_SUCCESS);
        }

        /// <summary>Filters the explorer by RemoveImagesTest.Filter, removes the listed images and confirms the prompt.</summary>
        private async Task RemoveImages(IParameter param)
        {
            IDatabaseExplorerViewModel explorer = MainWindow.DatabaseExplorerViewModel;
            if (explorer == null)
            {
                WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_RemoveImages Failed_DatabaseExplorerViewModel is Null");
                return;
            }
            if (string.IsNullOrEmpty(param.RemoveImagesTest.Filter))
            {
                WriteLog("[" + INFO_RUN_FAIL_PARAM + "]_RemoveImages Failed_Filter is Null");
                return;
            }
            explorer.Filter = new Filter(param.RemoveImagesTest.Filter, param.RemoveImagesTest.Filter, "", true);
            if (!Launch(explorer.RemoveSamples, "RemoveImages"))
                return;
            string caption = string.Format(Resources.DatabaseCommands_Remove0, explorer.ImagesOrSamplesText);
            await Task.Run(async () =>
            {
                while (!AnswerMessageBox(caption))
                    await Task.Delay(SleepTime);
            });
            WriteLog(INFO_RUN_SUCCESS);
        }

        private Task ClearLabel(IParameter param) => ClearViewsOf(param, "Label", ClearViewMode.Label, e => e.ClearViewLabels);

        private Task ClearMarking(IParameter param) => ClearViewsOf(param, "Marking", ClearViewMode.Marking, e => e.ClearViewMarking);

        private Task ClearMarkingAndLabel(IParameter param) => ClearViewsOf(param, "MarkingLabel", ClearViewMode.Both, e => e.ClearViewMarkingAndLabels);

        /// <summary>
        /// Acts only when ClearViewTest.ClearTarget names this target: the selected views through the explorer's
        /// context command, otherwise every listed view through the Clear Views dialog.
        /// </summary>
        private async Task ClearViewsOf(IParameter param, string target, ClearViewMode mode, Func<IDatabaseExplorerViewModel, IRelayCommand> selectionCommand)
        {
            if (param.ClearViewTest.ClearTarget != target)
                return;
            IDatabaseExplorerViewModel explorer = MainWindow.DatabaseExplorerViewModel;
            if (explorer == null)
            {
                WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_ClearViews Failed_DatabaseExplorerViewModel is Null");
                return;
            }
            if (param.ClearViewTest.IsSelected)
            {
                if (selectionCommand(explorer).CanExecute(null))
                {
                    selectionCommand(explorer).Execute(null);
                    WriteLog(INFO_RUN_SUCCESS);
                }
                else
                    WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_ClearViews Failed_" + mode + " Cannot Execute");
                return;
            }
            if (!Launch(explorer.ClearViews, "ClearViews"))
                return;
            ClearViewData data = await WaitForDialog<ClearViewData>();
            Application.Current.Dispatcher.Invoke(() =>
            {
                data.Mode = mode;
                data.Apply.Execute(null);
            });
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>Interrupts the selected tool while it is still busy.</summary>
        private void StopProcess()
        {
            IToolChainToolPillViewModel pill = MainWindow.ToolChainViewModel?.SelectedToolPillViewModel;
            if (pill == null)
            {
                WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_StopProcess Failed_SelectedToolPillViewModel is Null");
                return;
            }
            if (pill.AbortToolCommand.CanExecute(null))
                pill.AbortToolCommand.Execute(null);
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>Opens the explorer's Remove from Set dialog (filled and applied by the next two steps).</summary>
        private void ShowRemoveSamplesToSet()
        {
            IDatabaseExplorerViewModel explorer = MainWindow.DatabaseExplorerViewModel;
            if (explorer == null)
            {
                WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_ShowRemoveSamplesToSet Failed_DatabaseExplorerViewModel is Null");
                return;
            }
            if (Launch(explorer.RemoveSamplesFromSet, "ShowRemoveSamplesToSet"))
                WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>With ResizeTest.IsShowDoc, opens the resize documentation of the Green high detail parameters.</summary>
        private void ShowResizeDocument(IParameter param)
        {
            if (!param.ResizeTest.IsShowDoc)
                return;
            if (!(MainWindow.ToolParametersViewModel is ToolParametersHighDetailGreenViewModel parameters))
            {
                WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_ShowResizeDocument Failed_Not a Green high detail tool");
                return;
            }
            parameters.ShowMaxSizeCommand.Execute(null);
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>
        /// Copies the given Blue Read settings (zero or empty: left as they are) onto the Blue tool parameters; the
        /// prompt a trained tool raises before a change is confirmed meanwhile.
        /// </summary>
        private async Task SetToolParameterForBlueRead(IParameter param)
        {
            IBlueReadToolParam read = param.BlueReadToolParamTest;
            bool setting = true;
            Task watcher = Task.Run(async () =>
            {
                while (setting)
                {
                    await Task.Delay(SleepTime);
                    AnswerMessageBox(Resources.Generic_CheckTrain);
                }
            });
            await Task.Run(() => Application.Current.Dispatcher.Invoke(() =>
            {
                if (!(MainWindow.ToolParametersViewModel is BlueToolParametersViewModel blue))
                {
                    WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_SetToolParameterForBlueRead Failed_Not a Blue tool");
                    return;
                }
                if (read.FeatureSize != 0 && (blue.FeatureSize.Width != read.FeatureSize || blue.FeatureSize.Height != read.FeatureSize))
                    blue.FeatureSize = new BeldeVia.Size(read.FeatureSize, read.FeatureSize);
                if (Enum.TryParse(read.Border, true, out BorderType border))
                    blue.Parameters.BorderType = border;
                if (Enum.TryParse(read.MaskingMode, true, out MaskingMode masking) && blue.MaskingMode != masking)
                    blue.MaskingMode = masking;
                if (read.Epoch != 0)
                    blue.CountEpochs = read.Epoch;
                if (read.AspectRatio != 0)
                    blue.AspectRatio = read.AspectRatio;
                if (read.Shear != 0)
                    blue.Shear = read.Shear;
                if (read.Luminance != 0)
                    blue.Luminance = read.Luminance;
                if (read.Contrast != 0)
                    blue.Contrast = read.Contrast;
                blue.Parameters.InvertContrast = read.IsInvert;
                if (read.Density != 0)
                    blue.SamplingDensity = read.Density;
                if (read.Threshold != 0)
                    blue.Threshold = read.Threshold;
                if (read.AngleRangeLow != 0 || read.AngleRangeHigh != 0)
                    blue.Parameters.AngleRange = new Interval(read.AngleRangeLow * Math.PI / 180, read.AngleRangeHigh * Math.PI / 180);
                if (read.SizeRangeLow != 0 || read.SizeRangeHigh != 0)
                    blue.Parameters.SizeRange = new Interval(read.SizeRangeLow, read.SizeRangeHigh);
                if (!string.IsNullOrEmpty(read.FeatureFilter))
                    blue.Parameters.FeatureFilter = read.FeatureFilter;
                WriteLog(INFO_RUN_SUCCESS);
            }));
            setting = false;
            await watcher;
        }

        /// <summary>Removes the model selected in the open model editor and confirms the prompt.</summary>
        private async Task RemoveModel()
        {
            IToolModelsViewModel editor = FindModelEditor();
            if (editor == null)
            {
                WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_RemoveModel Failed_No model editor");
                return;
            }
            if (!Launch(editor.RemoveModelCommand, "RemoveModel"))
                return;
            ConfirmActionData confirm = await WaitForDialog<ConfirmActionData>();
            Application.Current.Dispatcher.Invoke(() => confirm.Apply.Execute(null));
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>Writes the model selected in the open model editor to &lt;ExportPath&gt;\&lt;model name&gt;.vbtma.</summary>
        private void ExportModelForBlue(IParameter param)
        {
            IToolModelsViewModel editor = FindModelEditor();
            if (editor?.Model == null || string.IsNullOrEmpty(param.BlueModelParamTest.ExportPath))
            {
                WriteLog("[" + INFO_RUN_FAIL_PARAM + "]_ExportModelForBlue Failed_No model or ExportPath is Null");
                return;
            }
            Directory.CreateDirectory(param.BlueModelParamTest.ExportPath);
            using (FileStream file = File.Create(Path.Combine(param.BlueModelParamTest.ExportPath, editor.Model.Name + ".vbtma")))
                editor.Model.Export().CopyTo(file);
            WriteLog(INFO_RUN_SUCCESS);
        }

        /// <summary>Imports the model file at ImportPath into the open model editor's tool.</summary>
        private void ImportModelForBlue(IParameter param)
        {
            IToolModelsViewModel editor = FindModelEditor();
            if (editor == null || string.IsNullOrEmpty(param.BlueModelParamTest.ImportPath))
            {
                WriteLog("[" + INFO_RUN_FAIL_PARAM + "]_ImportModelForBlue Failed_No model editor or ImportPath is Null");
                return;
            }
            // Queued: a model of the same name makes the import ask for another name.
            Task.Run(() => Application.Current.Dispatcher.Invoke(() => editor.ImportModel(param.BlueModelParamTest.ImportPath)));
            WriteLog(INFO_RUN_SUCCESS);
        }

        private IToolModelsViewModel FindModelEditor() =>
            Application.Current.Windows.OfType<ModelEditorView>().Select(w => w.DataContext).OfType<IToolModelsViewModel>().FirstOrDefault();

        /// <summary>Queues a command that opens a modal dialog or box (so the step can answer it); false, logged, when it cannot run.</summary>
        private bool Launch(ICommand command, string step)
        {
            if (!command.CanExecute(null))
            {
                WriteLog("[" + INFO_RUN_FAIL_NOTWORKED + "]_" + step + " Failed_Command Cannot Execute");
                return false;
            }
            Task.Run(() => Application.Current.Dispatcher.Invoke(() => command.Execute(null)));
            return true;
        }

        /// <summary>Answers the open message box with this caption (two clicks at the screen centre, then Return); false when none is open.</summary>
        private bool AnswerMessageBox(string caption) => Application.Current.Dispatcher.Invoke(() =>
        {
            if (!MainWindow.CheckMessageBox(caption))
                return false;
            MainWindow.ClickOnce(GetCenterOfScreen());
            MainWindow.ClickOnce(GetCenterOfScreen());
            MainWindow.InputKey(Keys.Return);
            return true;
        });

        /// <summary>Waits until a Dialog whose data context is a T is open and returns that data context.</summary>
        private async Task<T> WaitForDialog<T>() where T : class
        {
            T found = null;
            await Task.Run(async () =>
            {
                while (found == null)
                {
                    await Task.Delay(SleepTime);
                    Application.Current.Dispatcher.Invoke(() => found = Application.Current.Windows.OfType<Dialog>().Select(d => d.DataContext).OfType<T>().FirstOrDefault());
                }
            });
            return found;
        }
    }
}
