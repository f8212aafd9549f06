/*
 * Shared database explorer for a tool's training views: it adds the common filters, builds the
 * commands that export, accept, clear, process, fixture, flag and group views, and keeps their
 * enabled state in step with the tool. The constructor hooks tool parameter and status events and
 * registers with the filter service and with the messenger under the tool as token. Cleanup undoes
 * each of these registrations and must be called, or the event subscriptions keep this instance
 * referenced. Derived explorers add filters, sort criteria, a LabelViews command and item types.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Win32;

using GalaSoft.MvvmLight.Messaging;

using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.Common.Utilities;
using BeldeVia.UI.ViewModels;
using System.Windows;
using System.ComponentModel;
using BeldeVia.Training.UI.Properties;
using System.Threading.Tasks;
using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
using GalaSoft.MvvmLight.Threading;

namespace BeldeVia.Training.UI.ViewModels
{
	public class ToolDatabaseExplorerViewModel : DatabaseExplorerViewModel, IToolDatabaseFilterProvider
	{
		public ToolDatabaseExplorerViewModel(IToolDatabase database, RecentFiltersQueue recentFilters = null) : base(database, recentFilters)
		{
			Tool.Parameters.ChangedAsync += ParameterChangedHandler;
			Database.Tool.Status.PropertyChanged += ToolStatusChangedHandler;

			StandardFilters.AddRange(new List<Filter>
			{
				new Filter("new", "new", "added", false),
				new Filter("trained", "trained", "difficulty", false),
				new Filter("not trained", "not trained", "", true),
			});

			ServiceLocator.Instance.GetExistingInstance<IToolDatabaseFilterService>().AddFilter(Tool, this);
			// Any ChangeFilterMessage sent with this tool as token replaces the current filter, so
			// other views can drive this explorer.
			Messenger.Default.Register<ChangeFilterMessage>(this, Tool, m => { Filter = m.Filter; });

			ExportDatabase = new RelayCommand(() =>
			{
				var dlg = new SaveFileDialog
				{
					Title = Resources.ExportDatabase,
					Filter = Resources.XMLFilexmlxmlAllFiles,
					FileName = $"{Database.Stream.Workspace.DisplayName}_{Database.Tool.Name}"
				};

				if (dlg.ShowDialog().Value)
				{
					// The export is the text returned by the tool's export_database command,
					// written unchanged to the chosen file.
					File.WriteAllText(dlg.FileName, Database.Tool.ExecCommand("export_database", ""));
				}
			});

			AcceptViews = new RelayCommand(() =>
			{
				if (WindowService.ShowMessageBox(Resources.DatabaseCommands_AcceptViewsConfirm, Resources.DatabaseCommands_AcceptViews, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
				{
					Database.AcceptViews(Filter.Value);
				}
			}, () => !Tool.Status.Processing.IsBusy && CountViews > 0);

			ClearViews = new RelayCommand(() =>
			{
				var dlg = new Dialog
				{
					Title = Resources.DatabaseCommands_ClearViews,
					DataContext = new ClearViewData(this)
				};
				dlg.ShowDialog();
			}, () => !Tool.Status.Processing.IsBusy && CountViews > 0);

			// Per-view commands turn the view key into a filter string, so database operations
			// that take a filter act on that single view.
			AcceptView = new RelayCommand<ViewKey>(key => Database.AcceptViews(key.ToFilterString()), key => !Tool.Status.Processing.IsBusy);
			ClearViewMarking = new RelayCommand<ViewKey>(key => Database.ClearViews(key.ToFilterString(), ClearViewMode.Views), key => !Tool.Status.Processing.IsBusy && CountViews > 0);
			ClearViewMarkingAndLabels = new RelayCommand<ViewKey>(key => Database.ClearViews(key.ToFilterString(), ClearViewMode.Views | ClearViewMode.Labels), key => !Tool.Status.Processing.IsBusy && CountViews > 0);
			ProcessView = new RelayCommand<ViewKey>(key =>
			{
				// Existing markings for the view are cleared synchronously, before the background
				// processing run starts.
				Database.ClearViews(key.ToFilterString(), ClearViewMode.Views);
				if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
				{
					ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation();
				}
				// Processing runs off the UI thread; only BeldeVia exceptions are caught, and the
				// message box is marshalled back to the UI thread.
				Task.Run(() =>
				{
					try
					{
						Database.Process(key.ToFilterString(), false, null);
					}
					catch (BeldeVia.Exception ex)
					{
						DispatcherHelper.CheckBeginInvokeOnUI(() =>
						{
							UIView.ShowMessageBox(ex.Message, Resources.ViewCommands_Process, MessageBoxButton.OK, MessageBoxImage.Hand);
						});
					}
				});
			}, KEY => !Tool.Status.Processing.IsBusy);

			FixtureViews = new RelayCommand(() =>
			{
				// The region of interest is reset to full mode with zero offset and angle and unit
				// scale before views are added; the can-execute predicate requires a manual region
				// of interest.
				var roi = Database.Tool.RegionOfInterest as IManualRegionOfInterest;

				roi.Mode = ManualRegionOfInterestMode.Full;
				roi.Offset = new Point(0, 0);
				roi.Angle = 0.0;
				roi.Scale = new Size(1.0, 1.0);

				// Each view matching the current filter adds its size and pose to the region,
				// keyed by its sample name.
				foreach (SortedViewKey key in base.Database.List(Filter.Value, "", true))
				{
					var view = Database.GetMarking(key).Views[key.Index];
					roi.AddView((FrameKey)key.SampleName, view.Size, view.Pose, null);
				}

				Database.Process(Filter.Value, true, null);
			}, () => !Tool.Status.IsBusy && Tool.RegionOfInterest is IManualRegionOfInterest);

			SetViewTrainFlags = new RelayCommand<bool>(train =>
			{
				// Only an explicit Cancel aborts; any other result applies the flag to every view
				// matching the filter.
				if (WindowService.ShowMessageBox(train ? Resources.Dialog_SetTrainingFlags : Resources.Dialog_ClearTrainingFlags, Resources.Generic_Confirm, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
				{
					return;
				}
				Database.SetTrainFlag(Filter.Value, train);
			}, train => !Tool.Status.IsBusy && CountViews > 0);

			SetViewGroup = new RelayCommand(() =>
			{
				var data = new QueryNameData
				{
					Prompt = Resources.DatabaseCommands_SetViewGroupPrompt,
					Name = ""
				};
				var dlg = new Dialog
				{
					Title = Resources.DatabaseCommands_SetViewGroup,
					DataContext = data
				};
				// Cancelling the name prompt leaves groups unchanged; otherwise the entered name,
				// which starts empty, is applied to the filtered views.
				if (!dlg.ShowDialog().Value)
				{
					return;
				}
				Database.SetViewGroup(Filter.Value, data.Name);
			}, () => !Tool.Status.IsBusy);

			SelectTrainingSet = new RelayCommand(() =>
			{
				SelectTrainingSetViewModel.CreateDialog(Database).ShowDialog();
			}, () => !Tool.Status.IsBusy);
		}

		public override void Cleanup()
		{
			base.Cleanup();

			Tool.Parameters.ChangedAsync -= ParameterChangedHandler;
			Database.Tool.Status.PropertyChanged -= ToolStatusChangedHandler;

			ServiceLocator.Instance.GetExistingInstance<IToolDatabaseFilterService>().RemoveFilter(Tool);
			Messenger.Default.Unregister(this);
		}

		private void ToolStatusChangedHandler(object o, PropertyChangedEventArgs e)
		{
			// Only IsBusy changes trigger a refresh; CheckBeginInvokeOnUI posts it to the UI
			// thread, or runs it at once when already there.
			if (e.PropertyName == nameof(Status.IsBusy))
			{
				DispatcherHelper.CheckBeginInvokeOnUI(() =>
				{
					// ExportDatabase is not listed because it has no can-execute predicate.
					var commands = new HashSet<IRelayCommand>
					{
						AcceptView,
						AcceptViews,
						ClearViewMarking,
						ClearViewMarkingAndLabels,
						ClearViews,
						FixtureViews,
						LabelViews,
						ProcessView,
						SelectTrainingSet,
						SetViewGroup,
						SetViewTrainFlags,
					};
					foreach (var c in commands)
					{
						c.RaiseCanExecuteChanged(true);
					}
				});
			}
		}

		protected virtual void ParameterChangedHandler(string name)
		{
			// Parameters whose name starts with "sampling" cause the view images to be refreshed.
			if (name.StartsWith(nameof(Parameters.sampling)))
			{
				UpdateViewImages();
			}
		}

		/// <summary>
		/// Empty by default; derived explorers return their own sort keys.
		/// </summary>
		public virtual List<string> SortCriterias => new List<string>();

		/// <summary>
		/// Both hide the base members; Tool reads through Database, so it throws if the database is
		/// not an IToolDatabase.
		/// </summary>
		public IToolDatabase Database => base.Database as IToolDatabase;
		public ITool Tool => Database.Tool;
	}
}
