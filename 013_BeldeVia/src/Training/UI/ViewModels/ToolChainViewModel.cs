/*
 * Tracks the current workspace, stream and tool for a tool-chain view, and remembers the last
 * stream per workspace and the last tool per stream in application settings keyed by Uuid.
 * Assigning Workspace selects a stream through SetStream, which selects a tool through SetTool;
 * each step moves collection-change subscriptions, refreshes command availability, rebuilds pill
 * view models and raises a selection event. Stream commands and deployment-target editing are
 * relay commands gated by the editability flags, the stream count and busy state. Two
 * collection-change handlers pick a replacement when the current stream or tool disappears.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;
using BeldeVia.Training.UI.Properties;
using  IToolChainViewModel = BeldeVia.Training.UI.IToolChainViewModel;
using ToolChainMode = BeldeVia.UI.ToolChainMode;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ToolChainViewModel : ViewModelBase, IToolChainViewModel
    {
        private INewToolSelectViewModel _NewToolSelectViewModel;
        private IToolChainView _View;
        private IWorkspace _Workspace;
        private IStream _Stream;
        private ITool _Tool;
        private ToolChainMode _Mode;
        private IToolChainStreamPillViewModel _streamPillViewModel;
        private IEnumerable<IToolChainToolPillViewModel> _ToolPillViewModels;
        private IToolChainToolPillViewModel _SelectedToolPillViewModel;

        private bool _isStreamEditable = true;
        private bool _isToolChainEditable = true;

        /// <summary>
        /// Builds the commands and makes sure both settings tables exist, because SetStream,
        /// SetTool and the Workspace setter index into them without null checks.
        /// </summary>
        public ToolChainViewModel() : base(false)
        {
            RenameStreamCommand = new RelayCommand(ExecuteRenameStreamCommand, CanExecuteRenameStreamCommand);
            AddStreamCommand = new RelayCommand(ExecuteAddStreamCommand, CanExecuteAddStreamCommand);
            RemoveStreamCommand = new RelayCommand(ExecuteRemoveStreamCommand, CanExecuteRemoveStreamCommand);
            CloneStreamCommand = new RelayCommand(ExecuteCloneStreamCommand, CanExecuteCloneStreamCommand);
            EditDeploymentTargetCommand = new RelayCommand(ExecuteEditDeploymentTargetCommand, CanExecuteEditDeploymentTargetCommand);

            if (Settings.Default.CurrentStreams == null)
            {
                Settings.Default.CurrentStreams = new CurrentItemTable();
            }

            if (Settings.Default.CurrentTools == null)
            {
                Settings.Default.CurrentTools = new CurrentItemTable();
            }
        }

        public event ToolSelectedHandler ToolSelected;
        public event StreamSelectedHandler StreamSelected;

        public INewToolSelectViewModel NewToolSelectViewModel
        {
            get => _NewToolSelectViewModel;
            set => Set(ref _NewToolSelectViewModel, value);
        }

        public IToolChainView View
        {
            get => _View;
            set => Set(ref _View, value);
        }

        public IWorkspace Workspace
        {
            get => _Workspace;

            set
            {
                // Unsubscribes from the previous workspace's stream collection before replacing
                // it, so its changes no longer trigger WorkspaceChanged against the new workspace.
                if (_Workspace?.Streams is INotifyCollectionChanged wsic)
                {
                    wsic.CollectionChanged -= WorkspaceChanged;
                }

                _Workspace = value;
                RaisePropertyChanged(nameof(Workspace));
                AddStreamCommand.RaiseCanExecuteChanged(true);
                EditDeploymentTargetCommand.RaiseCanExecuteChanged(true);

                if (_Workspace != null)
                {
                    // A fresh tool-selection view model is created for each workspace from its
                    // license, with this instance passed in.
                    NewToolSelectViewModel = ServiceLocator.Instance
                        .GetNewInstance<INewToolSelectViewModelFactory>().Create(_Workspace.Control.License, this);

                    if (_Workspace.Streams is INotifyCollectionChanged wiuw)
                    {
                        wiuw.CollectionChanged += WorkspaceChanged;
                    }
                    // Restores the remembered stream. If the stored Uuid matches no stream,
                    // FirstOrDefault yields null and no stream is selected; the first stream is
                    // used only when nothing was stored.
                    if (Settings.Default.CurrentStreams.ContainsKey(_Workspace.Uuid))
                    {
                        Stream = _Workspace.Streams.FirstOrDefault(s => s.Uuid == Settings.Default.CurrentStreams[_Workspace.Uuid]);
                    }
                    else
                    {
                        Stream = _Workspace.Streams.FirstOrDefault();
                    }
                }
                else
                {
                    NewToolSelectViewModel = null;
                    Stream = null;
                }
            }
        }

        public IStream Stream
        {
            get => _Stream;
            set => SetStream(value);
        }


        public ITool Tool
        {
            get => _Tool;
            set => SetTool(value);
        }

        public ToolChainMode Mode
        {
            get => _Mode;
            set
            {
                _Mode = value;
                RaisePropertyChanged(nameof(Mode));
                RaisePropertyChanged(nameof(IsPassive));
            }
        }

        public IToolChainStreamPillViewModel StreamPillViewModel
        {
            get => _streamPillViewModel;
            // The outgoing pill is cleaned up only when a different instance arrives, so assigning
            // the same object leaves it intact.
            set
            {
                if (_streamPillViewModel != value)
                {
                    _streamPillViewModel?.Cleanup();
                    Set(ref _streamPillViewModel, value);
                }
            }
        }

        public IEnumerable<IToolChainToolPillViewModel> ToolPillViewModels
        {
            // Every read rebuilds the pills and cleans up the previous set. The pills are built once
            // per read, so enumerating the returned sequence again yields the same objects.
            get
            {
                if (_ToolPillViewModels != null)
                {
                    foreach (IToolChainToolPillViewModel tpvm in _ToolPillViewModels)
                    {
                        tpvm.Cleanup();
                    }
                }

                _ToolPillViewModels = Stream?.Tools.Select(t =>
                    ServiceLocator.Instance.GetNewInstance<IToolPillViewModelFactory>().Create(this, t)).ToList()
                ?? new List<IToolChainToolPillViewModel>();


                return _ToolPillViewModels;
            }
        }

        /// <summary>
        /// Each read cleans up the previously returned pill and then searches ToolPillViewModels.
        /// That getter rebuilds every pill, so a read here also cleans up any pills obtained by an
        /// earlier read of ToolPillViewModels.
        /// </summary>
        public IToolChainToolPillViewModel SelectedToolPillViewModel
        {
            get
            {
                _SelectedToolPillViewModel?.Cleanup();
                _SelectedToolPillViewModel = GetCheckedToolPillViewModel();
                return _SelectedToolPillViewModel;
            }
        }

        public bool IsStreamEditable { get => _isStreamEditable; set => Set(ref _isStreamEditable, value); }
        public bool IsToolChainEditable { get => _isToolChainEditable; set => Set(ref _isToolChainEditable, value); }


        /// <summary>
        /// Mode's setter raises a change for this property as well, because its value depends only
        /// on Mode.
        /// </summary>
        public bool IsPassive { get { return Mode == ToolChainMode.Passive; } }

        #region RenameStreamCommand

        public IRelayCommand RenameStreamCommand { get; }

        /// <summary>
        /// Renaming only moves focus to the view's stream text box, so View must be set before the
        /// command runs.
        /// </summary>
        private void ExecuteRenameStreamCommand()
        {
            View.FocusStreamTextBox();
        }

        private bool CanExecuteRenameStreamCommand()
        {
            return IsStreamEditable && Stream != null;
        }

        #endregion

        #region AddStreamCommand

        public IRelayCommand AddStreamCommand { get; }

        private void ExecuteAddStreamCommand()
        {
            // Picks the first unused name: the plain resource name, then Resources.Stream0
            // formatted with 2, 3 and so on. With the plain name and the 2-suffixed name both
            // taken, the loop formats 2 and then 3 and stops there, leaving i at 4.
            string name = Resources.Stream;
            int i = 2;
            while (Workspace.Streams.Names.Contains(name))
            {
                name = string.Format(Resources.Stream0, i++);
            }
            Stream = Workspace.Streams.Add(name);
            // Remove is enabled only when more than one stream exists, so adding a stream can
            // enable it.
            RemoveStreamCommand.RaiseCanExecuteChanged(true);
        }

        private bool CanExecuteAddStreamCommand()
        {
            return IsStreamEditable && Workspace != null;
        }

        #endregion

        #region RemoveStreamCommand

        public IRelayCommand RemoveStreamCommand { get; }

        private void ExecuteRemoveStreamCommand()
        {
            bool messageBoxResult = false;
            // When called on the UI thread, the dispatcher helper runs the dialog inline, so
            // messageBoxResult holds the user's answer when it is checked below.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() => {
                messageBoxResult = ServiceLocator.Instance.GetNewInstance<IQuestionMessageBoxService>().Show(string.Format(Resources.StreamCommands_RemoveConfirm, Stream.Name), Resources.StreamCommands_Remove);
            });
            if (!messageBoxResult)
                return;
            // Removal is by name. CanExecute required more than one stream, so a first stream
            // should remain to be selected.
            Workspace.Streams.Remove(Stream.Name);
            Stream = Workspace.Streams.FirstOrDefault();
            RemoveStreamCommand.RaiseCanExecuteChanged(true);
        }

        private bool CanExecuteRemoveStreamCommand()
        {
            // Requiring more than one stream prevents removing the last stream, and a busy stream
            // cannot be removed.
            return IsStreamEditable && Workspace != null && Stream != null && Workspace.Streams.Count > 1 && !Stream.IsBusy;
        }

        #endregion

        #region CloneStreamCommand

        public IRelayCommand CloneStreamCommand { get; }

        private void ExecuteCloneStreamCommand()
        {
            // The clone name is the current name plus the clone suffix; on a clash it falls back
            // to Resources._0Clone1, formatted with the name and a counter starting at 2, as in
            // ExecuteAddStreamCommand.
            string name = Stream.Name + Resources.Clone;
            int i = 2;
            while (Workspace.Streams.Names.Contains(name))
            {
                name = string.Format(Resources._0Clone1, Stream.Name, i++);
            }
            // The clone becomes the selected stream, which runs SetStream and remembers it.
            Stream = Stream.Clone(name);
            RemoveStreamCommand.RaiseCanExecuteChanged(true);
        }

        private bool CanExecuteCloneStreamCommand()
        {
            return IsStreamEditable && Stream != null;
        }

        #endregion

        #region EditDeploymentTargetCommand

        public IRelayCommand EditDeploymentTargetCommand { get; }
        private void ExecuteEditDeploymentTargetCommand()
        {

            // The dialog offers GPU and CPU and starts with the workspace's current target
            // selected.
            var dialogMessage = ServiceLocator.Instance.GetNewInstance<IEditDeploymentTargetViewModel>();
            dialogMessage.AvailableDeploymentTargets = new List<DeploymentTarget> { DeploymentTarget.GPU, DeploymentTarget.CPU };
            dialogMessage.SelectedDeploymentTarget = Workspace.Parameters.DeploymentTarget;
            dialogMessage.Message = Resources.WorkspaceCommands_SelectDeploymentTarget;

            var dialog = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
            dialog.DataContext = dialogMessage;
            dialog.Title = Resources.WorkspaceCommands_EditDeploymentTarget;

            bool result = dialog.ShowDialog().GetValueOrDefault();
            // A cancelled dialog, or one that returns the unchanged target, ends here without
            // touching the workspace.
            if (result == false || dialogMessage.SelectedDeploymentTarget == Workspace.Parameters.DeploymentTarget)
                return;

            //Check that all images are compatible with target
            if (!Workspace.AreAllImagesCompatibleWithDeploymentTarget(dialogMessage.SelectedDeploymentTarget))
            {
                // Incompatible images abort the change completely; nothing is converted and the
                // target stays as it was.
                ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(Resources.ToolChain_FailedToConvertWorkspace + "\n\n" + Resources.Generic_OneOrMoreImagesAreIncompatible, Resources.Generic_ConvertingWorkspace);
                return;
            }

            //Check that all tools are compatible with target
            if (!Workspace.IsCompatibleWithDeploymentTarget(dialogMessage.SelectedDeploymentTarget))
            {
                // Incompatible tools can be converted. Yes runs MakeTargetCompatible before the
                // target is written; any other answer returns with the target unchanged.
                var messageBoxResult = ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(Resources.ToolChain_ToMakeYourWorkspaceCompatible + "\n\n" + Resources.Generic_AreYouSureYouWantToContinue, Resources.Generic_ConvertingWorkspace, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning);
                if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                {
                    Workspace.MakeTargetCompatible(dialogMessage.SelectedDeploymentTarget);
                }
                else
                {
                    return;
                }
            }


            // The new target is written only after both compatibility checks have passed or been
            // resolved.
            Workspace.Parameters.DeploymentTarget = dialogMessage.SelectedDeploymentTarget;
        }


        private bool CanExecuteEditDeploymentTargetCommand()
        {
            // Editing the target is blocked while the workspace is busy.
            return Workspace != null && !Workspace.IsBusy;
        }

        #endregion

        #region Set Methods

        private void SignalToolSelected(ITool tool)
        {
            if(ToolSelected != null)
                ToolSelected(tool);
        }

        private void SignalStreamSelected(IStream stream)
        {
            if(StreamSelected != null)
                StreamSelected(stream);
        }

        /// <summary>
        /// Order matters here. The old tool-collection subscription is dropped, the new stream is
        /// stored, commands are refreshed, a tool is chosen, the pills are rebuilt, and only then
        /// is StreamSelected raised, so listeners see a complete state.
        /// </summary>
        private void SetStream(IStream stream)
        {
            if (_Stream?.Tools is INotifyCollectionChanged sitc)
            {
                sitc.CollectionChanged -= StreamChanged;
            }

            _Stream = stream;

            RaisePropertyChanged(nameof(Stream));
            RenameStreamCommand.RaiseCanExecuteChanged(true);
            CloneStreamCommand.RaiseCanExecuteChanged(true);
            RemoveStreamCommand.RaiseCanExecuteChanged(true);

            if (_Stream != null)
            {
                if (_Stream.Tools is INotifyCollectionChanged wiut)
                {
                    wiut.CollectionChanged += StreamChanged;
                }

                // Reads _Workspace, so a non-null stream may only be set while a workspace is
                // assigned. A stream is remembered only when the workspace has several; with a
                // single stream the entry is dropped.
                if (_Workspace.Streams.Count > 1)
                {
                    Settings.Default.CurrentStreams[Workspace.Uuid] = _Stream.Uuid;
                }
                else
                {
                    Settings.Default.CurrentStreams.Remove(Workspace.Uuid);
                }

                ITool tool = null;
                // The remembered tool is searched among all descendants, so nested tools can be
                // restored. Without a stored entry, the fallback is the first top-level tool.
                if (Settings.Default.CurrentTools.ContainsKey(_Stream.Uuid))
                {
                    tool = _Stream.Tools.Descendants.FirstOrDefault(t => t.Uuid == Settings.Default.CurrentTools[_Stream.Uuid]);
                }
                else
                {
                    tool = Stream.Tools.FirstOrDefault();
                }
                if (tool == null)
                {
                    Tool = null;
                }
                else
                {
                    // A tool that is not loaded is not selected, and Tool is set to null instead.
                    Tool = tool.Status.IsLoaded ? tool : null;
                }
            }
            else
            {
                Tool = null;
            }

            // A new stream pill is built for every stream change; the StreamPillViewModel setter
            // cleans up the old one.
            StreamPillViewModel = ServiceLocator.Instance
                .GetNewInstance<IStreamPillViewModelFactory>()
                .Create(this);
            RaisePropertyChanged(nameof(ToolPillViewModels));

            SignalStreamSelected(_Stream);
        }

        /// <summary>
        /// Property changes are raised before the settings are updated, so bindings re-read the
        /// pills and the selected pill for the new tool.
        /// </summary>
        private void SetTool(ITool value)
        {
            _Tool = value;
            RaisePropertyChanged(nameof(Tool));
            RaisePropertyChanged(nameof(ToolPillViewModels));
            RaisePropertyChanged(nameof(SelectedToolPillViewModel));

            if (_Tool != null)
            {
                // A tool is remembered only when the stream has more than one descendant tool;
                // otherwise any stale entry is removed. This reads Stream.Uuid, so a non-null tool
                // requires a selected stream.
                if (Stream.Tools.Descendants.Count() > 1)
                {
                    Settings.Default.CurrentTools[Stream.Uuid] = _Tool.Uuid;
                }
                else if (Settings.Default.CurrentTools.ContainsKey(Stream.Uuid))
                {
                    Settings.Default.CurrentTools.Remove(Stream.Uuid);
                }
                // In the code shown, settings are saved only here, and only when a non-null tool
                // is set; stream choices are persisted by the next such save.
                Settings.Default.Save();
            }

            StreamPillViewModel?.SetIsChecked();
            SignalToolSelected(value);
        }

        /// <summary>
        /// Runs on every change to the current stream's tool collection. Exceptions are swallowed,
        /// so a failure here leaves the previous selection in place.
        /// </summary>
        private void StreamChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            try
            {
                // If the selected tool has left the tree, its parent is selected. A removed
                // top-level tool has no parent, so the first top-level tool of its stream is
                // selected, or null if none remain.
                if (Tool != null && Stream.Tools.Descendants.All(t => t != Tool))
                {
                    Tool = Tool.Parent ?? Tool.Stream.Tools.FirstOrDefault();
                }
                RaisePropertyChanged(nameof(ToolPillViewModels));
                RaisePropertyChanged(nameof(SelectedToolPillViewModel));
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// If the current stream has been removed from the workspace, or none was selected, the
        /// first remaining stream is selected, or null when the collection is empty.
        /// </summary>
        private void WorkspaceChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            try {
                if (Stream == null || Workspace.Streams.All(s => s != Stream))
                {
                    Stream = Workspace.Streams.FirstOrDefault();
                }
            }
            catch
            {
                // ignored
            }
        }

        #endregion

        /// <summary>
        /// Each call reads ToolPillViewModels and therefore rebuilds all pills, so the returned
        /// pill belongs to the new set.
        /// </summary>
        public IToolChainToolPillViewModel GetToolPillViewModel(Func<IToolChainToolPillViewModel, bool> condition)
        {
            return GetToolPillMatchingCondition(ToolPillViewModels, condition);
        }

        private IToolChainToolPillViewModel GetCheckedToolPillViewModel()
        {
            return GetToolPillMatchingCondition(ToolPillViewModels, tpvm => tpvm.IsChecked);
        }

        /// <summary>
        /// Depth-first, pre-order search: each pill is tested before its children, and the first
        /// match is returned. An empty sequence, or one with no match, returns null.
        /// </summary>
        private static IToolChainToolPillViewModel GetToolPillMatchingCondition(IEnumerable<IToolChainToolPillViewModel> viewModelList, Func<IToolChainToolPillViewModel, bool> condition)
        {
            foreach (IToolChainToolPillViewModel toolPill in viewModelList)
            {
                if (condition(toolPill))
                    return toolPill;

                IToolChainToolPillViewModel checkedPill = GetToolPillMatchingCondition(toolPill.Children, condition);
                if (checkedPill != null) return checkedPill;
            }

            return null;
        }
    }
}
