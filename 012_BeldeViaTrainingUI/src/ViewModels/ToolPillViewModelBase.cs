/*
 * Drives one tool in the UI through relay commands for training, aborting, processing, updating
 * parameters, editing models, resetting, importing, exporting and showing the loss graph. The
 * constructor wires the commands and subscribes to this tool's ToolStatusChangedMessage and its
 * Modified event, and both handlers re-raise CanExecuteChanged so buttons follow the tool's
 * status. Training and processing start work on the tool, send Busy status messages, wait on a
 * background task and then send Completed or Aborted. Before a ready RedStandard or GreenStandard
 * tool is retrained, its training artifact is exported into OldArtifact so an abort or failure can
 * import it back. Cleanup detaches the handlers and drops the tool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.ToolExtensions;
using BeldeVia.Training.UI.GUI_Log;
using BeldeVia.Training.UI.ViewModels.Warning;
using BeldeVia.UI;
using BeldeVia.UI.SuaResize;
using Microsoft.Win32;

namespace BeldeVia.Training.UI.ViewModels
{
	using Properties = BeldeVia.UI.Properties;

	public class ToolPillViewModelBase : PillViewModelBase, IToolPillViewModelBase
	{
		/// <summary>
		/// Commands are created before Tool is assigned. The tool is the Messenger token, so the
		/// handler only receives status messages sent with this tool as token. A null tool skips
		/// the Modified subscription.
		/// </summary>
		public ToolPillViewModelBase(ITool tool, Func<bool> allowEdits = null)
		{
			TrainToolCommand = new RelayCommand(ExecuteTrainToolCommand, CanExecuteTrainToolCommand);
			AbortToolCommand = new RelayCommand(ExecuteAbortToolCommand, CanExecuteAbortToolCommand);
			ProcessToolCommand = new RelayCommand(ExecuteProcessToolCommand, CanExecuteProcessToolCommand);
			UpdateParametersToolCommand = new RelayCommand(ExecuteUpdateParametersToolCommand, CanExecuteUpdateParametersToolCommand);
			EditModelsToolCommand = new RelayCommand(ExecuteEditModelsToolCommand, CanExecuteEditModelsToolCommand);
			ResetToolCommand = new RelayCommand(ExecuteResetToolCommand, CanExecuteResetToolCommand);
			ImportToolCommand = new RelayCommand(ExecuteImportToolCommand, CanExecuteImportToolCommand);
			ExportToolCommand = new RelayCommand(ExecuteExportToolCommand, CanExecuteExportToolCommand);
			LossOfToolCommand = new RelayCommand(ExecuteLossOfToolCommand, CanExecuteLossOfToolCommand);
			Tool = tool;
			AllowEdits = allowEdits;
			// The registration uses this object as recipient, so Unregister(this) in Cleanup
			// removes it.
			Messenger.Default.Register<ToolStatusChangedMessage>(this, Tool, (message) =>
			{
				TrainToolCommand.RaiseCanExecuteChanged();
				AbortToolCommand.RaiseCanExecuteChanged();
				ProcessToolCommand.RaiseCanExecuteChanged();
				UpdateParametersToolCommand.RaiseCanExecuteChanged();
				ResetToolCommand.RaiseCanExecuteChanged();
				ImportToolCommand.RaiseCanExecuteChanged();
				LossOfToolCommand.RaiseCanExecuteChanged();
			});

			if (Tool != null)
			{
				Tool.Modified += Tool_Modified;
			}
		}

		/// <summary>
		/// Refreshes command availability whenever the tool changes. Once the tool is no longer
		/// ready (for example after a reset), it drops the held artifact reference, so a later
		/// abort or failure won't import it back.
		/// </summary>
		private void Tool_Modified(ITool tool, bool reset)
		{
			if (tool != null)
			{
				TrainToolCommand.RaiseCanExecuteChanged();
				AbortToolCommand.RaiseCanExecuteChanged();
				ProcessToolCommand.RaiseCanExecuteChanged();
				UpdateParametersToolCommand.RaiseCanExecuteChanged();
				ResetToolCommand.RaiseCanExecuteChanged();
				ImportToolCommand.RaiseCanExecuteChanged();
				LossOfToolCommand.RaiseCanExecuteChanged();
			}

			// Returns early for a null tool, a tool that is still ready, or when no artifact is
			// held. Only a non-ready tool with an artifact gets it cleared.
			if ((tool == null) || tool.Status.IsReady || (null == OldArtifact))
				return;

			OldArtifact = null;
			return;
		}

		public ITool Tool { get; private set; }

		/// <summary>
		/// Optional gate. When it is null, reset is allowed whenever the tool is idle, and import
		/// falls back to the not-busy check.
		/// </summary>
		protected Func<bool> AllowEdits { get; set; }
		/// <summary>
		/// The background task of the latest training run, replaced each time training starts.
		/// </summary>
		public Task TrainingTask { get; protected set; }
		/// <summary>
		/// Artifact exported before a ready RedStandard or GreenStandard tool is retrained. This
		/// class owns it and releases it through RestoreOldArtifact, DisposeOldArtifact or
		/// Tool_Modified.
		/// </summary>
		private protected Stream OldArtifact { get; set; }
		#region Train Command
		public IRelayCommand TrainToolCommand { get; }

		/// <summary>
		/// Runs a chain of guards on the calling thread: CUDA device, pretrained model, invalid
		/// views, trainable views and training set. It then starts training synchronously, and a
		/// background task waits for completion, post-processes and reports the final status.
		/// </summary>
		private void ExecuteTrainToolCommand()
		{
			// These four types need a compute device whose Type is "cuda". Without one the user is
			// warned and nothing starts.
			if (Tool.Type == ToolType.RedStandard || Tool.Type == ToolType.GreenHighDetailQuick || Tool.Type == ToolType.RedHighDetailQuick ||  Tool.Type == ToolType.GreenStandard)
			{
				var isContainCudaDevice = ((IControl)Tool.Stream.Workspace.Control).ComputeDevices.Any(c => c.Type == "cuda");
				if (!isContainCudaDevice)
				{
					ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(Properties.Resources.HighDetailNotSupport_Message, "", MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}
			}
			// For non-blue tools in incremental mode, a null or empty pretrained model name stops
			// training with an error.
			if(!(Tool is IBlueTool))
			{
				var isIncrementalMode = GetIncrementalModeInfo(out string preTrainedModelName);
				if (isIncrementalMode && string.IsNullOrEmpty(preTrainedModelName))
				{
					ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(Properties.Resources.ToolCommands_PretrainedToolDoesntExist, "", MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}
			}
			// Both counts are read from attributes of the database summary XML and parsed as
			// integers.
			var databaseSummary = Tool.Database.Summary("");
			var invalidViews = Int32.Parse(databaseSummary.SelectSingleNode("database_summary/counts/@invalid").Value);
			// Blue and red tools refuse to train while any view is invalid. For example, with 3
			// invalid views the user sees that count, and this tool's view filter switches to the
			// invalid views.
			if (Tool is IBlueTool || Tool is IRedTool)
			{
				if (invalidViews > 0)
				{
					DispatcherHelper.CheckBeginInvokeOnUI(() => ServiceLocator.Instance.GetNewInstance<IExclamationMessageBoxService>().Show(string.Format(Properties.Resources.DatabaseContains0InvalidViews, invalidViews), string.Format(Properties.Resources.ToolCommands_TrainingError, Tool.Name)));
					Messenger.Default.Send(new ChangeFilterMessage(new Filter("", "invalid", "", true)), Tool);
					return;
				}
			}

			var trainableviews = Int32.Parse(databaseSummary.SelectSingleNode("database_summary/counts/@trained").Value);
			// With no views marked for training, the user must confirm and then pick a training
			// set. Declining the question, or a false dialog result, stops here; a true or null
			// dialog result continues.
			if (trainableviews == 0)
			{
				bool result = false;
				DispatcherHelper.CheckBeginInvokeOnUI(() => result = ServiceLocator.Instance.GetNewInstance<IQuestionMessageBoxService>().Show(Properties.Resources.DatabaseContainsNoViewsMarkedForTraining, string.Format(Properties.Resources.ToolCommands_TrainingError, Tool.Name)));
				if (!result)
					return;

				bool? dialogResult = false;
				DispatcherHelper.CheckBeginInvokeOnUI(() => dialogResult = SelectTrainingSetViewModel.CreateDialog(Tool.Database).ShowDialog());
				if (dialogResult.HasValue && !dialogResult.Value)
					return;
			}

			
			// The default completion only waits for training. The GreenStandard similarity branch
			// replaces it with a longer sequence.
			Action completeTraining = () => Tool.Wait(ToolTask.Training);
			// The realtime loss series and the loss window data are cleared before new points
			// arrive.
			Tool.ListRealtimeLossGraph?.Clear();
			var lossWindow = GetLossGraphWindow();
			lossWindow?.InitRealtimeLossData();
			var greenTool = Tool as IGreenTool;
			var parameters = greenTool?.Parameters;
			// Because && short-circuits, TrainingMode is read only when Type is GreenStandard,
			// where parameters comes from the green-tool cast.
			if (Tool.Type == ToolType.GreenStandard && parameters.TrainingMode.Equals("similarity"))
			{
				// A ready tool only reprocesses the trained views and then rebuilds its similarity
				// reference and model. The rebuild is skipped if processing was canceled.
				if( greenTool.Status.IsReady)
				{
					greenTool.Database.Process("trained");

					completeTraining = () =>
					{
						greenTool.Wait(ToolTask.Processing);
						if(greenTool.Status.Processing.IsCanceled)
						{
							return;
						}

						greenTool.Database.SetSimilarityReference("trained");
						greenTool.TrainSimilarityModel();
						greenTool.Wait(ToolTask.Training);
					};
				}
				else
				{
					// A non-ready tool trains first, then processes the trained views and builds
					// the similarity model. The sequence stops at the first step whose status
					// reports a cancel.
					greenTool.Train();

					completeTraining = () =>
					{

						greenTool.Wait(ToolTask.Training);
						if (greenTool.Status.Training.IsCanceled)
						{
							return;
						}
						greenTool.Database.Process("trained");
						greenTool.Wait(ToolTask.Processing);
						if (greenTool.Status.Processing.IsCanceled)
						{
							return;
						}
						greenTool.Database.SetSimilarityReference("trained");
						greenTool.TrainSimilarityModel();
						greenTool.Wait(ToolTask.Training);
					};
				}				
			}
			else
			{
				// Every other path must pass the training-set check. A ready RedStandard or
				// GreenStandard tool then has its artifact exported, so an abort or failure can
				// restore it.
				if (!CheckTrainSetBeforeTrain())
					return;
				if (Tool.Status.IsReady)
				{
					if (Tool.Type == ToolType.RedStandard || Tool.Type == ToolType.GreenStandard)
					{
						OldArtifact = Tool.ExportTrainingArtifact();
					}
				}
				Tool.Train();
			}

			// Busy is sent twice: once with the tool as token for this tool's listeners, and once
			// without a token for global listeners.
			Messenger.Default.Send(new ToolStatusChangedMessage(Tool, ToolStatusChangedMessage.TaskType.Training, ToolStatusChangedMessage.TaskStatus.Busy), Tool);
			Messenger.Default.Send(new ToolStatusChangedMessage(Tool, ToolStatusChangedMessage.TaskType.Training, ToolStatusChangedMessage.TaskStatus.Busy));
			// The tool is captured in a local so the task keeps using it even if Cleanup sets Tool
			// to null while training runs.
			ITool tool = Tool;
			TrainingTask = Task.Factory.StartNew(() =>
			{
				bool isTrainingCanceled = false;
				try
				{
					completeTraining();

					// A null Training status counts as not canceled.
					isTrainingCanceled = tool.Status.Training?.IsCanceled ?? false;

					// After a normal finish, or a cancel where the user chose to keep the trained
					// data, the whole database is reprocessed. Red tools then recompute thresholds
					// and refresh the selected stats.
					if (!isTrainingCanceled || tool.Status.KeepTrainedData)
					{
						if (tool.Type == ToolType.RedStandard || tool.Type == ToolType.GreenStandard)
						{
							// The loss backup is no longer needed once this run has finished
							// normally or been kept.
							tool.ClearBackupLossGraphData();
						}
						tool.Database.Process("");
						tool.Wait(ToolTask.Processing);

						if (tool is IRedTool redTool)
						{
							redTool.AutoThreshold();
							Messenger.Default.Send(new StatsSelectedUpdateMessage(), tool);
							redTool.Wait();
						}
					}
					UILogManager.ActionToolLog(tool, UILogManager.ActionMode.Train, "");
				}
				catch (BeldeVia.Exception ex)
				{
					// On a tool exception, the pre-training artifact and loss data are restored,
					// the loss window is refreshed and the error is shown. The UI work goes
					// through the dispatcher because this code runs on a background thread.
					RestoreOldArtifact();
					if (tool.Type == ToolType.RedStandard || tool.Type == ToolType.GreenStandard)
					{
						tool.RestoreLossGraphData();
						ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
						{
							GetLossGraphWindow()?.UpdateTool(tool, true);
						});
					}

					ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
					{
						ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(ex.Message, string.Format(Properties.Resources.ToolCommands_TrainingError, tool.Name));
					});
				}
				// Aborted is reported only for a cancel without kept data. An exception caught
				// before the cancel flag was read reports Completed.
				var taskStatus = isTrainingCanceled && !tool.Status.KeepTrainedData
					? ToolStatusChangedMessage.TaskStatus.Aborted
					: ToolStatusChangedMessage.TaskStatus.Completed;
				Messenger.Default.Send(new ToolStatusChangedMessage(tool, ToolStatusChangedMessage.TaskType.Training, taskStatus), tool);
				Messenger.Default.Send(new ToolStatusChangedMessage(tool, ToolStatusChangedMessage.TaskType.Training, taskStatus));
				// refresh the roi in selected view  to makese shown up the fitting model
				Messenger.Default.Send(new SelectedViewROIChangedMessage(), tool);

			});
		}

		/// <summary>
		/// Reads the incremental flag and pretrained model name from the high-detail parameter
		/// interface for the four standard and quick types, and from the plain parameter interface
		/// for every other type. The name starts as an empty string.
		/// </summary>
		private bool GetIncrementalModeInfo(out string preTrainedModelName)
		{

			var isIncrementalMode = false;
			preTrainedModelName = string.Empty;
			if (Tool.Type == ToolType.GreenStandard || Tool.Type == ToolType.RedStandard || Tool.Type == ToolType.GreenHighDetailQuick || Tool.Type == ToolType.RedHighDetailQuick)
			{
				var toolParameter = Tool.ParametersBase as IToolParametersHighDetail;
				isIncrementalMode = toolParameter.Incremental;
				preTrainedModelName = toolParameter.PreTrainedModelName;
			}
			else
			{
				var toolParameter = Tool.ParametersBase as IToolParameters;
				isIncrementalMode = toolParameter.Incremental;
				preTrainedModelName = toolParameter.PreTrainedModelName;
			}
			return isIncrementalMode;
			
		}

		/// <summary>
		/// Label-only and runtime-focused modes disable training. Training-focused mode allows only
		/// idle legacy green and red tools, and otherwise any idle tool can train.
		/// </summary>
		private bool CanExecuteTrainToolCommand()
		{
			if (IsLabelOnly || IsRuntimeRedGreenFocusedOnly)
				return false;

			if (IsTrainingRedGreenFocusedOnly)
				return (Tool.Type == ToolType.GreenLegacy || Tool.Type == ToolType.RedLegacy) && !Tool.Status.IsBusy;

			return !Tool.Status.IsBusy;
		}

		#endregion Train Command


		#region Abort Command
		public IRelayCommand AbortToolCommand { get; }

		/// <summary>
		/// For other tool types, or while processing is busy, abort is a plain interrupt. For the
		/// four standard and quick types, the user chooses Yes to keep the trained data, No to
		/// discard it, or Cancel to let training continue.
		/// </summary>
		private void ExecuteAbortToolCommand()
		{
			if (!Tool.Status.Processing.IsBusy)
			{
				if (Tool.Type == ToolType.RedStandard || Tool.Type == ToolType.GreenStandard || Tool.Type == ToolType.GreenHighDetailQuick || Tool.Type == ToolType.RedHighDetailQuick)
				{
					var needRestore = Tool.Status.IsReady;
					var msgBoxService = ServiceLocator.Instance.GetExistingInstanceOrDefault<IMessageBoxService>();
					var result = msgBoxService.Show(Properties.Resources.TrainStop_AskMessage, Properties.Resources.Generic_Confirm, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
					
					//the train was finished before the user confirmed the stopping
					if (!Tool.Status.IsBusy)
						return;

					// Yes and No both interrupt the tool; Cancel leaves training running.
					if (result == MessageBoxResult.Yes || result == MessageBoxResult.No)
						Tool.Interrupt();
					else
						return;

					// If processing is running after the interrupt, the keep, restore and reset
					// steps below are skipped.
					if (Tool.Status.Processing.IsBusy)
						return;

					// Yes sets KeepTrainedData, which the training task reads to run
					// post-processing and report Completed. No restores the saved artifact if the
					// tool was ready before the abort, and resets the tool otherwise.
					if (result == MessageBoxResult.Yes)
					{
						Tool.Status.KeepTrainedData = true;
					}
					else if (needRestore)
					{
						RestoreOldArtifact();
						if (Tool.Type == ToolType.RedStandard || Tool.Type == ToolType.GreenStandard)
						{
							Tool.RestoreLossGraphData();
						}						
						GetLossGraphWindow().UpdateTool(Tool, true);
					}
					else
					{					
						Tool.Reset();
					}

					// After Yes or No, any remaining artifact is disposed. After a restore the
					// field is already null, so this does nothing.
					if (result != MessageBoxResult.Cancel)
						DisposeOldArtifact();
					return;
				}
			}
			Tool.Interrupt();
		}

		/// <summary>
		/// Abort is available only while the tool is busy.
		/// </summary>
		private bool CanExecuteAbortToolCommand()
		{
			return Tool.Status.IsBusy;
		}
		#endregion Abort Command


		#region Process Command
		public IRelayCommand ProcessToolCommand { get; }

		/// <summary>
		/// Uses the same CUDA guard as training. It then processes the views that match this tool's
		/// current filter (all views when there is no filter) and finishes on a background task.
		/// </summary>
		private void ExecuteProcessToolCommand()
		{
			if(Tool.Type == ToolType.RedStandard || Tool.Type == ToolType.GreenStandard || Tool.Type == ToolType.RedHighDetailQuick ||  Tool.Type == ToolType.GreenHighDetailQuick)
			{
				var isContainCudaDevice = ((IControl)Tool.Stream.Workspace.Control).ComputeDevices.Any(c => c.Type == "cuda");
				if (!isContainCudaDevice)
				{
					ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(Properties.Resources.HighDetailNotSupport_Message, "", MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}
			}

			// The deferrer is disposed in the task's finally block, so database change signals are
			// held until processing ends or fails.
			var deferrer = Tool.Database.DeferChangedSignal();
			var filter = ServiceLocator.Instance.GetExistingInstance<IToolDatabaseFilterService>().GetFilter(Tool)?.Value ?? "";
			Tool.Database.Process(filter);
			Messenger.Default.Send(new ToolStatusChangedMessage(Tool, ToolStatusChangedMessage.TaskType.ProcessingOnly, ToolStatusChangedMessage.TaskStatus.Busy), Tool);
			Messenger.Default.Send(new ToolStatusChangedMessage(Tool, ToolStatusChangedMessage.TaskType.ProcessingOnly, ToolStatusChangedMessage.TaskStatus.Busy));
			ITool tool = Tool;
			Task.Factory.StartNew(() => 
			{
				try
				{
					tool.Wait(ToolTask.Processing);
					UILogManager.ActionToolLog(tool, UILogManager.ActionMode.Process, "");
					if (tool is IRedTool redTool )
					{
						// Thresholds are recomputed for every red tool except a legacy red tool in
						// supervised mode. For a non-legacy tool the first test short-circuits, so
						// the parameters cast is never evaluated.
						if ( (tool.Type != ToolType.RedLegacy) || (((tool.ParametersBase as IRedToolParameters).Mode) != RedMode.Supervised) || (tool.Type == ToolType.RedHighDetailQuick) )
						{
							redTool.AutoThreshold();
							redTool.Wait(ToolTask.Processing);
							Messenger.Default.Send(new StatsSelectedUpdateMessage(), tool);
						}
					}
				}
				catch (BeldeVia.Exception ex)
				{
					DispatcherHelper.CheckBeginInvokeOnUI(() =>
					{
						WindowService.ShowMessageBox(ex.Message, string.Format(Properties.Resources.ToolCommands_ProcessingError, tool.Name), MessageBoxButton.OK, MessageBoxImage.Error);
					});
				}
				finally
				{
					deferrer?.Dispose();
				}
				// A canceled run reports Aborted, and a null Processing status counts as not
				// canceled.
				var isProcessCanceled = tool.Status.Processing?.IsCanceled ?? false;
				var taskStatus = isProcessCanceled
					? ToolStatusChangedMessage.TaskStatus.Aborted
					: ToolStatusChangedMessage.TaskStatus.Completed;
				Messenger.Default.Send(new ToolStatusChangedMessage(tool, ToolStatusChangedMessage.TaskType.ProcessingOnly, taskStatus), tool);
				Messenger.Default.Send(new ToolStatusChangedMessage(tool, ToolStatusChangedMessage.TaskType.ProcessingOnly, taskStatus));
				// refresh the roi in selected view  to makese shown up the fitting model
				Messenger.Default.Send(new SelectedViewROIChangedMessage(), tool);
			});
		}

		/// <summary>
		/// In label-only mode, and in focused mode for non-legacy tools, processing needs a tool
		/// that is neither busy nor ready. Legacy tools in focused mode, and normal mode, only need
		/// the tool to be idle.
		/// </summary>
		private bool CanExecuteProcessToolCommand()
		{
			if (IsLabelOnly)
				return !Tool.Status.IsBusy && !Tool.Status.IsReady;

			if (IsRedGreenFocusedOnly)
			{
				if (Tool.Type == ToolType.GreenLegacy || Tool.Type == ToolType.RedLegacy)
				{
					return !Tool.Status.IsBusy;
				}

				return !Tool.Status.IsBusy && !Tool.Status.IsReady;
			}

			return !Tool.Status.IsBusy;
		}
		#endregion Process Command


		#region Update Command
		public IRelayCommand UpdateParametersToolCommand { get; }

		/// <summary>
		/// The update runs only if the confirmation is not answered with Cancel.
		/// </summary>
		private void ExecuteUpdateParametersToolCommand()
		{
			MessageBoxResult result = MessageBoxResult.Cancel;
			DispatcherHelper.CheckBeginInvokeOnUI(() => result = WindowService.ShowMessageBox(Properties.Resources.ToolCommands_UpdateConfirm, Properties.Resources.ToolCommands_UpdateParameters, MessageBoxButton.OKCancel, MessageBoxImage.Question));
			if (result == MessageBoxResult.Cancel)
				return;

			Tool.Update();
		}

		/// <summary>
		/// Also requires a non-null tool that reports an update is available.
		/// </summary>
		private bool CanExecuteUpdateParametersToolCommand()
		{
			return Tool != null && !Tool.Status.IsBusy && Tool.UpdateAvailable;
		}
		#endregion Update Command


		#region Edit Commands Command
		public IRelayCommand EditModelsToolCommand { get; }

		/// <summary>
		/// The cast matches CanExecute, which enables this command only for blue tools.
		/// </summary>
		private void ExecuteEditModelsToolCommand()
		{
			ServiceLocator.Instance.GetExistingInstance<IModelEditorService>().Show((IBlueTool)Tool);
		}

		private bool CanExecuteEditModelsToolCommand()
		{
			return Tool is IBlueTool;
		}
		#endregion Edit Commands Command


		#region Reset Command
		public IRelayCommand ResetToolCommand { get; }

		/// <summary>
		/// A ready tool needs confirmation before reset; an untrained tool resets without asking.
		/// </summary>
		private void ExecuteResetToolCommand()
		{
			if (Tool.Status.IsReady)
			{
				var result = WindowService.ShowMessageBox(Properties.Resources.ToolCommands_Reset_Alert, Properties.Resources.ToolCommands_Reset, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
				if (result == MessageBoxResult.Cancel)
					return;
			}
			Tool.Reset();
		}

		protected virtual bool CanExecuteResetToolCommand()
		{
			return (AllowEdits?.Invoke() ?? true) && !Tool.Status.IsBusy;
		}
		#endregion Reset Command


		#region Loss Graph Command
		
		public IRelayCommand LossOfToolCommand { get; }

		/// <summary>
		/// Shows and focuses the shared loss window for this tool. Nothing happens when there is no
		/// main window.
		/// </summary>
		private void ExecuteLossOfToolCommand()
		{
			var lossWindow = GetLossGraphWindow();
			if (lossWindow == null)
				return;
			lossWindow.UpdateTool(Tool, false);
			lossWindow.Show();
			lossWindow.Activate();
		}

		protected virtual bool CanExecuteLossOfToolCommand()
		{
			return Tool != null;
		}

		#endregion Loss Graph Command


		#region Import Command
		public IRelayCommand ImportToolCommand { get; }

		/// <summary>
		/// Opens the archive and validates GreenStandard archives. It keeps an export of the
		/// current tool as a rollback point, imports, and then offers to make the tool compatible
		/// with the workspace deployment target or to roll back.
		/// </summary>
		public void ImportTool(string fileName)
		{
			using (Stream file = ServiceLocator.Instance.GetNewInstance<IStreamFactory>().OpenFileForReading(fileName))
			{
				if (Tool.Type == ToolType.GreenStandard)
				{
					if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
					{
						ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation();
					}

					// If the tags fail validation and the user declines, the loss window is
					// refreshed and the file dialog reopens so another archive can be picked; that
					// call opens its own stream.
					var isImportValid = Tool.ValidateTool(file);
					if (!isImportValid)
					{
						bool result = ServiceLocator.Instance.GetNewInstance<IConfirmationMessageBoxService>()
							.Show(Properties.Resources.ImportToolCaption_ConfirmInvalidTags, Properties.Resources.Warn);
						if (!result)
						{
							GetLossGraphWindow()?.UpdateTool(Tool, true);
							Messenger.Default.Send<UpdateToolByForceMessage>(null);
							ExecuteImportToolCommand();
							return;
						}
					}					
				}

				if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
				{
					ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation();
				}
				// oldPosition holds the tool state before the import, and importing it again
				// undoes the import.
				var oldPosition = Tool.Export();
				Tool.Import(file);
				if (!Tool.TargetCompatibility[Tool.Stream.Workspace.Parameters.DeploymentTarget].Compatible)
				{
					var makeCompatibleOrRevert = ServiceLocator.Instance.GetNewInstance<IQuestionMessageBoxService>().Show(Properties.Resources.ToolPillViewModel_ThisToolIsNotCompatible + "\n\n" + Properties.Resources.ToolPillViewModel_DoYouWantToMakeTheToolCompatible,
						string.Format(Properties.Resources.ToolPillViewModel_ImportingTool0, Path.GetFileName(fileName)));
					if (makeCompatibleOrRevert)
					{
						Tool.MakeTargetCompatible(Tool.Stream.Workspace.Parameters.DeploymentTarget);
					}
					else
					{
						Tool.Import(oldPosition);
					}
				}
				// The force-update message is skipped only when the manual-resize check in expert
				// mode rolled the import back.
				bool needUpdateByForce = true;
				//green highdetail
				if (IsExpertMode && Tool.ParametersBase is IGreenHighDetailParameters)
				{
					var geenService = new GreenSuaResizeService(Tool);
					bool isValideImage = geenService.CheckValidManualResizedImage();
					if (!isValideImage)
					{
						bool validatesResults = ServiceLocator.Instance.GetNewInstance<IQuestionMessageBoxService>()
							.Show(Properties.Resources.ToolChainViewModeul_ManualResizeConfirm, string.Format(Properties.Resources.ToolChainViewModeul_ManualResizeConfirmTitle, Tool.Name));
						
						if (!validatesResults)
						{
							Tool.Import(oldPosition);
							needUpdateByForce = false; 
						}							
					}
				}
				GetLossGraphWindow()?.UpdateTool(Tool, true);
				if(needUpdateByForce)
				{
					Messenger.Default.Send<UpdateToolByForceMessage>(null);
				}
			}
		}

		/// <summary>
		/// A ready tool asks before it is overwritten. The extension filter follows the tool kind:
		/// .vbta for blue, .vrta for red and .vgta otherwise.
		/// </summary>
		private void ExecuteImportToolCommand()
		{
			if(this.Tool.Status.IsReady)
			{
				bool validatesResults = ServiceLocator.Instance.GetNewInstance<IQuestionMessageBoxService>()
				.Show(Properties.Resources.ToolPillViewModel_ConfirmImportTool, Properties.Resources.ToolCommands_Import);
				if (!validatesResults)
				{
					return;
				}
			}
			var openFileDialog = ServiceLocator.Instance.GetNewInstance<IOpenFileDialog>();
			openFileDialog.Filter = Tool is IBlueTool
				? Properties.Resources.Generic_RalteFenBlueToolArchive + "|*.vbta"
				: Tool is IRedTool
					? Properties.Resources.Generic_RalteFenRedToolArchive + "|*.vrta"
					: Properties.Resources.Generic_RalteFenGreenToolArchive + "|*.vgta";
			if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;
			ImportTool(openFileDialog.FileName);
		}

		/// <summary>
		/// When AllowEdits is set, its result alone decides; the busy check applies only when it is
		/// null.
		/// </summary>
		protected virtual bool CanExecuteImportToolCommand()
		{
			return (AllowEdits?.Invoke() ?? !Tool.Status.IsBusy);
		}
		#endregion Import Command


		#region Export Command
		public IRelayCommand ExportToolCommand { get; }

		/// <summary>
		/// Export stops if either confirmation is declined. The suggested file name joins the
		/// workspace, stream and tool names with dashes.
		/// </summary>
		private void ExecuteExportToolCommand()
		{
			if (DialogHelper.ConfirmBeforeCopy(Tool, Properties.Resources.ToolCommands_Export) == DialogHelper.Status.Abort)
				return;

			if (DialogHelper.ConfirmChangedParametersBeforeTask(Tool, Properties.Resources.ToolCommands_Export) == MessageBoxResult.No)
				return;

			var fileDialog = new SaveFileDialog();
			fileDialog.Filter = Tool is IBlueTool
				? Properties.Resources.Generic_RalteFenBlueToolArchive + "|*.vbta"
				: Tool is IRedTool
					? Properties.Resources.Generic_RalteFenRedToolArchive + "|*.vrta"
					: Properties.Resources.Generic_RalteFenGreenToolArchive + "|*.vgta";
			fileDialog.FileName = Tool.Stream.Workspace.DisplayName + "-" + Tool.Stream.Name + "-" + Tool.Name;
			var saveFileDialog = fileDialog;
			if (saveFileDialog.ShowDialog() == true)
			{
				ExportTool(saveFileDialog.FileName);
			}
		}

		/// <summary>
		/// A null or empty name does nothing. FileMode.Create overwrites an existing file with the
		/// tool's current export.
		/// </summary>
		public void ExportTool(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return;

			using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
				{
					ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation();
				}
				Tool.Export().CopyTo(fileStream);
			}
		}

		protected virtual bool CanExecuteExportToolCommand()
		{
			return true;
		}
		#endregion Export Command

		/// <summary>
		/// Detaches the Modified handler and all Messenger registrations for this object before
		/// dropping references. A running training task keeps its own captured tool.
		/// </summary>
		public override void Cleanup()
		{
			if (Tool != null)
			{
				Tool.Modified -= Tool_Modified;
			}
			Messenger.Default.Unregister(this);
			AllowEdits = null;
			Tool = null;
			base.Cleanup();
		}

		/// <summary>
		/// Green standard and quick tools fail when any tags are incomplete, and red ones fail when
		/// CalculateAndCheckTrainSet returns false. Other types always pass. A failure queues an
		/// error box on the UI thread and returns false.
		/// </summary>
		public bool CheckTrainSetBeforeTrain()
		{
			switch (Tool.Type)
			{
				case ToolType.GreenStandard:
				case ToolType.GreenHighDetailQuick:
					{
						IGreenTool greenTool = Tool as IGreenTool;
						if (greenTool.GetIncompleteTags().Count > 0)
						{
							DispatcherHelper.CheckBeginInvokeOnUI(() =>
							{
								string caption = string.Format(Properties.Resources.ToolPillViewModel_HighDetailTrainAlertCaption, greenTool.Name);
							    WindowService.ShowMessageBox(Properties.Resources.GreenHighDetail_TrainImagesCountAlertMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
							});
							return false;
						}
						break;
					}
				case ToolType.RedStandard:
				case ToolType.RedHighDetailQuick:
					{
						IRedTool redTool = Tool as IRedTool;
						if (!redTool.CalculateAndCheckTrainSet())
						{
							DispatcherHelper.CheckBeginInvokeOnUI(() =>
							{
								string caption = string.Format(Properties.Resources.ToolPillViewModel_HighDetailTrainAlertCaption, redTool.Name);
							    WindowService.ShowMessageBox(Properties.Resources.RedHighDetail_TrainImagesCountAlertMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
							});
							return false;
						}
						break;
					}
			}
			return true;
		}

		/// <summary>
		/// Releases the saved artifact without restoring it; calling it with nothing held is a
		/// no-op.
		/// </summary>
		public void DisposeOldArtifact()
		{
			if (null == OldArtifact)
				return;

			OldArtifact.Dispose();
			OldArtifact = null;
		}

		/// <summary>
		/// Imports the saved artifact back into the tool, then disposes it and clears the field so
		/// it is used at most once.
		/// </summary>
		public void RestoreOldArtifact()
		{
			if (OldArtifact == null)
				return;

			Tool.ImportTrainingArtifact(OldArtifact);
			OldArtifact.Dispose();
			OldArtifact = null;
		}

		/// <summary>
		/// Creates one loss window on demand and stores it on the main window, so later calls reuse
		/// it. Returns null when there is no application or its main window doesn't implement
		/// IMainWindow.
		/// </summary>
		private LossGraphWindow GetLossGraphWindow()
		{
			var mainWindow = Application.Current?.MainWindow as IMainWindow;
			if (mainWindow == null)
				return null;
			var lossWindow = (LossGraphWindow)mainWindow.LossGraphWindow;
			if (lossWindow == null)
			{
				lossWindow = new LossGraphWindow();
				mainWindow.LossGraphWindow = lossWindow;
			}
			return lossWindow;
		}
	}
}
