/*
 * Drives the application's view models from test steps: renaming and adding images in the database
 * explorer, setting its filter, and selecting, creating, retyping, removing and exporting tools in
 * the tool chain. Each step runs its work on the WPF dispatcher and acts on view models reached
 * through MainWindow or through open dialogs, and most steps log INFO_RUN_SUCCESS or an
 * "[INFO_RUN_FAIL]_" line through WriteLog. Steps share state in two ways. The rename steps look
 * for an open Dialog whose DataContext is RenameImagesData. The tool-adding steps pass a generated
 * name through the parameter object to the SetInfo steps. Methods with an unawaited Task.Run
 * return before their work is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using BeldeVia.Training.GUI.Tests.Helpers;
using BeldeVia.Training.GUI.Tests.Interface;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI.Properties;
using Application = System.Windows.Application;

namespace BeldeVia.Training.GUI.Tests
{
    public partial class CodedUITest : ICodedUITest
    {
		/// <summary>
		/// Runs the RenameSamples command of the database explorer. The task is not awaited, so the
		/// method returns at once, and the dispatcher work, including its log line, runs later; the
		/// next step cannot rely on the command having run.
		/// </summary>
		private void ShowRenameImages()
		{
			Task.Run(() =>
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					if (MainWindow.DatabaseExplorerViewModel == null)
					{
						WriteLog("[INFO_RUN_FAIL]_ShowRenameImages Failed_DatabaseExplorerViewModel is Null");
						return;
					}
					// CanExecute is checked first, so a disabled command logs a failure instead of
					// being executed.
					if (MainWindow.DatabaseExplorerViewModel.RenameSamples.CanExecute(null))
					{
						MainWindow.DatabaseExplorerViewModel.RenameSamples.Execute(null);
						WriteLog(INFO_RUN_SUCCESS);
					}
					else
					{
						WriteLog("[INFO_RUN_FAIL]_ShowRenameImages Failed_RenameSamples Cannot Execute");
					}
				});
			});
		}

		/// <summary>
		/// Copies the prefix and append mode from param.RenameImagesTest into every open window
		/// whose exact type is Dialog and whose DataContext is RenameImagesData; a subclass of
		/// Dialog fails the GetType comparison. result is set inside the callback, which Invoke
		/// runs to completion before the check below reads it.
		/// </summary>
		private void SetRulesForRenameImages(IParameter param)
		{
			bool result = false;
			Application.Current.Dispatcher.Invoke(() =>
			{
				foreach (System.Windows.Window window in Application.Current.Windows)
				{
					if (window.GetType() == typeof(Dialog))
					{
						Dialog dialog = window as Dialog;
						RenameImagesData data = dialog.DataContext as RenameImagesData;
						if (data != null)
						{
							data.Prefix = param.RenameImagesTest.Prefix;
							// The properties are set on the data object directly, so
							// PropertyChanged is raised by hand to update the dialog's bindings.
							data.RaisePropertyChanged("Prefix");
							// The three flags are tested in turn, and a later one overwrites an
							// earlier one: with IsOrigin and IsShuffled both true, the mode ends
							// as Shuffled. With none set, AppendMode keeps its value, but the
							// change is still raised.
							if (param.RenameImagesTest.IsOrigin)
							{
								data.AppendMode = RenameMode.Original;
							}
							if (param.RenameImagesTest.IsRunningIndex)
							{
								data.AppendMode = RenameMode.RunningIndex;
							}
							if (param.RenameImagesTest.IsShuffled)
							{
								data.AppendMode = RenameMode.Shuffled;
							}
							data.RaisePropertyChanged("AppendMode");
							result = true;
						}
					}
				}
			});
			if (result)
			{
				WriteLog(INFO_RUN_SUCCESS);
			}
			else
			{
				WriteLog($"[INFO_RUN_FAIL]_SetRulesForRenameImages Failed_RenameImagesData is Null");
			}
		}

		/// <summary>
		/// Runs the Apply command of each open rename dialog. The Invoke is wrapped in an awaited
		/// Task.Run, so the caller waits for the command without blocking its own thread on the
		/// dispatcher.
		/// </summary>
		private async Task ApplyRenameImages()
		{
			bool result = false;
			await Task.Run(() =>
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					foreach (System.Windows.Window window in Application.Current.Windows)
					{
						if (window.GetType() == typeof(Dialog))
						{
							Dialog dialog = window as Dialog;
							RenameImagesData data = dialog.DataContext as RenameImagesData;
							if (data != null)
							{
								data.Apply.Execute(null);
								// result becomes true if at least one matching dialog was found;
								// the success line does not say how many.
								result = true;
							}
						}
					}
				});
			});
			if (result)
			{
				WriteLog(INFO_RUN_SUCCESS);
			}
			else
			{
				WriteLog($"[INFO_RUN_FAIL]_ApplyRenameImages Failed_RenameImagesData is Null");
			}
		}

		/// <summary>
		/// Adds images to the database explorer and then polls addImagesCompleted every SleepTime
		/// until it is true. That field is shared state: it is set by the messenger handler or
		/// directly below, and it is cleared after the wait so the next call starts from false.
		/// </summary>
		private async Task AddImages(IParameter param)
		{
			var databaseExplorerTest = MainWindow.DatabaseExplorerViewModel;
			if (databaseExplorerTest == null)
			{
				WriteLog("[INFO_RUN_FAIL]_AddImages Failed_DatabaseExplorerViewModel is Null");
				return;
			}
			Application.Current.Dispatcher.Invoke(() =>
			{
				// The handler is registered before any images are added, so a message sent while
				// adding is not missed.
				GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<RemoveFromStatusBarMessage>(this, m =>
				{
					addImagesCompleted = true;
				});
				if (param.AddImagesTest.IsUsingFiles)
				{
					if (param.AddImagesTest.Files != null)
					{
						databaseExplorerTest.AddImagesFromFiles(param.AddImagesTest.Files);
					}
					else
					{
						// With IsUsingFiles but no file list, nothing is added and no message
						// would come, so the flag is set here to end the wait at once.
						addImagesCompleted = true;
					}
				}
				// When both IsUsingFiles and IsUsingFolder are set, both branches run. When
				// neither is set, nothing is added, and the wait below ends only when some
				// RemoveFromStatusBarMessage arrives.
				if (param.AddImagesTest.IsUsingFolder)
				{
					// Only the folder's top level is listed: each file, plus each subdirectory as
					// a path, all passed together to AddImagesFromFiles. A folder holding a.png
					// and a subfolder sub yields two entries.
					DirectoryInfo extractedImages = new DirectoryInfo(param.AddImagesTest.ImagesFolder);
					List<string> fileList = new List<string>();
					foreach (var file in extractedImages.GetFiles())
					{
						fileList.Add(file.FullName);
					}
					foreach (var directory in extractedImages.GetDirectories())
					{
						fileList.Add(directory.FullName);
					}
					databaseExplorerTest.AddImagesFromFiles(fileList);
				}
			});
			// The polling runs in Task.Run, so the dispatcher stays free to process the add and to
			// deliver the message that sets the flag.
			await Task.Run(async () =>
			{
				while (!addImagesCompleted)
				{
					await Task.Delay(SleepTime);
				}
			});
			// This removes every RemoveFromStatusBarMessage registration this object holds, so the
			// handler above does not fire during later calls.
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<RemoveFromStatusBarMessage>(this);
			addImagesCompleted = false;
			WriteLog(INFO_RUN_SUCCESS);
		}

		/// <summary>
		/// If MainWindow.CheckMessageBox matches a message box against
		/// Resources.UpdatingDatabaseExplorer, the box is answered with two clicks at the screen
		/// centre followed by Return. If no box matches, nothing happens and nothing is logged.
		/// </summary>
		private void CheckUpdateFilter()
        {
			Application.Current.Dispatcher.Invoke(() =>
			{
				if (MainWindow.CheckMessageBox(Resources.UpdatingDatabaseExplorer))
				{
					MainWindow.ClickOnce(GetCenterOfScreen());
					MainWindow.ClickOnce(GetCenterOfScreen());
					MainWindow.InputKey(Keys.Return);
				}
			});
		}

		/// <summary>
		/// Sets the database explorer filter from param.Filter, passing the same string as both of
		/// the first two Filter arguments. A null or empty filter is refused and logged. Like
		/// ShowRenameImages, the task is not awaited, so the filter may not be set yet when the
		/// method returns.
		/// </summary>
		private void FilterCommand(IParameter param)
		{
			Task.Run(() =>
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					var databaseExplorerTest = MainWindow.DatabaseExplorerViewModel;
					if (databaseExplorerTest == null)
					{
						WriteLog("[INFO_RUN_FAIL]_FilterCommand Failed_DatabaseExplorerViewModel is Null");
						return;
					}
					if (string.IsNullOrEmpty(param.Filter))
					{
						WriteLog("[INFO_RUN_FAIL]_FilterCommand Failed_param.Filter is Null");
						return;
					}
					databaseExplorerTest.Filter = new Filter(param.Filter, param.Filter, "", true);
					WriteLog(INFO_RUN_SUCCESS);
				});
			});
		}

		/// <summary>
		/// Returns the names of the stream's top-level tools in stream order, or an empty list when
		/// the view model, stream or tool list is null. When called from inside a dispatcher
		/// callback, as SelectAddTool does, Invoke on the same thread runs the delegate directly.
		/// </summary>
		private List<string> SetTools()
		{
			List<string> tools = new List<string>();
			Application.Current.Dispatcher.Invoke(() =>
			{
				if (MainWindow.ToolChainViewModel != null &&
					MainWindow.ToolChainViewModel.Stream != null &&
					MainWindow.ToolChainViewModel.Stream.Tools != null)
				{
					foreach (ITool tool in MainWindow.ToolChainViewModel.Stream.Tools)
					{
						tools.Add(tool.Name);
					}
				}
			});
			return tools;
		}

		/// <summary>
		/// Selects a child tool under an upper tool. The upper tool is the one named by
		/// UpperToolName or, when that is empty, the tool of the selected pill; the guard refuses
		/// the case where neither exists. The child is found by SelectedToolName or, when that is
		/// empty, by type plus one: a SelectedToolType of 0 matches the tool whose type value is 1.
		/// </summary>
		private void SelectToolForToolChain(IParameter param)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				var toolChainTest = MainWindow.ToolChainViewModel;
				if (toolChainTest == null || (string.IsNullOrEmpty(param.ToolChainTest.UpperToolName) && toolChainTest.SelectedToolPillViewModel == null))
				{
					WriteLog("[INFO_RUN_FAIL]_SelectToolForToolChain Failed_Objects are Null");
					return;
				}
				var tool = toolChainTest.Stream.Tools[string.IsNullOrEmpty(param.ToolChainTest.UpperToolName) ? toolChainTest.SelectedToolPillViewModel.Tool.Name : param.ToolChainTest.UpperToolName];
				if (string.IsNullOrEmpty(param.ToolTest.SelectedToolName))
				{
					var selectTool = tool.Children.FirstOrDefault((element) => (int)element.Type == param.ToolTest.SelectedToolType + 1);
					if (selectTool == null)
					{
						WriteLog("[INFO_RUN_FAIL]_SelectToolForToolChain Failed_Tool is Null");
						return;
					}
					toolChainTest.Tool = selectTool;
				}
				else
				{
					// The name is checked with Any before the indexer is used, so a missing child
					// is logged instead of reaching the indexer.
					var isToolExists = tool.Children.Any((element) => element.Name == param.ToolTest.SelectedToolName);
					if (!isToolExists)
					{
						WriteLog("[INFO_RUN_FAIL]_SelectToolForToolChain Failed_param.Filter is Null");
						return;
					}
					var selectTool = tool.Children[param.ToolTest.SelectedToolName];
					toolChainTest.Tool = selectTool;
				}
			});
			// A return inside the dispatcher callback leaves only the callback, so this success
			// line is written after a failure line as well.
			WriteLog(INFO_RUN_SUCCESS);
		}

		/// <summary>
		/// Selects a top-level tool of the stream, by type when SelectedToolName is empty and by
		/// name otherwise, and makes it the tool chain's current Tool.
		/// </summary>
		private void SelectTool(IParameter param)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				var toolChainTest = MainWindow.ToolChainViewModel;
				if (toolChainTest == null)
				{
					WriteLog("[INFO_RUN_FAIL]_SelectTool Failed_ToolChainViewModel is Null");
					return;
				}
				if (string.IsNullOrEmpty(param.ToolTest.SelectedToolName))
				{
					// Here the tool type from the parameters is compared with one added, as in
					// SelectToolForToolChain, but SelectToolForRemove compares its type without the offset.
					// The two parameters use different numbering.
					var selectTool = toolChainTest.Stream.Tools.FirstOrDefault((element) => (int)element.Type == param.ToolTest.SelectedToolType + 1);
					if (selectTool == null)
					{
						WriteLog("[INFO_RUN_FAIL]_SelectTool Failed_Tool is Null");
						return;
					}
					toolChainTest.Tool = selectTool;
				}
				else
				{
					var isToolExists = toolChainTest.Stream.Tools.Any((element) => element.Name == param.ToolTest.SelectedToolName);
					if (!isToolExists)
					{
						WriteLog("[INFO_RUN_FAIL]_SelectTool Failed_No Tool in Stream");
						return;
					}
					// The name was checked above, but the indexer may still throw BeldeVia.Exception.
					// That case is logged, and the success line below still follows.
					try
					{
						var selectTool = toolChainTest.Stream.Tools[param.ToolTest.SelectedToolName];
						if (selectTool == null)
						{
							WriteLog("[INFO_RUN_FAIL]_SelectTool Failed_No Tool in Stream");
							return;
						}
						toolChainTest.Tool = selectTool;
					}
					catch (BeldeVia.Exception ex)
					{
						WriteLog($"[INFO_RUN_FAIL]_{ex.Message}");
					}
				}
			});
			WriteLog(INFO_RUN_SUCCESS);
		}

		/// <summary>
		/// Selects the stream tool to remove, by RemoveToolName or, when that is empty, by
		/// comparing RemoveToolType directly with the tool's type value. It only sets
		/// toolChainTest.Tool; RemoveTool then acts on SelectedToolPillViewModel.
		/// </summary>
		private void SelectToolForRemove(IParameter param)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				var toolChainTest = MainWindow.ToolChainViewModel;
				if (toolChainTest == null)
				{
					WriteLog("[INFO_RUN_FAIL]_SelectToolForRemove Failed_ToolChainViewModel is Null");
					return;
				}
				if (string.IsNullOrEmpty(param.ToolTest.RemoveToolName))
				{
					var selectTool = toolChainTest.Stream.Tools.FirstOrDefault((element) => (int)element.Type == param.ToolTest.RemoveToolType);
					if (selectTool == null)
					{
						WriteLog("[INFO_RUN_FAIL]_SelectToolForRemove Failed_Tool is Null");
						return;
					}
					toolChainTest.Tool = selectTool;
				}
				else
				{
					var isToolExists = toolChainTest.Stream.Tools.Any((element) => element.Name == param.ToolTest.RemoveToolName);
					if (!isToolExists)
					{
						WriteLog("[INFO_RUN_FAIL]_SelectToolForRemove Failed_No Tool in Stream");
						return;
					}
					try
					{
						var selectTool = toolChainTest.Stream.Tools[param.ToolTest.RemoveToolName];
						if (selectTool == null)
						{
							WriteLog("[INFO_RUN_FAIL]_SelectToolForRemove Failed_No Tool in Stream");
							return;
						}
						toolChainTest.Tool = selectTool;
					}
					catch (BeldeVia.Exception ex)
					{
						WriteLog($"[INFO_RUN_FAIL]_{ex.Message}");
					}
				}
			});
			WriteLog(INFO_RUN_SUCCESS);
		}

		/// <summary>
		/// Starts adding a tool at stream level through the stream pill's AddToolCommand. When
		/// param.ToolTest.ToolName is empty, a name is built from the current tool count and
		/// written back into the parameter: with three tools it becomes AutoTest_Tool_4.
		/// SetInfoTool later reads the name from the same parameter object.
		/// </summary>
		private void SelectAddTool(IParameter param)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				if (string.IsNullOrEmpty(param.ToolTest.ToolName))
				{
					var tools = SetTools();
					// string.Format receives a string that is already interpolated and has no
					// placeholders, so it returns that string unchanged.
					param.ToolTest.ToolName = string.Format($"AutoTest_Tool_{tools.Count + 1}");
				}
				var toolChainTest = MainWindow.ToolChainViewModel;
				var streamPillViewModel = toolChainTest?.StreamPillViewModel;
				if (streamPillViewModel == null)
				{
					WriteLog("[INFO_RUN_FAIL]_SelectAddTool Failed_StreamPillViewModel is Null");
					return;
				}
				streamPillViewModel?.AddToolCommand.Execute(null);
				WriteLog(INFO_RUN_SUCCESS);
			});
		}

		/// <summary>
		/// Copies param.ToolTest.ToolName into NewToolSelectViewModel.NewToolName, and logs a
		/// failure when the tool chain or its NewToolSelectViewModel is null.
		/// </summary>
		private void SetInfoTool(IParameter param)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				var toolChainTest = MainWindow.ToolChainViewModel;
				var newToolSelectViewModelTest = toolChainTest?.NewToolSelectViewModel;
				if (newToolSelectViewModelTest != null)
				{
					newToolSelectViewModelTest.NewToolName = param.ToolTest.ToolName;
				}
				else
				{
					WriteLog("[INFO_RUN_FAIL]_SetInfoTool Failed_NewToolSelectViewModel is Null");
					return;
				}
				WriteLog(INFO_RUN_SUCCESS);
			});
		}

		/// <summary>
		/// Finds the AvailableTools entry for the requested type and runs its AddToolCommand with
		/// that type. The parameter's type is shifted by one into ToolType. Two types are replaced
		/// before the lookup: HighDetailModeColor becomes HighDetailModeMonoGreen, and
		/// HighDetailModeIr becomes HighDetailModeMonoRed; every other type is looked up unchanged.
		/// toolChainTest and NewToolSelectViewModel must be non-null here, and no success line is
		/// written.
		/// </summary>
		private void CreateTool(IParameter param)
        {
			Application.Current.Dispatcher.Invoke(() =>
			{
				var toolChainTest = MainWindow.ToolChainViewModel;
				var newToolSelectViewModelTest = toolChainTest.NewToolSelectViewModel;
				var availableTools = newToolSelectViewModelTest.AvailableTools;
				var tempToolType = (ToolType)param.ToolTest.ToolType + 1;
				switch ((ToolType)param.ToolTest.ToolType + 1)
				{
					case ToolType.HighDetailModeColor:
						tempToolType = ToolType.HighDetailModeMonoGreen;
						break;
					case ToolType.HighDetailModeIr:
						tempToolType = ToolType.HighDetailModeMonoRed;
						break;
					default:
						break;
				}
				var selectedToolViewModelTest = availableTools.FirstOrDefault(element => element.ToolType == tempToolType);
				if (selectedToolViewModelTest == null)
				{
					WriteLog("[INFO_RUN_FAIL]_CreateTool Failed_AvailableTool is Null");
					return;
				}
				selectedToolViewModelTest.AddToolCommand.Execute(tempToolType);
			});
		}

		/// <summary>
		/// Sets the parameter mode after creation, for two types only. A shifted type of
		/// HighDetailModeMonoGreen selects the MonoGreen mode on the green view model.
		/// HighDetailModeIr, which CreateTool created as MonoRed, selects the Ir mode on the red
		/// view model. Other types change and log nothing. If no mode matches, FirstOrDefault
		/// yields null, and null is assigned.
		/// </summary>
		private async Task ChangeToolType(IParameter param)
        {
			await Task.Run(() =>
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					if ((ToolType)param.ToolTest.ToolType + 1 == ToolType.HighDetailModeMonoGreen)
					{
						var toolParameterViewModelTest = MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;
						if (toolParameterViewModelTest == null)
						{
							WriteLog("[INFO_RUN_FAIL]_ChangeToolType_ToolParametersViewModel is Null");
							return;
						}
						var temp = toolParameterViewModelTest.ToolParameterModes.FirstOrDefault((element) => element.Value == ToolType.HighDetailModeMonoGreen);
						toolParameterViewModelTest.SelectedToolParameterMode = temp;
					}
					else if ((ToolType)param.ToolTest.ToolType + 1 == ToolType.HighDetailModeIr)
					{
						var toolParameterViewModelTest = MainWindow.ToolParametersViewModel as ToolParametersHighDetailRedViewModel;
						if (toolParameterViewModelTest == null)
						{
							WriteLog("[INFO_RUN_FAIL]_ChangeToolType_ToolParametersViewModel is Null");
							return;
						}
						var temp = toolParameterViewModelTest.ToolParameterModes.FirstOrDefault((element) => element.Value == ToolType.HighDetailModeIr);
						toolParameterViewModelTest.SelectedToolParameterMode = temp;
					}
				});
			});
		}

		/// <summary>
		/// Makes the stream tool named UpperToolName the current Tool, checking the name with Any
		/// before using the indexer.
		/// </summary>
		private void SelectUpperTool(IParameter param)
        {
			Application.Current.Dispatcher.Invoke(() =>
			{
				var toolChainTest = MainWindow.ToolChainViewModel;
				if (toolChainTest == null)
				{
					WriteLog("[INFO_RUN_FAIL]_SelectUpperTool_ToolChainViewModel is Null");
					return;
				}
				if (string.IsNullOrEmpty(param.ToolChainTest.UpperToolName))
				{
					WriteLog("[INFO_RUN_FAIL]_SelectUpperTool_UpperToolName is Null");
					return;
				}
				var isToolExists = toolChainTest.Stream.Tools.Any((element) => element.Name == param.ToolChainTest.UpperToolName);
				if (!isToolExists)
				{
					WriteLog("[INFO_RUN_FAIL]_SelectUpperTool_No Tool is Stream");
					return;
				}
				var selectTool = toolChainTest.Stream.Tools[param.ToolChainTest.UpperToolName];
				if (selectTool == null)
				{
					WriteLog("[INFO_RUN_FAIL]_SelectUpperTool_No Tool is Stream");
					return;
				}
				toolChainTest.Tool = selectTool;
			});
			WriteLog(INFO_RUN_SUCCESS);
		}

		/// <summary>
		/// The tool chain counterpart of SelectAddTool. When param.ToolChainTest.ToolName is empty,
		/// it stores AutoTest_DownTool_ followed by the count plus one, so four tools give
		/// AutoTest_DownTool_5. It runs AddToolCommand on the selected pill instead of the stream
		/// pill. The count comes from SetTools and covers only top-level stream tools.
		/// </summary>
		private void SelectAddToolForToolChain(IParameter param)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				if (string.IsNullOrEmpty(param.ToolChainTest.ToolName))
				{
					var tools = SetTools();
					param.ToolChainTest.ToolName = string.Format($"AutoTest_DownTool_{tools.Count + 1}");
				}
				var toolChainTest = MainWindow.ToolChainViewModel;
				var selectedToolPillViewModelTest = toolChainTest?.SelectedToolPillViewModel;
				if(selectedToolPillViewModelTest == null)
                {
					WriteLog("[INFO_RUN_FAIL]_SelectAddToolForToolChain_SelectedToolPillViewModel is Null");
					return;
                }
				selectedToolPillViewModelTest?.AddToolCommand.Execute(null);
				WriteLog(INFO_RUN_SUCCESS);
			});
		}

		/// <summary>
		/// Works like SetInfoTool but takes the name from param.ToolChainTest, where
		/// SelectAddToolForToolChain may have stored a generated one.
		/// </summary>
		private void SetInfoToolForToolChain(IParameter param)
        {
			Application.Current.Dispatcher.Invoke(() =>
			{
				var toolChainTest = MainWindow.ToolChainViewModel;
				var newToolSelectViewModelTest = toolChainTest?.NewToolSelectViewModel;
				if (newToolSelectViewModelTest != null)
				{
					newToolSelectViewModelTest.NewToolName = param.ToolChainTest.ToolName;
				}
				else
				{
					WriteLog("[INFO_RUN_FAIL]_SetInfoToolForToolChain_NewToolSelectViewModel is Null");
					return;
				}
				WriteLog(INFO_RUN_SUCCESS);
			});
		}

		/// <summary>
		/// Uses the same shift by one, type replacement and AvailableTools lookup as CreateTool,
		/// driven by param.ToolChainTest.ToolType.
		/// </summary>
		private void CreateToolForToolChain(IParameter param)
        {
			Application.Current.Dispatcher.Invoke(() =>
			{
				var toolChainTest = MainWindow.ToolChainViewModel;
				var newToolSelectViewModelTest = toolChainTest.NewToolSelectViewModel;
				var availableTools = newToolSelectViewModelTest.AvailableTools;
				var tempToolType = (ToolType)param.ToolChainTest.ToolType + 1;
				switch ((ToolType)param.ToolChainTest.ToolType + 1)
				{
					case ToolType.HighDetailModeColor:
						tempToolType = ToolType.HighDetailModeMonoGreen;
						break;
					case ToolType.HighDetailModeIr:
						tempToolType = ToolType.HighDetailModeMonoRed;
						break;
					default:
						break;
				}
				var selectedToolViewModelTest = availableTools.FirstOrDefault(element => element.ToolType == tempToolType);
				if (selectedToolViewModelTest == null)
				{
					WriteLog("[INFO_RUN_FAIL]_CreateToolForToolChain_AvailableTool is Null");
					return;
				}
				selectedToolViewModelTest.AddToolCommand.Execute(tempToolType);
			});
		}

		/// <summary>
		/// Mirrors ChangeToolType for param.ToolChainTest.ToolType, with failure texts that name
		/// the green or red view model.
		/// </summary>
		private async Task ChangeToolTypeForToolChain(IParameter param)
        {
			await Task.Run(() =>
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					if ((ToolType)param.ToolChainTest.ToolType + 1 == ToolType.HighDetailModeMonoGreen)
					{
						var toolParameterViewModelTest = MainWindow.ToolParametersViewModel as ToolParametersHighDetailGreenViewModel;
						if (toolParameterViewModelTest == null)
						{
							WriteLog("[INFO_RUN_FAIL]_ChangeToolTypeForToolChain_GreenHDMToolParametersViewModel is Null");
							return;
						}
						var temp = toolParameterViewModelTest.ToolParameterModes.FirstOrDefault((element) => element.Value == ToolType.HighDetailModeMonoGreen);
						toolParameterViewModelTest.SelectedToolParameterMode = temp;
					}
					else if ((ToolType)param.ToolChainTest.ToolType + 1 == ToolType.HighDetailModeIr)
					{
						var toolParameterViewModelTest = MainWindow.ToolParametersViewModel as ToolParametersHighDetailRedViewModel;
						if (toolParameterViewModelTest == null)
						{
							WriteLog("[INFO_RUN_FAIL]_ChangeToolTypeForToolChain_RedToolParametersViewModel is Null");
							return;
						}
						var temp = toolParameterViewModelTest.ToolParameterModes.FirstOrDefault((element) => element.Value == ToolType.HighDetailModeIr);
						toolParameterViewModelTest.SelectedToolParameterMode = temp;
					}
				});
			});
		}

		/// <summary>
		/// Runs the selected pill's RemoveToolCommand if it can execute. The task is not awaited,
		/// so the method returns before the command has necessarily run.
		/// </summary>
		private void RemoveTool(IParameter param)
        {
			Task.Run(() =>
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					var toolChainTest = MainWindow.ToolChainViewModel;
					var selectedToolPillViewModel = toolChainTest?.SelectedToolPillViewModel;
					if (selectedToolPillViewModel == null)
					{
						WriteLog("[INFO_RUN_FAIL]_RemoveTool_SelectedToolPillViewModel is Null");
						return;
					}
					if (selectedToolPillViewModel.RemoveToolCommand.CanExecute(null))
					{
						selectedToolPillViewModel.RemoveToolCommand.Execute(null);
						WriteLog(INFO_RUN_SUCCESS);
					}
					else
					{
						WriteLog("[INFO_RUN_FAIL]_RemoveTool_RemoveToolCommand Cannot Execute");
					}
				});
			});
		}

		/// <summary>
		/// Answers the message box matched against Resources.ToolCommands_Remove in the same way as
		/// CheckUpdateFilter; if no box matches, nothing happens.
		/// </summary>
		private void CheckMsgBoxForRemoveTool()
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				if (MainWindow.CheckMessageBox(Resources.ToolCommands_Remove))
				{
					MainWindow.ClickOnce(GetCenterOfScreen());
					MainWindow.ClickOnce(GetCenterOfScreen());
					MainWindow.InputKey(Keys.Return);
				}
			});
		}

		/// <summary>
		/// Makes the stream tool named ExportedToolName the current Tool after checking the name
		/// and the tool's presence; no export command is run here. As elsewhere, the success line
		/// after Invoke is written even when the callback returned early.
		/// </summary>
		private void SelectForExport(IParameter param)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				var toolChainViewModelTest = MainWindow.ToolChainViewModel;
				if (toolChainViewModelTest == null)
				{
					WriteLog("[INFO_RUN_FAIL]_SelectForExport_ToolChainViewModel is Null");
					return;
				}
				if (string.IsNullOrEmpty(param.ToolTest.ExportedToolName))
				{
					WriteLog("[INFO_RUN_FAIL]_SelectForExport_ExportedToolName is Null");
					return;
				}
				var isToolExists = toolChainViewModelTest.Stream.Tools.Any((element) => element.Name == param.ToolTest.ExportedToolName);
				if(!isToolExists)
                {
					WriteLog("[INFO_RUN_FAIL]_SelectForExport_No Tool in Stream");
					return;
				}
				var selectTool = toolChainViewModelTest.Stream.Tools[param.ToolTest.ExportedToolName];
				if (selectTool == null)
				{
					WriteLog("[INFO_RUN_FAIL]_SelectForExport_No Tool in Stream");
					return;
				}
				toolChainViewModelTest.Tool = selectTool;
			});
			WriteLog(INFO_RUN_SUCCESS);
		}
	}
}
