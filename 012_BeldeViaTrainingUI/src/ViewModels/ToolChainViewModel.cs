/*
 * Keeps a tool chain view's selected workspace, stream and tool in sync. It stores the last chosen
 * stream per workspace and the last chosen tool per stream in application settings. It also offers
 * commands to rename, add, remove and clone streams and to change the workspace's deployment
 * target. The selections form a chain: setting Workspace picks a Stream, and setting Stream picks
 * a Tool and rebuilds the pill view models. Collection-change handlers follow each selection, so
 * edits to the workspace's streams or the stream's tools can repair it. Each new selection is
 * announced through the StreamSelected and ToolSelected events.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.GUI_Log;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;
using BeldeVia.UI.Properties;
using BeldeVia.UI.SuaResize;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ToolChainViewModel : ViewModelBase, IToolChainViewModel
    {
        public ToolChainViewModel() : base(false)
        {
            RenameStreamCommand = new RelayCommand(ExecuteRenameStreamCommand, CanExecuteRenameStreamCommand);
            AddStreamCommand = new RelayCommand(ExecuteAddStreamCommand, CanExecuteAddStreamCommand);
            RemoveStreamCommand = new RelayCommand(ExecuteRemoveStreamCommand, CanExecuteRemoveStreamCommand);
            CloneStreamCommand = new RelayCommand(ExecuteCloneStreamCommand, CanExecuteCloneStreamCommand);
            EditDeploymentTargetCommand = new RelayCommand(ExecuteEditDeploymentTargetCommand, CanExecuteEditDeploymentTargetCommand);

            // Both settings tables are created here if absent, so the setters below can index and
            // query them without null checks.
            Properties.Settings.Default.CurrentStreams ??= new CurrentItemTable();
            Properties.Settings.Default.CurrentTools ??= new CurrentItemTable();
        }

        public event ToolSelectedHandler ToolSelected;
        public event StreamSelectedHandler StreamSelected;

        INewToolSelectViewModel _NewToolSelectViewModel;
        public INewToolSelectViewModel NewToolSelectViewModel
        {
            get => _NewToolSelectViewModel;
            set => Set(ref _NewToolSelectViewModel, value, false);
        }

        IToolChainView _View;
        public IToolChainView View
        {
            get => _View;
            set => Set(ref _View, value, false);
        }

        IWorkspace _Workspace;
        public IWorkspace Workspace
        {
            set
            {
                // The handler is detached from the previous workspace's stream collection before
                // the field is replaced; otherwise that collection's changes would keep steering
                // this view model's selection.
                if (_Workspace?.Streams is INotifyCollectionChanged workspaceCollectionChanged)
                {
                    workspaceCollectionChanged.CollectionChanged -= WorkspaceChanged;
                }

                _Workspace = value;
                RaisePropertyChanged(nameof(Workspace));

                // Both commands depend on Workspace being non-null, so their enabled state is
                // refreshed as soon as the field changes.
                AddStreamCommand.RaiseCanExecuteChanged();
                EditDeploymentTargetCommand.RaiseCanExecuteChanged();

                if (_Workspace != null)
                {
                    NewToolSelectViewModel = ServiceLocator.Instance.GetNewInstance<INewToolSelectViewModelFactory>().Create(_Workspace.Control.License, this);

                    if (_Workspace.Streams is INotifyCollectionChanged streamsCollectionChanged)
                    {
                        streamsCollectionChanged.CollectionChanged += WorkspaceChanged;
                    }

                    // The stored stream is looked up by Uuid; if it no longer exists,
                    // FirstOrDefault yields null, and the Stream setter then also clears Tool.
                    if (Properties.Settings.Default.CurrentStreams.ContainsKey(_Workspace.Uuid))
                    {
                        Stream = _Workspace.Streams.FirstOrDefault(s => s.Uuid == Properties.Settings.Default.CurrentStreams[_Workspace.Uuid]);
                    }
                    else
                    {
                        Stream = _Workspace.Streams.FirstOrDefault();
                    }
                }
                else
                {
                    // With no workspace, the stream and tool selection are cleared through the
                    // Stream setter rather than by assigning the fields directly, so pills are
                    // rebuilt and StreamSelected is raised with null.
                    NewToolSelectViewModel = null;
                    Stream = null;
                }
            }
            get => _Workspace;
        }

        IStream _Stream;
        public IStream Stream
        {
            set
            {
                // The StreamChanged handler moves with the selection: it is detached from the old
                // tool collection here and attached to the new one below.
                if (_Stream?.Tools is INotifyCollectionChanged streamCollectionChanged)
                {
                    streamCollectionChanged.CollectionChanged -= StreamChanged;
                }

                _Stream = value;
                RaisePropertyChanged(nameof(Stream));
                // These three commands test Stream in their CanExecute checks, so they are
                // refreshed after every change of selection.
                RenameStreamCommand.RaiseCanExecuteChanged();
                CloneStreamCommand.RaiseCanExecuteChanged();
                RemoveStreamCommand.RaiseCanExecuteChanged();

                if (_Stream != null)
                {
                    if (_Stream.Tools is INotifyCollectionChanged toolsCollectionChanged)
                    {
                        toolsCollectionChanged.CollectionChanged += StreamChanged;
                    }

                    // The choice is remembered only when there is something to choose between.
                    // With one stream the entry is removed, because FirstOrDefault will pick that
                    // stream again anyway.
                    if (Workspace.Streams.Count > 1)
                    {
                        Properties.Settings.Default.CurrentStreams[Workspace.Uuid] = _Stream.Uuid;
                    }
                    else
                    {
                        Properties.Settings.Default.CurrentStreams.Remove(Workspace.Uuid);
                    }

                    ITool tool;
                    // The remembered tool is searched among all descendants, so a nested tool can
                    // be restored. Without a stored entry, only the first top-level tool is taken.
                    if (Properties.Settings.Default.CurrentTools.ContainsKey(_Stream.Uuid))
                    {
                        tool = _Stream.Tools.Descendants.FirstOrDefault(t => t.Uuid == Properties.Settings.Default.CurrentTools[_Stream.Uuid]);
                    }
                    else
                    {
                        tool = Stream.Tools.FirstOrDefault();
                    }

                    if (tool != null)
                    {
                        // A found tool is selected only if its Status reports it as loaded;
                        // otherwise the selection is left empty.
                        Tool = tool.Status.IsLoaded ? tool : null;
                    }
                    else
                    {
                        Tool = null;
                    }
                }
                else
                {
                    Tool = null;
                }

                // A fresh stream pill is created for every change of stream; the
                // StreamPillViewModel setter cleans up the one it replaces.
                StreamPillViewModel = ServiceLocator.Instance.GetNewInstance<IStreamPillViewModelFactory>().Create(this);
                ResetToolPillViewModels();
                SignalStreamSelected(_Stream);
            }
            get => _Stream;
        }

        ITool _Tool;
        public ITool Tool
        {
            set
            {
                // The BeforeProcess handler is detached from the outgoing tool's database here and
                // reattached to the incoming one once the new tool is stored.
                if (_Tool != null)
                {
                    _Tool.Database.BeforeProcess -= DatabaseOnBeforeProcess;
                }

                // The manual-resize check runs only in expert mode, only for a different, non-null
                // tool, and only when its parameters are IGreenHighDetailParameters.
                if (_Tool != value && value != null && IsExpertMode && value.ParametersBase is IGreenHighDetailParameters)
                {
                    var helper = new GreenSuaResizeService(value);
                    var isValid = helper.CheckValidManualResizedImage();

                    // When the resized image check fails, the user is asked to accept a manual
                    // resize. If they decline, the new tool is not selected: either the selection
                    // is cleared or the setter returns early, depending on the check below.
                    if (!isValid)
                    {
                        var acceptManualResize = ServiceLocator.Instance.GetNewInstance<IQuestionMessageBoxService>().Show(Resources.ToolChainViewModeul_ManualResizeConfirm, string.Format(Resources.ToolChainViewModeul_ManualResizeConfirmTitle, value.Name));
                        if (acceptManualResize == false)
                        {
                            if (_Tool?.Uuid == System.Guid.Empty)
                            {
                                value = null;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }

                _Tool = value;
                RaisePropertyChanged(nameof(Tool));
                // SelectedToolPillViewModel is computed from Tool on each read, so it must be
                // announced whenever Tool changes.
                RaisePropertyChanged(nameof(SelectedToolPillViewModel));

                if (_Tool != null)
                {
                    // As with streams, a tool is remembered only when the stream holds more than
                    // one tool anywhere in its tree. Settings are saved on every non-null
                    // selection.
                    if (Stream.Tools.Descendants.Count() > 1)
                    {
                        Properties.Settings.Default.CurrentTools[Stream.Uuid] = _Tool.Uuid;
                    }
                    else if(Properties.Settings.Default.CurrentTools.ContainsKey(Stream.Uuid))
                    {
                        Properties.Settings.Default.CurrentTools.Remove(Stream.Uuid);
                    }

                    Properties.Settings.Default.Save();
                    _Tool.Database.BeforeProcess += DatabaseOnBeforeProcess;
                }

                // Check state is refreshed only after _Tool is stored, because the pills compare
                // against the current selection.
                StreamPillViewModel?.SetIsChecked();
                ForAllToolsPills(ToolPillViewModels, tpvm => tpvm.SetIsChecked());

                // The value passed may be null, either when selection was cleared or when the
                // resize prompt was declined.
                SignalToolSelected(value);
            }

            get => _Tool;
        }

        ToolChainMode _Mode;
        public ToolChainMode Mode
        {
            set
            {
                _Mode = value;
                RaisePropertyChanged(nameof(Mode));
                // IsPassive is derived from Mode, so it is announced together with it.
                RaisePropertyChanged(nameof(IsPassive));
            }

            get => _Mode;
        }

        IToolChainStreamPillViewModel _streamPillViewModel;
        public IToolChainStreamPillViewModel StreamPillViewModel
        {
            set
            {
                // The outgoing stream pill is cleaned up before the new one is stored; assigning
                // the same instance again does nothing.
                if (_streamPillViewModel != value)
                {
                    _streamPillViewModel?.Cleanup();

                    Set(ref _streamPillViewModel, value, false);
                }
            } 

            get => _streamPillViewModel;
        }

        public IEnumerable<IToolChainToolPillViewModel> ToolPillViewModels { get; private set; }

        private void ResetToolPillViewModels()
        {            
            // The old pills, including all nested children, are collected before the list is
            // replaced. They are cleaned up only after the new list has been published and
            // announced.
            var toolPillsToCleanUp = new List<IToolChainToolPillViewModel>();

            if (ToolPillViewModels != null)
            {
                ForAllToolsPills(ToolPillViewModels, tpvm =>
                {
                    toolPillsToCleanUp.Add(tpvm);
                });
            }

            // One pill is built per top-level tool of the stream. With no stream, an empty list is
            // used, so ToolPillViewModels is non-null after the first reset.
            ToolPillViewModels = Stream?.Tools.Select(t => ServiceLocator.Instance.GetNewInstance<IToolPillViewModelFactory>().Create(this, t)).ToList() ?? new List<IToolChainToolPillViewModel>();
            RaisePropertyChanged(nameof(ToolPillViewModels));
            toolPillsToCleanUp.ForEach(tpvm => tpvm.Cleanup());
        }

        public IToolChainToolPillViewModel SelectedToolPillViewModel => GetCheckedToolPillViewModel();

        bool _isStreamEditable = true;
        public bool IsStreamEditable
        {
            get => _isStreamEditable;
            set => Set(ref _isStreamEditable, value, false);
        }

        bool _isToolChainEditable = true;
        public bool IsToolChainEditable
        {
            get => _isToolChainEditable;
            set => Set(ref _isToolChainEditable, value, false);
        }

        /// <summary>
        /// The view is passive only in ToolChainMode.View; every other mode counts as active.
        /// </summary>
        public bool IsPassive => Mode == ToolChainMode.View;

        public IRelayCommand RenameStreamCommand { get; }
        private void ExecuteRenameStreamCommand() => View.FocusStreamTextBox();
        private bool CanExecuteRenameStreamCommand() => IsStreamEditable && Stream != null;

        public IRelayCommand AddStreamCommand { get; }
        private void ExecuteAddStreamCommand()
        {
            var name = Resources.Stream;

            // Name search: the base stream name is tried first, then the Stream0 format with 2, 3
            // and so on until no existing stream uses the name.
            var counter = 2;
            while (Workspace.Streams.Names.Contains(name))
            {
                name = string.Format(Resources.Stream0, counter++);
            }

            // The new stream becomes the selection through the Stream setter, which also picks its
            // tool and rebuilds the pills.
            Stream = Workspace.Streams.Add(name);
            RemoveStreamCommand.RaiseCanExecuteChanged();
            UILogManager.ActionStreamLog(Stream, UILogManager.ActionMode.StreamAdd);
        }
        private bool CanExecuteAddStreamCommand() => IsStreamEditable && Workspace != null;

        public IRelayCommand RemoveStreamCommand { get; }
        private void ExecuteRemoveStreamCommand()
        {
            var messageBoxResult = false;
            // The confirmation is shown through the dispatcher with InvokeAndBlock, so this
            // command can run off the UI thread; the answer is passed back through the captured
            // local variable.
            ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(() =>
            {
                messageBoxResult = ServiceLocator.Instance.GetNewInstance<IQuestionMessageBoxService>().Show(string.Format(Resources.StreamCommands_RemoveConfirm, Stream.Name), Resources.StreamCommands_Remove);
            });

            if (!messageBoxResult)
            {
                return;
            }

            // The stream is removed by name, then the first remaining stream is selected. Removal
            // never leaves zero streams, because CanExecute requires at least two.
            Workspace.Streams.Remove(Stream.Name);
            Stream = Workspace.Streams.FirstOrDefault();
            RemoveStreamCommand.RaiseCanExecuteChanged();
            UILogManager.ActionStreamLog(Stream, UILogManager.ActionMode.StreamRemove);
        }
        /// <summary>
        /// Removal is blocked while the stream is busy and whenever only one stream is left.
        /// </summary>
        private bool CanExecuteRemoveStreamCommand() => IsStreamEditable && Workspace != null && Stream != null && Workspace.Streams.Count > 1 && Stream.IsBusy == false;

        public IRelayCommand CloneStreamCommand { get; }
        private void ExecuteCloneStreamCommand()
        {
            // If the user answers No to the changed-parameters confirmation, nothing is cloned.
            if (DialogHelper.ConfirmChangedParametersBeforeTask(Stream, Resources.StreamCommands_Clone) == System.Windows.MessageBoxResult.No)
                return;

            // The clone first gets the stream name with the clone suffix. If that name is taken,
            // the _0Clone1 format is filled with the original name and a counter starting at 2.
            var name = Stream.Name + Resources.Clone;
            var oldName = Stream.Name;

            var counter = 2;
            while (Workspace.Streams.Names.Contains(name))
            {
                name = string.Format(Resources._0Clone1, Stream.Name, counter++);
            }

            // The clone becomes the selected stream, and the log entry records the name it was
            // cloned from.
            Stream = Stream.Clone(name);
            RemoveStreamCommand.RaiseCanExecuteChanged();
            UILogManager.ActionStreamLog(Stream, UILogManager.ActionMode.StreamClone, oldName);
        }
        private bool CanExecuteCloneStreamCommand() => IsStreamEditable && Stream != null;

        public IRelayCommand EditDeploymentTargetCommand { get; }
        private void ExecuteEditDeploymentTargetCommand()
        {
            var viewModel = ServiceLocator.Instance.GetNewInstance<IEditDeploymentTargetViewModel>();
            // The dialog offers PC as its only target, preselected with the workspace's current
            // target.
            viewModel.AvailableDeploymentTargets = new List<DeploymentTarget> { DeploymentTarget.PC };
            viewModel.SelectedDeploymentTarget = Workspace.Parameters.DeploymentTarget;
            viewModel.Message = Resources.WorkspaceCommands_SelectDeploymentTarget;

            var dialogService = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
            dialogService.DataContext = viewModel;
            dialogService.Title = Resources.WorkspaceCommands_EditDeploymentTarget;
            var dialogResult = dialogService.ShowDialog();

            // A cancelled dialog or a null result both leave the workspace unchanged.
            if (dialogResult != true)
            {
                return;
            }

            // Image compatibility is checked first and aborts the change outright. A workspace
            // that is itself incompatible can still be converted with MakeTargetCompatible after a
            // Yes answer.
            if (viewModel.SelectedDeploymentTarget != Workspace.Parameters.DeploymentTarget)
            {
                if (!Workspace.AreAllImagesCompatibleWithDeploymentTarget(viewModel.SelectedDeploymentTarget))
                {
                    ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(Resources.ToolChain_FailedToConvertWorkspace + "\n\n" + Resources.Generic_OneOrMoreImagesAreIncompatible, Resources.Generic_ConvertingWorkspace);
                    return;
                }

                if (!Workspace.IsCompatibleWithDeploymentTarget(viewModel.SelectedDeploymentTarget))
                {
                    var messageBoxResult = ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(Resources.ToolChain_ToMakeYourWorkspaceCompatible + "\n\n" + Resources.Generic_AreYouSureYouWantToContinue, Resources.Generic_ConvertingWorkspace, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation);
                    if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                    {
                        Workspace.MakeTargetCompatible(viewModel.SelectedDeploymentTarget);
                    }
                    else
                    {
                        return;
                    }
                }

                // The target is changed only after both checks pass. The settings are saved
                // whether or not the target changed.
                Workspace.Parameters.DeploymentTarget = viewModel.SelectedDeploymentTarget;
            }

            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Editing the deployment target is disabled while the workspace is busy.
        /// </summary>
        private bool CanExecuteEditDeploymentTargetCommand() => Workspace != null && !Workspace.IsBusy;

        private void SignalToolSelected(ITool tool)
        {
            ToolSelected?.Invoke(tool);
        }

        private void SignalStreamSelected(IStream stream)
        {
            StreamSelected?.Invoke(stream);
        }

        private void StreamChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            try
            {
                // Only a Reset action rebuilds the pills and re-checks the selection. Any other
                // action throws, the empty catch absorbs it, and nothing else runs for that
                // change.
                if (args.Action == NotifyCollectionChangedAction.Reset)
                {
                    ResetToolPillViewModels();
                }
                else
                {
                    throw new InvalidArgumentException("This case isn't handled yet!");
                }

                // If the selected tool is gone from the tree, selection falls back to its parent
                // or, without one, to the first top-level tool of its own stream. Otherwise only
                // the checked pill is re-announced.
                if (Tool != null && Stream.Tools.Descendants.All(t => t != Tool))
                {
                    Tool = Tool.Parent ?? Tool.Stream.Tools.FirstOrDefault();
                }
                else
                {
                    RaisePropertyChanged(nameof(SelectedToolPillViewModel));
                }
            }
            catch { }
        }

        private void WorkspaceChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            try
            {
                // The selection is replaced only when it is null or when the selected stream has
                // left the collection; any other change to the collection keeps the current
                // stream.
                if (Stream == null || Workspace.Streams.All(s => s != Stream))
                {
                    Stream = Workspace.Streams.FirstOrDefault();
                }
            }
            catch { }
        }

        private void DatabaseOnBeforeProcess(IEnumerable<ViewKey> viewsToBeProcessed)
        {
            try
            {
            }
            catch (System.Exception ex)
            {
                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(() =>
                {
                    ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(Resources.ToolChainViewModel_BeforeProcessHandlerThrewAnException, ex.GetType().Name);
                });
            }
        }

        /// <summary>
        /// Searches the whole pill tree, children included, and returns the first pill for which
        /// the condition holds.
        /// </summary>
        public IToolChainToolPillViewModel GetToolPillViewModel(System.Func<IToolChainToolPillViewModel, bool> condition)
        {
            return GetToolPillMatchingCondition(ToolPillViewModels, condition);
        }

        private IToolChainToolPillViewModel GetCheckedToolPillViewModel()
        {
            return GetToolPillMatchingCondition(ToolPillViewModels, tpvm => tpvm.Tool == Tool);
        }

        /// <summary>
        /// Depth-first, pre-order search: each pill is tested before its children, and the first
        /// match ends the walk. A null list at any level yields null.
        /// </summary>
        private static IToolChainToolPillViewModel GetToolPillMatchingCondition(IEnumerable<IToolChainToolPillViewModel> viewModelList, System.Func<IToolChainToolPillViewModel, bool> condition)
        {
            if (viewModelList == null)
            {
                return null;
            }

            foreach (var toolPill in viewModelList)
            {
                if (condition(toolPill))
                {
                    return toolPill;
                }
                
                var resultInChildren = GetToolPillMatchingCondition(toolPill.Children, condition);

                if (resultInChildren != null)
                {
                    return resultInChildren;
                }
            }

            return null;
        }
        /// <summary>
        /// Applies the action to every pill in pre-order, parents before children; a null list is
        /// skipped.
        /// </summary>
        private static void ForAllToolsPills(IEnumerable<IToolChainToolPillViewModel> viewModelList, System.Action<IToolChainToolPillViewModel> action)
        {
            if (viewModelList == null)
            {
                return;
            }

            foreach (var toolPill in viewModelList)
            {
                action(toolPill);
                ForAllToolsPills(toolPill.Children, action);
            }
        }
    }
}
