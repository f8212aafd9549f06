/*
 * Shows a tool's parameters and keeps a cache of their values keyed by workspace, stream and tool
 * Uuid, whose lookups share one lock. When the data context changes, the matching entry is
 * replayed into the view model if it was stamped for the same tool type and object id. Otherwise
 * it is emptied and handed to the view model to fill. Workspace messages drop a workspace's
 * entries, and tool status messages empty a tool's entry and redraw it if that tool is shown.
 * Every outcome ends in OnRefreshStatusUpdated, which enables the refresh button only for Dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using NLog;
using BeldeVia.Common.Utilities;
using BeldeVia.Logging;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for ToolParameters.xaml
    /// </summary>
    public partial class ToolParameters : UserControl, IToolParametersView
    {
        internal static readonly ILogger Logger = RalteFenLogManager.GetLogger(typeof(ToolParameters));

        /// <summary>
        /// Carries a workspace and an event kind. The handler registered in the constructor clears
        /// that workspace's cache for every kind, because it never checks Event.
        /// </summary>
        public class WorkspaceEventMessage
        {
            public enum EventType
            {
                Unknown,
                Open,
                Close
            }

            public IWorkspace Workspace;
            public EventType Event;
            public WorkspaceEventMessage(IWorkspace workspace, EventType eventType)
            {
                Workspace = workspace;
                Event = eventType;
            }
        }

        /// <summary>
        /// Result of syncing a tool with its cache. OnRefreshStatusUpdated enables the refresh
        /// button for Dirty and disables it for Synced.
        /// </summary>
        public enum RefreshStatus
        {
            Synced,
            Dirty
        }

        /// <summary>
        /// Registered with a default of false and read and written through the IsExpertMode
        /// wrapper.
        /// </summary>
        public static readonly DependencyProperty IsExpertModeProperty =
            DependencyProperty.Register("IsExpertMode", typeof(bool), typeof(ToolParameters), new PropertyMetadata(false));

        // A mutex object to lock access to the cache
        internal readonly object CacheMutex = new object();

        // A cache map - workspace -> per stream dictionary, stream dict: streamobj-id -> per tool dict, tool dict: tooluuid -> tool parameters
        internal readonly Dictionary<Guid, StreamParameterCacheMap> WorkspaceParamCacheMap = new Dictionary<Guid, StreamParameterCacheMap>();

        /// <summary>
        /// Gets the tool parameter cache. Creates one if not existing yet
        /// </summary>
        /// <param name="workspaceObjectId">The workspace object identifier.</param>
        /// <param name="streamObjectId">The stream object identifier.</param>
        /// <param name="toolUuid">The tool uuid.</param>
        /// <returns></returns>
        internal ToolParameterCache GetToolParameterCache(Guid workspaceObjectId, Guid streamObjectId, Guid toolUuid)
        {
            // Each level is created on demand inside the lock, so the result is never null.
            // Repeated calls with the same three ids return the same ToolParameterCache instance,
            // which lets callers change its ParameterMap in place.
            lock (CacheMutex)
            {
                // Add a new entry for the workspace iff needed
                if (!WorkspaceParamCacheMap.ContainsKey(workspaceObjectId))
                {
                    WorkspaceParamCacheMap[workspaceObjectId] = new StreamParameterCacheMap();
                }

                // Add a new cache dictionary for the stream iff needed
                var streamCache = WorkspaceParamCacheMap[workspaceObjectId];
                if (!streamCache.Map.ContainsKey(streamObjectId))
                {
                    streamCache.Map[streamObjectId] = new ToolParameterCacheMap();
                }

                // Add a new tool parameter cache for the tool iff needed
                var toolMap = streamCache.Map[streamObjectId];
                if (!toolMap.Map.ContainsKey(toolUuid))
                {
                    toolMap.Map[toolUuid] = new ToolParameterCache();
                }

                return toolMap.Map[toolUuid];
            }
        }

        /// <summary>
        /// Clears the tool parameter cache.
        /// </summary>
        /// <param name="workspaceObjectId">The workspace object identifier.</param>
        internal void ClearToolParameterCache(Guid workspaceObjectId)
        {
            lock (CacheMutex)
            {
                // Removing an absent id does nothing. All stream and tool entries under the
                // workspace go with it, and the next GetToolParameterCache call recreates empty,
                // unstamped entries.
                WorkspaceParamCacheMap.Remove(workspaceObjectId);
            }
        }

        private IToolParametersViewModel ViewModel
        {
            get
            {
                // Dispatcher.Invoke lets non-UI callers, such as the status message handler, read
                // DataContext by blocking until the UI thread answers. On the UI thread the
                // delegate runs directly.
                return Dispatcher.Invoke(() => DataContext as IToolParametersViewModel);
            }
            set
            {
                // Assigning DataContext raises DataContextChanged, so OnViewModelChanged runs as
                // part of this set.
                DataContext = value;
            }
        }

        public ITool Tool
        {
            get
            {
                // Returns null while no view model is set.
                return ViewModel?.Tool;
            }
            set
            {
                // Cleanup the old view model, if it exits
                ((BeldeVia.UI.ViewModels.IViewModelBase)ViewModel)?.Cleanup();

                // Create a new view model and keep reference for ourselves
                ViewModel = ServiceLocator.Instance.GetNewInstance<IToolParametersViewModelFactory>().Create(value);

                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(default(UpdateToolByForceMessage)); //Explicitly tell the image to check if the cache is updated
            }
        }

        public ToolParameters()
        {
            InitializeComponent();

            DataContextChanged += OnViewModelChanged;

            // Register for workspace open events to remove old caches
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<WorkspaceEventMessage>(this, (m) =>
            {
                ClearToolParameterCache(m.Workspace.ObjectId);

            }, false);

            // Status change listener
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ToolStatusChangedMessage>(this, OnToolStatusChanged, false);
        }

        /// <summary>
        /// Runs after every DataContext change and links the new view model to its cache entry.
        /// </summary>
        private void OnViewModelChanged(object o, DependencyPropertyChangedEventArgs e)
        {
            // Ignore if the model is already null
            if (ViewModel == null)
            {
                // This also covers a data context that is not an IToolParametersViewModel, since
                // the as-cast yields null.
                return;
            }

            // Inject this view model into the controller
            ViewModel.View = this;

            // See if we already have a cache for this workspace/stream/tool combination
            var viewModel = (ToolParametersViewModelBase)ViewModel;
            viewModel.OnViewModelModified += OnViewModelDataModified;
            var workspaceId = viewModel.Tool.Stream.Workspace.ObjectId;
            var streamId = viewModel.Tool.Stream.ObjectId;
            var toolUuid = viewModel.Tool.Uuid;
            var cache = GetToolParameterCache(workspaceId, streamId, toolUuid);

            // An entry counts as current only when its stamp matches the tool's type and ObjectID.
            // A freshly created entry has Guid.Empty as its ObjectId, so it fails unless the
            // tool's ObjectID is also empty.
            var updateData = Tool.Type == cache.ToolType && Tool.ObjectID == cache.ObjectId;

            // Both a non-empty map and a matching stamp are required. If the tool is ready and not
            // busy, the view model applies the cached values and reports Synced or Dirty.
            // Otherwise the result is forced to Synced, so refresh stays disabled.
            if (cache.ParameterMap.Any() && updateData)
            {
                // The cache is available, so ask the view model to display it
                var refreshStatus = Tool.Status.IsReady && !Tool.Status.IsBusy
                    ? viewModel.OnToolModified(Tool, cache.ParameterMap)
                    : RefreshStatus.Synced;

                OnRefreshStatusUpdated(Tool, refreshStatus);
                return;
            }

            // if the tool is different, clear the entry
            if (!updateData)
            {
                cache.ParameterMap.Clear();
            }

            // Update the cache from the view model
            cache.ToolType = Tool.Type;
            cache.ObjectId = Tool.ObjectID;
            // The map is always empty here, because it was either new or just cleared. The stamp
            // written above makes the next visit to this tool take the replay path once the view
            // model has filled the map.
            viewModel.OnParameterCacheUpdated(Tool, cache.ParameterMap);
            OnRefreshStatusUpdated(Tool, RefreshStatus.Synced);
        }

        private void OnToolStatusChanged(ToolStatusChangedMessage message)
        {
            var status = message.Tool.Status;
            var tool = message.Tool;

            // Tools without a status are ignored.
            if (status == null)
            {
                return;
            }

            // A Busy message of any task type only disables refresh and leaves the cache alone.
            // This is why the nested switches below treat Busy as out of range.
            if (message.Status == ToolStatusChangedMessage.TaskStatus.Busy)
            {
                OnRefreshStatusUpdated(tool, RefreshStatus.Synced);
                return;
            }

            // check whether to update or not
            bool doUpdate;
            // A tool that is not ready always triggers an update, whatever the task type. For a
            // ready tool only a completed training does. Aborted training and finished or aborted
            // processing leave the cache as it is.
            if (!status.IsReady)
            {
                doUpdate = true;
            }
            else
            {
                switch (message.Type)
                {
                    case ToolStatusChangedMessage.TaskType.Training:
                        switch (message.Status)
                        {
                            case ToolStatusChangedMessage.TaskStatus.Completed:
                                doUpdate = true;
                                break;

                            case ToolStatusChangedMessage.TaskStatus.Aborted:
                                doUpdate = false;
                                break;

                            // Busy never reaches this point because of the early return above, and
                            // any other unlisted status throws.
                            case ToolStatusChangedMessage.TaskStatus.Busy:
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        break;

                    case ToolStatusChangedMessage.TaskType.ProcessingOnly:
                        switch (message.Status)
                        {
                            case ToolStatusChangedMessage.TaskStatus.Completed:
                            case ToolStatusChangedMessage.TaskStatus.Aborted:
                                doUpdate = false;
                                break;

                            case ToolStatusChangedMessage.TaskStatus.Busy:
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        break;

                    default:
                        // A task type other than Training or ProcessingOnly throws.
                        throw new ArgumentOutOfRangeException();
                }
            }

            if (!doUpdate)
            {
                return;
            }

            // The message's tool is marked synced and its entry emptied even when it is not the
            // tool currently shown.
            tool.SyncedParameters = true;

            var workspaceId = tool.Stream.Workspace.ObjectId;
            var streamId = tool.Stream.ObjectId;
            var toolUuid = tool.Uuid;
            var cache = GetToolParameterCache(workspaceId, streamId, toolUuid);

            //Clear the cache for the current tool
            cache.ParameterMap.Clear();

            // If the status is changed /finished for a different tool, dont update anything
            var newTool = false;
            // With no tool shown, or a different one, nothing is redrawn. The emptied entry is
            // refilled when that tool next becomes the data context, because an empty map skips
            // the replay path in OnViewModelChanged.
            if (Tool != null)
            {
                var currentWorkspaceId = Tool.Stream.Workspace.ObjectId;
                var currentStreamId = Tool.Stream.ObjectId;
                var currentToolUuid = Tool.Uuid;

                // only update if exactly the same tool
                if (currentWorkspaceId.Equals(workspaceId)
                    && currentStreamId.Equals(streamId)
                    && currentToolUuid.Equals(toolUuid))
                {
                    newTool = true;
                }
            }

            if (!newTool)
            {
                return;
            }

            // Ask the view model to display it
            var viewModel = (ToolParametersViewModelBase)ViewModel;
            // Makes the same call OnViewModelChanged uses for a fresh entry, passing the emptied
            // map, and then disables refresh.
            viewModel.OnParameterCacheUpdated(tool, cache.ParameterMap);
            OnRefreshStatusUpdated(tool, RefreshStatus.Synced);
        }
        /// <summary>
        /// Handles the view model's OnViewModelModified event, which is subscribed in
        /// OnViewModelChanged.
        /// </summary>
        private void OnViewModelDataModified(ToolParametersViewModelBase viewModel, ITool tool, bool reset)
        {
            if (tool == null)
            {
                // A null tool is logged with the view model's own tool Uuid, or "null" if it has
                // none, and is otherwise ignored.
                var toolId = viewModel.Tool == null ? "null" : viewModel.Tool.Uuid.ToString();
                Logger.Warn("Invalid tool found: id={0}", toolId);
                return;
            }

            // Get the accompanying cache bucket
            var workspaceId = viewModel.Tool.Stream.Workspace.ObjectId;
            var streamId = viewModel.Tool.Stream.ObjectId;
            var toolUuid = tool.Uuid;
            var cache = GetToolParameterCache(workspaceId, streamId, toolUuid);

            // See if we must reset the tool parameters to the defaults
            if (reset)
            {
                // Clear the parameter cache, ...
                cache.ParameterMap.Clear();

                // ... reset the synced status, ...
                tool.SyncedParameters = true;

                // ... ask the view model to update it's contents, ...
                viewModel.OnParameterCacheUpdated(tool, cache.ParameterMap);

                // ... and update the refresh state.
                OnRefreshStatusUpdated(tool, RefreshStatus.Synced);

                return;
            }
            // ... nothing to do if the tool is not ready
            if (!tool.Status.IsReady)
            {
                return;
            }

            // Ask the view model to update the Tool from the cache
            var refreshStatus = viewModel.OnToolModified(tool, cache.ParameterMap);
            // Dirty clears SyncedParameters and enables refresh. Synced sets it and disables
            // refresh.
            tool.SyncedParameters = refreshStatus == RefreshStatus.Synced;
            OnRefreshStatusUpdated(tool, refreshStatus);
        }

        private void OnRefreshStatusUpdated(ITool tool, RefreshStatus status)
        {
            // Both branches are queued at Render priority instead of run inline. This lets callers
            // on any thread use this method, and the button changes only once the dispatcher
            // reaches the queued work.
            if (status == RefreshStatus.Dirty)
            {
                RunOnUIThreadAsync(() => { btRefresh.IsEnabled = true; });
            }
            else
            {
                RunOnUIThreadAsync(() => { btRefresh.IsEnabled = false; });
            }
        }

        private void PreviewCheckTextInput(object sender, TextCompositionEventArgs e)
        {
        }

        private void RunOnUIThreadAsync(Action action)
        {
            // BeginInvoke returns at once without waiting for the action to run.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, action);
        }

        MessageBoxResult IToolParametersView.ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // Explicit interface member that forwards to WindowService, so view models can raise
            // message boxes through the view.
            return WindowService.ShowMessageBox(messageBoxText, caption, button, icon);
        }

        public bool IsExpertMode
        {
            get { return (bool)GetValue(IsExpertModeProperty); }
            set { SetValue(IsExpertModeProperty, value); }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var fe = sender as FrameworkElement;

            // A sender that is not a TextBox is treated as a Selector, and its SelectedItem
            // binding is read instead of Text.
            var binding = fe is TextBox ? fe.GetBindingExpression(TextBox.TextProperty) : fe.GetBindingExpression(Selector.SelectedItemProperty);
            perturbationIconPopup.PlacementTarget = fe;

            // Opens the preview popup at whichever field just received focus.
            perturbationIconPopup.IsOpen = true;

            // The resolved source property picks the preview. Rotation, Scale, AspectRatio, Shear
            // and Flip bind a converted transform onto the icon grid, Luminance binds the screen
            // fill, and any other name falls back to Contrast.
            if (binding.ResolvedSourcePropertyName == "Rotation")
            {
                perturbationIconGrid.SetBinding(Grid.RenderTransformProperty, new Binding("Tool.Parameters.Rotation")
                {
                    Converter = new RotateTransformCreator()
                });
            }
            else if (binding.ResolvedSourcePropertyName == "Scale")
            {
                perturbationIconGrid.SetBinding(Grid.RenderTransformProperty, new Binding("Tool.Parameters.Scale")
                {
                    Converter = new ScaleTransformCreator()
                });
            }
            else if (binding.ResolvedSourcePropertyName == "AspectRatio")
            {
                perturbationIconGrid.SetBinding(Grid.RenderTransformProperty, new Binding("Tool.Parameters.AspectRatio")
                {
                    Converter = new AspectRatioTransformCreator()
                });
            }
            else if (binding.ResolvedSourcePropertyName == "Shear")
            {
                perturbationIconGrid.SetBinding(Grid.RenderTransformProperty, new Binding("Tool.Parameters.Shear")
                {
                    Converter = new SkewTransformCreator()
                });
            }
            else if (binding.ResolvedSourcePropertyName == "Flip")
            {
                perturbationIconGrid.SetBinding(Grid.RenderTransformProperty, new Binding("Tool.Parameters.Flip")
                {
                    Converter = new FlipTransformCreator()
                });
            }
            else if (binding.ResolvedSourcePropertyName == "Luminance")
            {
                perturbationIconScreen.SetBinding(Rectangle.FillProperty, new Binding("Tool.Parameters.Luminance")
                {
                    Converter = new LuminanceBrushCreator()
                });
            }
            else
            {
                perturbationIconScreen.SetBinding(Rectangle.FillProperty, new Binding("Tool.Parameters.Contrast")
                {
                    Converter = new ContrastBrushCreator()
                });
            }
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Setting these local values replaces the preview bindings made on focus, so the icon
            // starts neutral the next time a field gets focus.
            perturbationIconScreen.Fill = null;
            perturbationIconGrid.RenderTransform = null;
            perturbationIconPopup.IsOpen = false;

            // Selectors need only the popup closed.
            if (!(sender is TextBox))
            {
                return;
            }

            var tb = (TextBox)sender;
            if (string.IsNullOrEmpty(tb.Text))
            {
                // Clear got pressed, manually summon the binding to restore the original value
                BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
                // UpdateTarget copies the current source value back into the box, replacing the
                // empty text. The null-conditional call covers a box with no Text binding.
                expression?.UpdateTarget();
            }
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Hands the shown tool's cache entry to the view model's OnPropertyRefreshed, using
            // the same three ids as every other cache lookup in this view.
            Logger.Info("Refreshing all parameters: id={0}, type={1}", Tool.Uuid, Tool.Type);

            var viewModel = (ToolParametersViewModelBase)ViewModel;
            var workspaceId = Tool.Stream.Workspace.ObjectId;
            var streamId = Tool.Stream.ObjectId;
            var toolUuid = Tool.Uuid;
            var cache = GetToolParameterCache(workspaceId, streamId, toolUuid);
            viewModel.OnPropertyRefreshed(Tool, cache.ParameterMap);
        }
    }
}
