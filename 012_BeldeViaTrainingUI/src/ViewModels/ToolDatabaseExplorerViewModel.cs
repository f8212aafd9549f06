/*
 * Holds the explorer behaviour shared by all tools. The constructor subscribes to tool parameter
 * and status changes, registers the instance with the filter service and the messenger under the
 * tool, and builds the database commands. Commands act either on the current Filter.Value, meaning
 * every listed view, or on GetMultiSelectFilter, meaning the selection. Cleanup undoes each
 * subscription and registration and must run before the instance is dropped, or events keep
 * reaching it. Subclasses append filters and override ParameterChangedHandler and
 * CreateUpdateViewItems.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    using Exception = BeldeVia.Exception;

    /// <summary>
    /// Tool agnostic part of database explorer
    /// </summary>
    public class ToolDatabaseExplorerViewModel : DatabaseExplorerViewModel, IToolDatabaseFilterProvider
    {
        public ToolDatabaseExplorerViewModel(IToolDatabase database, RecentFiltersQueue recentFilters = null)
            : base(database, recentFilters)
        {
            // The event carries the parameter name, and the virtual handler lets subclasses react
            // to their own parameter prefixes.
            Tool.ParametersBase.ChangedAsync += ParameterChangedHandler;
            // Only the "IsBusy" property is acted on, by refreshing command enablement.
            Database.Tool.Status.PropertyChanged += ToolStatusChangedHandler;
            
            StandardFilters.AddRange(new[] {
                new Filter("new", "new", "added", false),
                new Filter("trained", "trained", "difficulty", false),
                new Filter("not trained", "not trained", "", true),
            });

            // Registered with Tool as key; Cleanup removes it with RemoveFilter(Tool).
            ServiceLocator.Instance.GetExistingInstance<IToolDatabaseFilterService>().AddFilter(Tool, this);

            // The Tool token restricts this to messages sent for this tool, so explorers of other
            // tools ignore them.
            Messenger.Default.Register<ChangeFilterMessage>(this, Tool, m => { Filter = m.Filter;} );
            
            // Database commands
            ExportDatabase = new RelayCommand(() =>
            {
                // The default name is the workspace display name and the tool name joined by "_",
                // for example "Line1_Inspect".
                var save = new SaveFileDialog()
                {
                    Title = Resources.ExportDatabase,
                    Filter = Resources.XMLFilexmlxmlAllFiles,
                    FileName = string.Format("{0}_{1}", base.Database.Stream.Workspace.DisplayName, Database.Tool.Name)
                };

                // ShowDialog returns a nullable bool; only a true result writes the file.
                if (save.ShowDialog().Value)
                {
                    // The export content is the string returned by the tool's "export_database"
                    // command, written as text to the chosen file.
                    File.WriteAllText(save.FileName, Database.Tool.ExecCommand("export_database", ""));
                }
            });

            AcceptViews = new RelayCommand(() =>
            {
                if (WindowService.ShowMessageBox(
                        Resources.DatabaseCommands_AcceptViewsConfirm,
                        Resources.DatabaseCommands_AcceptViews,
                        MessageBoxButton.OKCancel,
                        MessageBoxImage.Question) ==
                    MessageBoxResult.OK)
                {
                    // Accepts every view matched by the current filter, not just the selected
                    // ones.
                    Database.AcceptViews(Filter.Value);
                }
            }, () => !Tool.Status.Processing.IsBusy && CountViews > 0);

            ClearViews = new RelayCommand(() => { new Dialog { Title = Resources.DatabaseCommands_ClearViews, DataContext = new ClearViewData(this) }.ShowDialog(); }, () => !Tool.Status.Processing.IsBusy && CountViews > 0);

            // The key argument is ignored; the action always uses the multi-selection filter.
            AcceptView = new RelayCommand<ViewKey>(
                key =>
                {
                    Database.AcceptViews(GetMultiSelectFilter());
                }, key => CanExecuteDatabaseExplorerContextMenu(false), null, true);

            ClearViewMarking = new RelayCommand<ViewKey>(key => { Database.ClearViews(GetMultiSelectFilter(), ClearViewMode.Marking); }, key => CanExecuteDatabaseExplorerContextMenu(false), null, true);

            ClearViewLabels = new RelayCommand<ViewKey>(key => { Database.ClearViews(GetMultiSelectFilter(), ClearViewMode.Label); }, key => CanExecuteDatabaseExplorerContextMenu(false), null, true);
            ClearViewMarkingAndLabels = new RelayCommand<ViewKey>(key => { Database.ClearViews(GetMultiSelectFilter(), ClearViewMode.Both); }, key => CanExecuteDatabaseExplorerContextMenu(false), null, true);

            // Enabled only when not label-only, when red/green focus is off or the tool is a
            // legacy green or red type, and when the context-menu check passes.
            ProcessView = new RelayCommand<ViewKey>(
                KEY =>
                {
                    // Markings are cleared synchronously before processing starts on a worker
                    // thread.
                    Database.ClearViews(GetMultiSelectFilter(), ClearViewMode.Marking);
                    
                    // Both checks guard the lookup so that no busy service is requested when the
                    // locator is uninitialised or has no registration.
                    if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
                    {
                        ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation();
                    }

                    // Processing runs on the thread pool to keep the UI responsive; the selection
                    // filter is read again inside the task.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        // The catch takes BeldeVia.Exception through the alias at the top, so
                        // other exception types are not handled here.
                        try
                        {
                            Database.Process(GetMultiSelectFilter(), false);
                        }
                        catch (Exception e)
                        {
                            // The error box must be shown on the UI thread, hence the dispatcher
                            // hop from the worker.
                            DispatcherHelper.CheckBeginInvokeOnUI(() => UIView.ShowMessageBox(e.Message, Resources.ViewCommands_Process, MessageBoxButton.OK, MessageBoxImage.Error));
                        }
                    });

                }, KEY => 
                    !IsLabelOnly
                    && (!IsRedGreenFocusedOnly || Tool.Type == ToolType.GreenLegacy || Tool.Type == ToolType.RedLegacy)
                    && CanExecuteDatabaseExplorerContextMenu(false), null, true);

            // RoI Menu
            FixtureViews = new RelayCommand(() =>
            {
                // The can-execute predicate ensures the region of interest is an
                // IManualRegionOfInterest, so the as-cast is not null when run from the command.
                var roi = Database.Tool.RegionOfInterest as IManualRegionOfInterest;
                // The mode, offset, angle and scale are reset to an internal, identity placement
                // before the views are added.
                roi.Parameters.Mode = ManualRegionOfInterestMode.Internal;
                roi.Parameters.Offset = new Point(0, 0);
                roi.Parameters.Angle = 0;
                roi.Parameters.Scale = new Size(1,1);

                // Each view matched by the current filter contributes the size and pose of its
                // marking at view.Index.
                foreach (var view in base.Database.List(Filter.Value, "", true))
                {
                    var v = Database.GetMarking(view).Views[view.Index];
                    roi.AddView(view.SampleName, v.Size, v.Pose, null);
                }

                // Processing with the current filter follows once every view has been added to the
                // region of interest.
                Database.Process(Filter.Value, true);
            }, () => !Tool.Status.IsBusy && Tool.RegionOfInterest is IManualRegionOfInterest);

            // The action is empty, so only the enablement of this command has an effect.
            Sets = new RelayCommand(() => { }, () => CanExecuteDatabaseExplorerContextMenu(false));

            SetViewTrainFlags = new RelayCommand<bool>(
                isTrainSet =>
                {
                    // True selects the whole current filter; the multi-selection variant passes
                    // false.
                    SetViewTrainFlagsHandler(true, isTrainSet);
                }, train => !Tool.Status.IsBusy && CountViews > 0, null, true);

            SetViewTrainFlagsForMultiSelection = new RelayCommand<bool>(
                isTrainSet =>
                {
                    SetViewTrainFlagsHandler(false, isTrainSet);
                }, train => CanExecuteDatabaseExplorerContextMenu(false), null, true);

            SetViewGroup =
                new RelayCommand(
                    () =>
                    {
                        // The prompt starts empty; the name typed into the dialog becomes the
                        // group name.
                        var q = new QueryNameData
                        {
                            Prompt = Resources.DatabaseCommands_SetViewGroupPrompt, 
                            Name = ""
                        };
                        var dialog = new Dialog { Title = Resources.DatabaseCommands_SetViewGroup, DataContext = q };
                        if (!(dialog.ShowDialog()).Value)
                        {
                            return;
                        }

                        // The group applies to all views of the current filter, not only the
                        // selection.
                        Database.SetViewGroup(Filter.Value, q.Name);
                    },
                    () => CanExecuteDatabaseExplorerContextMenu(false));

            SelectTrainingSet = 
                    new RelayCommand(
                        () =>
                        {
                            SelectTrainingSetViewModel.CreateDialog(Database).ShowDialog();
                        },
                        () => !Tool.Status.IsBusy);
        }

        /// <summary>
        /// Reverses each constructor registration so events, filter lookups and messages no longer
        /// reach this instance.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            Tool.ParametersBase.ChangedAsync -= ParameterChangedHandler;
            Database.Tool.Status.PropertyChanged -= ToolStatusChangedHandler;
            ServiceLocator.Instance.GetExistingInstance<IToolDatabaseFilterService>().RemoveFilter(Tool);
            Messenger.Default.Unregister(this);
        }

        /// <summary>
        /// Confirms with the user, resolves the filter, lets red tools validate a training set,
        /// then sets or clears the train flag and reports any validation error.
        /// </summary>
        private void SetViewTrainFlagsHandler(bool isActionForMenu, bool isTrainSet)
        {
            if (WindowService.ShowMessageBox(
                    isTrainSet
                        ? Resources.Dialog_SetTrainingFlags
                        : Resources.Dialog_ClearTrainingFlags,
                    Resources.Generic_Confirm,
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Question) == MessageBoxResult.Cancel)
            {
                return;
            }

            // isActionForMenu picks the whole current filter; otherwise the selection filter is
            // used, and a null result aborts.
            var filter = isActionForMenu ? Filter.Value : GetMultiSelectFilter();
            if (filter == null)
            {
                return;
            }
            var errorText = string.Empty;

            // validating ok training set, unless unset training for red tool instead
            if (isTrainSet && Tool is IRedTool)
            {
                // For red tools the validation may rewrite the filter via ref, possibly to null,
                // and may fill errorText.
                Database.GetValidTrainingSet(GetSelectedViews(isActionForMenu), ref filter, out errorText);
            }

            // When validation nulls the filter, no flags change, yet any error text is still shown
            // below.
            if (filter != null)
            {
                Database.SetTrainFlag(filter, isTrainSet);
            }

            if (!string.IsNullOrEmpty(errorText))
            {
                WindowService.ShowMessageBox(errorText, Resources.DatabaseCommands_AddViewsToTrainingSet_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Rechecks enablement on the UI thread for the listed commands only; ExportDatabase and
        /// SetViewTrainFlagsForMultiSelection are not among them.
        /// </summary>
        private void ToolStatusChangedHandler(object o, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsBusy")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    var commands = new HashSet<IRelayCommand>
                    {
                        AcceptView,
                        AcceptViews,
                        ClearViewMarking,
                        ClearViewLabels,
                        ClearViewMarkingAndLabels,
                        ClearViews,
                        FixtureViews,
                        LabelViews,
                        LabelViewsForMultiSelection,
                        ProcessView,
                        Sets,
                        SelectTrainingSet,
                        SetViewGroup,
                        SetViewTrainFlags
                    };

                    foreach (var command in commands)
                    {
                        command.RaiseCanExecuteChanged(true);
                    }
                });
            }
        }

        protected virtual void ParameterChangedHandler(string name)
        {
            // Any parameter whose name starts with "sampling" refreshes the view images.
            if (name.StartsWith("sampling"))
                UpdateViewImages();
        }

        /// <summary>
        /// Empty by default; each tool subclass supplies its own criteria.
        /// </summary>
        public virtual List<string> SortCriterias => new List<string>();

        public IToolDatabase Database => base.Database as IToolDatabase;
        /// <summary>
        /// Read through Database on every access, so it follows whatever tool that database
        /// reports.
        /// </summary>
        public ITool Tool => Database.Tool;
    }
}
