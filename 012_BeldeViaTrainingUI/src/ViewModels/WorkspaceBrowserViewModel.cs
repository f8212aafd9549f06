/*
 * Backs a WPF workspace browser: it mirrors the control's workspace collection as item view
 * models, tracks which workspace is current, and exposes lazily built relay commands that create,
 * import, export, version, close, delete and share workspaces. The Control setter hooks the
 * collection's change event, and every change rebuilds WorkspaceList and restores the selection to
 * the item of CurrentWorkspace. The CurrentWorkspace setter opens, locks and unlocks workspaces,
 * moves the Version.Changed subscription to Update and raises WorkspaceSelected. Long operations
 * add a StatusBarItem holding a ProgressControl to StatusItemContainer, do their work inside that
 * control's delegate, report failures through View, and remove the item through the IDispatcher.
 * View, Control and StatusItemContainer have to be set before commands run, because the command
 * methods use them without null checks.
 */
namespace BeldeVia.Training.UI.ViewModels
{
	using System.Collections.Specialized;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Windows;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;

	using GalaSoft.MvvmLight.Messaging;

	using Clipboard = System.Windows.Clipboard;
	using MessageBoxButton = System.Windows.MessageBoxButton;
	using MessageBoxImage = System.Windows.MessageBoxImage;
	using MessageBoxResult = System.Windows.MessageBoxResult;
	using Path = System.IO.Path;

	using Microsoft.Win32;

	using BeldeVia.Common.Utilities;
	using static BeldeVia.Training.UI.ToolParameters;
	using BeldeVia.UI;
	using BeldeVia.UI.ViewModels;
	using Panel = System.Windows.Controls.Panel;
	using BeldeVia.UI.Properties;

    public class WorkspaceBrowserViewModel : ViewModelBase, IWorkspaceBrowserViewModel
    {
        #region Internal members

        /// <summary>
        /// Backing field for Control. OnWorkspaceListChanged reads it directly and leaves
        /// WorkspaceList empty while it is null.
        /// </summary>
        private IControl _Control;

        /// <summary>
        /// Holds one item view model per workspace, in the order of Control.Workspaces.
        /// OnWorkspaceListChanged replaces the whole content each time and never edits single
        /// entries.
        /// </summary>
        public ObservableCollection<IWorkspaceItemViewModel> WorkspaceList { get; } = new ObservableCollection<IWorkspaceItemViewModel>();

        /// <summary>
        /// Ignores the event arguments and rebuilds from scratch. Cleanup is called on every old
        /// item, the list is cleared, and one new item is made per workspace of the current
        /// control. A Reset, an Add or a Remove therefore all lead to the same full rebuild.
        /// </summary>
        public void OnWorkspaceListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var workspaceItemViewModel in WorkspaceList)
            {
                workspaceItemViewModel.Cleanup();
            }
            WorkspaceList.Clear();

            if (_Control != null)
            foreach (var workspace in _Control.Workspaces)
            {
                // A new factory instance is taken from the service locator for each workspace.
                // Every item gets this view model as its parent, so item commands can call back
                // into it.
                WorkspaceList.Add(ServiceLocator.Instance
                    .GetNewInstance<IWorkspaceItemViewModelFactory>()
                    .Create(this, workspace));
            }

            // Selects the item whose Workspace is CurrentWorkspace. If no item matches, for
            // example when CurrentWorkspace is null, the previous selection is kept, even though
            // that object is no longer in the list. SingleOrDefault throws if two items wrap the
            // same workspace.
            SelectedWorkspaceItemViewModel = WorkspaceList.SingleOrDefault(wivm => wivm.Workspace == CurrentWorkspace) ?? SelectedWorkspaceItemViewModel;
        }

        /// <summary>
        /// Backing field for SelectedWorkspaceItemViewModel. It is written only through Set, so
        /// PropertyChanged fires only when the reference actually changes.
        /// </summary>
        private IWorkspaceItemViewModel _SelectedWorkspaceItemViewModel;

        public IWorkspaceItemViewModel SelectedWorkspaceItemViewModel
        {
            get
            {
                return _SelectedWorkspaceItemViewModel;
            }
            set
            {
                Set(ref _SelectedWorkspaceItemViewModel, value);
            }
        }

        /// <summary>
        /// Assigned only inside the CurrentWorkspace setter. That setter keeps the workspace lock
        /// and the Version.Changed subscription in step with this field.
        /// </summary>
        private IWorkspace _CurrentWorkspace;

        public IWorkspace CurrentWorkspace
        {
            get
            {
                return _CurrentWorkspace;
            }
            set
            {
                // A workspace that is not open is opened first; if the user cancels or opening
                // throws, the setter returns with the old workspace still current and still
                // attached to its Version.Changed event.
                if (value != null && !value.IsOpen && !OpenWorkspace(value))
                {
                    return;
                }

                // Lock handling runs only when a different workspace is assigned. Reassigning the
                // same workspace keeps its lock and goes straight on to re-subscribing and
                // re-notifying.
                if (value != _CurrentWorkspace)
                {
                    // The new workspace is locked before the old one is unlocked. If TryLock
                    // fails, the old workspace stays current and keeps its lock, and nothing else
                    // in the setter runs.
                    if (value != null && !value.TryLock())
                    {
                        View.ShowMessageBox(Resources.WorkspaceLockedError,
                            Resources.WorkspaceLockedHeader,
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                        return;
                    }

                    _CurrentWorkspace?.Unlock();
                }

                // Detach from the old workspace's version events just before the assignment, so
                // Update is never subscribed twice when the same workspace is assigned again (as
                // the revert command does to force a reload).
                if (_CurrentWorkspace != null)
                {
                    _CurrentWorkspace.Version.Changed -= Update;
                }

                // Assigning null is allowed. In that case no subscription is made, and listeners
                // and the image cache get null or an empty name.
                _CurrentWorkspace = value;

                if (_CurrentWorkspace != null)
                {
                    _CurrentWorkspace.Version.Changed += Update;
                }

                // Handlers receive the new workspace, or null when it was cleared. They are called
                // before the image cache name and PropertyChanged are updated.
                WorkspaceSelected?.Invoke(_CurrentWorkspace);

                if (ImageCache != null)
                {
                    // The cache exists only for a BeldeVia.Control. A cleared workspace is passed
                    // to it as an empty name rather than null.
                    ImageCache.CurrentWorkspace = _CurrentWorkspace?.UniqueName ?? "";
                }

                RaisePropertyChanged(nameof(CurrentWorkspace));
            }
        }

        /// <summary>
        /// Set by the view. Every long command adds its progress item here and removes it when
        /// done. IsBusy below counts these items, and with no container set it compares null with
        /// 0, which yields false.
        /// </summary>
        public System.Windows.Controls.ItemCollection StatusItemContainer { get; set; }
        // A long operation (import, revert, clone, ...) shows its progress item while it runs.
        public bool IsBusy => StatusItemContainer?.Count > 0;
        /// <summary>
        /// Pre-filled address for the export-to-service dialog. The setter below stores whatever
        /// the dialog returns.
        /// </summary>
        private string defaultServerAddress = "http://localhost:8080";

        public string DefaultServerAddress
        {
          get => defaultServerAddress;
          // Removes exactly one trailing slash, so "abc/" becomes "abc" and "abc//" becomes
          // "abc/". A value with no trailing slash is stored unchanged.
          set
          {
            defaultServerAddress = value;
            if (defaultServerAddress.LastOrDefault() == '/')
              defaultServerAddress = defaultServerAddress.Substring(0, defaultServerAddress.Length - 1);
          }
        }

        /// <summary>
        /// One of the conditions CanExecuteExportRuntimeWorkspaceToServiceCommand tests. Nothing in
        /// this class sets it.
        /// </summary>
        public bool IsRemoteLicensed { get; set; }

        private string _Filter = "";

        /// <summary>
        /// Text that the view uses to filter the workspace list.
        /// </summary>
        public string Filter
        {
          get => _Filter;
          set
          {
            // Set returns true only when the text really changed. Only then is the view's items
            // source refreshed and its columns resized, so typing the same value again costs
            // nothing.
            if (Set(ref _Filter, value))
            {
              View.RefreshItemsSourceCollection();
              View.AutoSizeColumns();
            }
          }
        }

        #endregion

        #region IWorkspaceBrowser

        /// <summary>
        /// Each command is wrapped in a Lazy, so its RelayCommand is built on the first read of the
        /// matching property, not here. New, Refresh and Import take no parameter. Every other
        /// command is a RelayCommand&lt;IWorkspace&gt; paired with its CanExecute method, which
        /// receives the workspace the command is bound to.
        /// </summary>
        public WorkspaceBrowserViewModel() : base(false)
        {
            #region Commands

            _NewWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteNewWorkspaceCommand, Resources.Generic_New));
            _RefreshWorkspacesCommand = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteRefreshWorkspacesCommand, Resources.Generic_Refresh));
            _ImportWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteImportWorkspaceCommand, Resources.Generic_Import));
            _ExportWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteExportWorkspaceCommand, CanExecuteExportWorkspaceCommand,
                Resources.Generic_Export, true));
            _CreateRuntimeWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteCreateRuntimeWorkspaceCommand, CanExecuteCreateRuntimeWorkspaceCommand,
                Resources.Workspace_CreateRuntime, true));
            _ExportRuntimeWorkspaceToServiceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteExportRuntimeWorkspaceToServiceCommand, CanExecuteExportRuntimeWorkspaceToServiceCommand,
                Resources.Workspace_ExportRuntimeToService, true));
            _OpenWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteOpenWorkspaceCommand, CanExecuteOpenWorkspaceCommand,
                Resources.Generic_Open, true));
            _RevertWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteRevertWorkspaceCommand, CanExecuteRevertWorkspaceCommand,
                Resources.Workspace_Revert, true));
            _SaveWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteSaveWorkspaceCommand, CanExecuteSaveWorkspaceCommand,
                Resources.Generic_Save, true));
            _CloneWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteCloneWorkspaceCommand, CanExecuteCloneWorkspaceCommand,
                Resources.Generic_Clone, true));
            _SaveNewVersionWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteSaveNewVersionWorkspaceCommand, CanExecuteSaveNewVersionWorkspaceCommand,
                Resources.Workspace_SaveNewVersion, true));
            _RevertToVersionWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteRevertToVersionWorkspaceCommand, CanExecuteRevertToVersionWorkspaceCommand,
                Resources.Workspace_RevertToVersion, true));
            _DeleteVersionWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteDeleteVersionWorkspaceCommand, CanExecuteDeleteVersionWorkspaceCommand,
                Resources.Workspace_DeleteVersion, true));
            _CloseWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteCloseWorkspaceCommand, CanExecuteCloseWorkspaceCommand,
                Resources.Generic_Close, true));
            _DeleteWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteDeleteWorkspaceCommand, CanExecuteDeleteWorkspaceCommand,
                Resources.Generic_Delete, true));
            _ShareWorkspaceWithUserCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteShareWorkspaceWithUserCommand, CanExecuteShareWorkspaceWithUserCommand,
                Resources.WorkspaceCommands_ShareWorkspace, true));
            _RevokeUsersAccessToWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteRevokeUsersAccessToWorkspaceCommand, CanExecuteRevokeUsersAccessToWorkspaceCommand,
                Resources.WorkspaceCommands_RevokeAccessToWorkspace, true));
            _ShareWorkspaceWithGroupCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteShareWorkspaceWithGroupCommand, CanExecuteShareWorkspaceWithGroupCommand,
                Resources.WorkspaceCommands_ShareWorkspaceWithGroup, true));
            _RevokeGroupsAccessToWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(ExecuteRevokeGroupsAccessToWorkspaceCommand, CanExecuteRevokeGroupsAccessToWorkspaceCommand,
                Resources.WorkspaceCommands_RevokeGroupsAccessToWorkspace, true));
            _ShowCollaboratorsWorkspaceCommand = new Lazy<IRelayCommand>(() => new RelayCommand<IWorkspace>(
                ExecuteShowCollaboratorsWorkspaceCommand, CanExecuteShowCollaboratorsWorkspaceCommand,
                Resources.WorkspaceCommands_ShowCollaborators, true));

            #endregion
        }

        /// <summary>
        /// Raised by the CurrentWorkspace setter and, through the dispatcher, by Update whenever
        /// the current workspace's version changes.
        /// </summary>
        public event WorkspaceSelectedHandler WorkspaceSelected;

        public IControl Control
        {
            get
            {
                return _Control;
            }
            set
            {
                var oldControl = _Control;
                // Set returns false when the same control is assigned again, and then
                // subscriptions and the list are left untouched.
                if (Set(ref _Control, value))
                {
                    // The pattern match skips a workspace collection that does not raise change
                    // events. Such a collection is listed once, here, and later only when Control
                    // changes again.
                    if (oldControl?.Workspaces is INotifyCollectionChanged workspacesChanged)
                    {
                        workspacesChanged.CollectionChanged -= OnWorkspaceListChanged;
                    }

                    if (_Control?.Workspaces is INotifyCollectionChanged workspacesChanged2)
                    {
                        workspacesChanged2.CollectionChanged += OnWorkspaceListChanged;
                    }

                    // A synthetic Reset builds the list for the new control right away, without
                    // waiting for the collection to change. With a null control this just empties
                    // the list.
                    OnWorkspaceListChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        /// <summary>
        /// Used for every message box, for column auto-sizing and for refreshing the filtered list.
        /// Almost every command calls it without a null check.
        /// </summary>
        public IWorkspaceBrowser View { get; set; }

        /// <summary>
        /// Null when the control is not a BeldeVia.Control, so every use of the image cache has to
        /// cope with there being none.
        /// </summary>
        private IImageCache ImageCache => (Control as BeldeVia.Control)?.ImageCache;

        /// <summary>
        /// Does the actual upload for ExportRuntimeWorkspaceToServiceCommand. That command stays
        /// disabled while this is null.
        /// </summary>
        public ExportToServiceDelegate ExportToService { get; set; }

        #region Command NewWorkspaceCommand

        /// <summary>
        /// Lazy holder created in the constructor; the same pattern is used for every command field
        /// below.
        /// </summary>
        private Lazy<IRelayCommand> _NewWorkspaceCommand;

        public IRelayCommand NewWorkspaceCommand => _NewWorkspaceCommand.Value;

        /// <summary>
        /// Asks for a name in a dialog and rejects a name already in use. It then adds the
        /// workspace, gives it one stream named by Resources.Default, saves it and makes it
        /// current.
        /// </summary>
        public void ExecuteNewWorkspaceCommand()
        {
            var data = new QueryNameData
            {
                Prompt = Resources.WorkspaceBrowser_EnterAName,
                Name = ""
            };
            var dialog = new Dialog
            {
                Title = Resources.WorkspaceCommands_New,
                DataContext = data
            };
            // ShowDialog returns a nullable bool, so only an explicit false cancels. A null result
            // continues with the name as entered.
            if (dialog.ShowDialog() == false)
            {
                return;
            }

            // Surrounding whitespace is dropped before the duplicate check, so " Plant " is
            // checked and created as "Plant". The comparison ignores case, so "plant" counts as
            // taken too.
            var workspaceName = data.Name.Trim();
            if (Control.Workspaces.Names.Contains(workspaceName, StringComparer.InvariantCultureIgnoreCase))
            {
                View.ShowMessageBox(string.Format(Resources.WorkspaceCommands_NameAlreadyExist, workspaceName), Resources.WorkspaceCommands_AddingWorkspace, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // By calling View.AutoSizeColumns(); before adding the Inspect Stream we avoid that the label of the tools is cut.
            var newWorkspace = Control.Workspaces.Add(workspaceName);
            View.AutoSizeColumns();

            // Add a default stream and save it (so it can be seen in the explorer)
            newWorkspace.Streams.Add(Resources.Default);
            newWorkspace.Save();

            // Going through the setter opens the workspace if needed, locks it, subscribes Update
            // to its version changes and raises WorkspaceSelected.
            CurrentWorkspace = newWorkspace;
        }

        #endregion

        #region Command RefreshWorkspacesCommand

        private Lazy<IRelayCommand> _RefreshWorkspacesCommand;

        public IRelayCommand RefreshWorkspacesCommand => _RefreshWorkspacesCommand.Value;

        /// <summary>
        /// Only asks the collection to refresh itself. WorkspaceList is rebuilt when the collection
        /// raises its change event.
        /// </summary>
        public void ExecuteRefreshWorkspacesCommand()
        {
            Control.Workspaces.Refresh();
        }
        #endregion

        #region Command ImportWorkspaceCommand

        private Lazy<IRelayCommand> _ImportWorkspaceCommand;

        public IRelayCommand ImportWorkspaceCommand => _ImportWorkspaceCommand.Value;

        /// <summary>
        /// Lets the user pick a workspace archive, with a fallback filter for all files, and hands
        /// the chosen path to ImportWorkspaceFromFile.
        /// </summary>
        public void ExecuteImportWorkspaceCommand()
        {
            var selectFileDialog = new DefaultOpenFileDialog
            {
                Title = Resources.WorkspaceCommands_Import,
                Filter = $"{Resources.Generic_WorkspaceArchive}|*.vwsa|{Resources.AllFiles}|*.*"
            };

            // This is the Windows Forms dialog, so its result is compared with DialogResult.OK
            // rather than a nullable bool.
            if (selectFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ImportWorkspaceFromFile(selectFileDialog.FileName);
            }
        }

        #endregion

        #region Command ExportWorkspaceCommand

        private Lazy<IRelayCommand> _ExportWorkspaceCommand;

        public IRelayCommand ExportWorkspaceCommand => _ExportWorkspaceCommand.Value;

        /// <summary>
        /// Writes an exported archive of the workspace to path and shows progress in the status
        /// bar. The ProgressControl delegate exports into a stream, copies it to the file in
        /// buffer-sized pieces, reports each piece as progress, and finally removes the status
        /// item.
        /// </summary>
        public void ExportWorkspace(IWorkspace workspace, string path)
        {
            var progressItem = new StatusBarItem();

            StatusItemContainer.Add(progressItem);

            progressItem.Content = new ProgressControl((progressControl) =>
            {
                progressControl.Description = string.Format(Resources.WorkspaceCommands_Exporting, workspace.DisplayName);

                try
                {
                    // The Length of the returned stream becomes the progress target, so Position
                    // and TargetLength are both byte counts.
                    var stream = workspace.Export(true);

                    progressControl.Description = string.Format(Resources.WorkspaceCommands_Transfering, workspace.DisplayName);
                    progressControl.TargetLength = stream.Length;
                    progressControl.Unit = "MB";

                    var buffer = new byte[5242880]; // copy at most 5MB at a time so we don't lock up the calling thread
                    var totalLength = stream.Length;
                    var totalBytesRead = (long)0;

                    // FileMode.Create replaces any existing file at path. The using block closes
                    // the file even when a read or write throws.
                    using (var output = new FileStream(path, FileMode.Create))
                    {
                        int bytesRead;
                        // Read returns the number of bytes copied, at most the buffer size, and 0
                        // at the end of the stream. A 12 MiB stream is therefore written as 5, 5
                        // and 2 MiB, with Position reported as 5, 10 and 12 MiB.
                        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, bytesRead);
                            totalBytesRead = totalBytesRead + bytesRead;
                            progressControl.Position = totalBytesRead;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every exception, from the export or from the file, is shown the same way.
                    // The status item is removed afterwards in either case.
                    View.ShowMessageBox(ex.Message, Resources.WorkspaceCommands_Export, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                // The removal goes through the IDispatcher instead of touching the status
                // container directly from inside the progress delegate.
                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() => StatusItemContainer.Remove(progressItem));
            });
        }

        /// <summary>
        /// The two confirmations short-circuit: the changed-parameters question is only asked when
        /// the copy question did not return Abort. Answering Abort or No ends the command before
        /// any file is chosen.
        /// </summary>
        public void ExecuteExportWorkspaceCommand(IWorkspace workspace)
        {
            if (DialogHelper.ConfirmBeforeCopy(workspace, Resources.WorkspaceCommands_Export) == DialogHelper.Status.Abort ||
                DialogHelper.ConfirmChangedParametersBeforeTask(workspace, Resources.WorkspaceCommands_Export) == MessageBoxResult.No)
            {
                return;
            }

            var saveFileDialog = new SaveFileDialog
            {
                Title = Resources.WorkspaceCommands_Export,
                Filter = $"{Resources.Generic_WorkspaceArchive}|*.vwsa",
                FileName = workspace.DisplayName
            };

            // The Microsoft.Win32 dialog returns a nullable bool, and only true starts the export.
            // The suggested file name is the workspace's display name.
            if (saveFileDialog.ShowDialog() == true)
            {
                ExportWorkspace(workspace, saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Export is offered only for an open workspace that is neither busy nor locked. Several
        /// other commands use the same condition.
        /// </summary>
        public bool CanExecuteExportWorkspaceCommand(IWorkspace workspace)
        {
            return workspace != null && workspace.IsOpen && !workspace.IsBusy && !workspace.IsLocked;
        }

        #endregion

        #region Command CreateRuntimeWorkspaceCommand

        private Lazy<IRelayCommand> _CreateRuntimeWorkspaceCommand;

        public IRelayCommand CreateRuntimeWorkspaceCommand => _CreateRuntimeWorkspaceCommand.Value;

        /// <summary>
        /// Same flow as ExportWorkspace, except that the stream comes from ExportRuntimeWorkspace
        /// and the columns are resized once the status item is gone.
        /// </summary>
        public void CreateRuntimeWorkspace(IWorkspace workspace, string path)
        {
            var progressItem = new StatusBarItem();

            StatusItemContainer.Add(progressItem);

            progressItem.Content = new ProgressControl((progressControl) =>
            {
                progressControl.Description = string.Format(Resources.WorkspaceCommands_ExportingRuntimeWorkspace, workspace.DisplayName);

                try
                {
                    var stream = workspace.ExportRuntimeWorkspace();

                    progressControl.Description = string.Format(Resources.WorkspaceCommands_Transfering, workspace.DisplayName);

                    var buffer = new byte[5242880]; // copy at most 5MB at a time so we don't lock up the calling thread
                    var totalLength = stream.Length;
                    var totalBytesRead = (long)0;
                    progressControl.TargetLength = totalLength;
                    progressControl.Unit = "MB";

                    using (var output = new FileStream(path, FileMode.Create))
                    {
                        int bytesRead;

                        // Same piecewise copy as in ExportWorkspace: each read of up to 5 MiB is
                        // written and added to the reported Position.
                        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, bytesRead);
                            totalBytesRead = totalBytesRead + bytesRead;
                            progressControl.Position = totalBytesRead;
                        }
                    }
                }
                catch (Exception ex)
                {
                    View.ShowMessageBox(ex.Message, Resources.WorkspaceCommands_ExportRuntimeWorkspace, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() => {
                    StatusItemContainer.Remove(progressItem);
                    View.AutoSizeColumns();
                });
            });
        }

        /// <summary>
        /// Returns true for a ready workspace. Otherwise it names the first tool that is not ready,
        /// together with its stream, in an error box and returns false, so the caller never shows
        /// the save dialog.
        /// </summary>
        public bool CheckCreateRuntimeWorkspace(IWorkspace workspace)
        {
            if (!workspace.IsReady)
            {
                // The lambda runs at once. It walks the streams in order and, inside each, all
                // descendant tools, and returns the first tool whose status is not ready.
                var tool = new Func<ITool>( () =>
                {
                    foreach (var s in workspace.Streams)
                    {
                        foreach (var t in s.Tools.Descendants)
                        {
                            if (!t.Status.IsReady)
                                return t;
                        }
                    }
                    // Reached when the workspace is not ready but every tool is. Neither this
                    // method nor ExecuteCreateRuntimeWorkspaceCommand catches the exception.
                    throw new BeldeVia.Exception(Resources.CannotExportAWorkspaceWithAnEmptyStream);
                }).Invoke();

                string err = string.Format(
                    Resources.CannotExportRuntimeWorkspaceTool0InStream,
                    tool.Name,
                    tool.Stream.Name);

                View.ShowMessageBox(err, Resources.WorkspaceCommands_ExportRuntimeWorkspace, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the readiness check first, so an unready workspace never gets as far as the save
        /// dialog.
        /// </summary>
        public void ExecuteCreateRuntimeWorkspaceCommand(IWorkspace workspace)
        {
            if (!CheckCreateRuntimeWorkspace(workspace))
                return;

            var saveFileDialog = new SaveFileDialog
            {
                Title = Resources.WorkspaceCommands_ExportRuntimeWorkspace,
                Filter = $"{Resources.Generic_RuntimeWorkspace}|*.vrws",
                FileName = workspace.DisplayName
            };

            // Only an explicit true from the dialog writes the runtime file; the suggested file
            // name is the workspace's display name.
            if (saveFileDialog.ShowDialog() == true)
            {
                CreateRuntimeWorkspace(workspace, saveFileDialog.FileName);
            }
        }

        public bool CanExecuteCreateRuntimeWorkspaceCommand(IWorkspace workspace)
        {
            return workspace != null && workspace.IsOpen && !workspace.IsBusy && !workspace.IsLocked;
        }

        #endregion

        #region Command ExportRuntimeWorkspaceToServiceCommand

        private Lazy<IRelayCommand> _ExportRuntimeWorkspaceToServiceCommand;

        public IRelayCommand ExportRuntimeWorkspaceToServiceCommand => _ExportRuntimeWorkspaceToServiceCommand.Value;

        /// <summary>
        /// Asks for the service address, pre-filled from DefaultServerAddress, and for the name the
        /// workspace gets on the service, pre-filled with its display name. It then calls
        /// ExportToService directly, with no progress item.
        /// </summary>
        public void ExecuteExportRuntimeWorkspaceToServiceCommand(IWorkspace workspace)
        {
            var data = new ExportToServiceData
            {
                PromptAddress = Resources.WorkspaceBrowser_RuntimeServiceAddress,
                NameAddress = DefaultServerAddress,

                PromptWorkspace = Resources.Workspace_Name,
                NameWorkspace = workspace.DisplayName
            };
            var dialog = new Dialog
            {
                Title = Resources.Workspace_ExportRuntimeToService,
                DataContext = data
            };
            if (dialog.ShowDialog() == false)
            {
                return;
            }

            // The address is stored before the upload, so the next dialog offers it even if the
            // upload fails. The setter drops one trailing slash, and that trimmed value is what
            // gets passed on.
            DefaultServerAddress = data.NameAddress;

            try
            {
                // The delegate runs synchronously inside this method. Any exception it throws is
                // shown in a message box with the export-to-service title.
                ExportToService.Invoke(
                    workspace,
                    DefaultServerAddress,
                    data.NameWorkspace);
            }
            catch (Exception ex)
            {
                View.ShowMessageBox(ex.Message, Resources.Workspace_ExportRuntimeToService, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Unlike most commands here, it does not test IsOpen or IsBusy. Instead it needs the
        /// license flag, a delegate, an unlocked workspace and IsReady.
        /// </summary>
        public bool CanExecuteExportRuntimeWorkspaceToServiceCommand(IWorkspace workspace)
        {
            return workspace != null && IsRemoteLicensed && ExportToService != null && !workspace.IsLocked && workspace.IsReady;
        }

        #endregion

        #region Command OpenWorkspaceCommand

        private Lazy<IRelayCommand> _OpenWorkspaceCommand;

        public IRelayCommand OpenWorkspaceCommand => _OpenWorkspaceCommand.Value;

        public void ExecuteOpenWorkspaceCommand(IWorkspace workspace)
        {
            // Opens the workspace without making it current. The true or false result is dropped,
            // and a failure has already been reported inside OpenWorkspace.
            OpenWorkspace(workspace);
        }

        public bool CanExecuteOpenWorkspaceCommand(IWorkspace workspace)
        {
            // Offered only for a closed workspace, so it is disabled again once the workspace is
            // open.
            return workspace != null && !workspace.IsOpen;
        }

        #endregion

        #region Command RevertWorkspaceCommand

        private Lazy<IRelayCommand> _RevertWorkspaceCommand;

        public IRelayCommand RevertWorkspaceCommand => _RevertWorkspaceCommand.Value;

        /// <summary>
        /// Confirms with the user, then reverts inside a progress item by assigning Version.Current
        /// its own value. If the workspace is still current afterwards, it is assigned to
        /// CurrentWorkspace again.
        /// </summary>
        public void ExecuteRevertWorkspaceCommand(IWorkspace workspace)
        {
            // The matching list item holds a fresh RenameWorkspaceViewModel only while the
            // question is on screen. It is reset to null before the answer is checked, whatever
            // the answer.
            var item = WorkspaceList.FirstOrDefault(wivm => wivm.Workspace == workspace);
            if (item != null)
                item.RenameWorkspace = new RenameWorkspaceViewModel();
            MessageBoxResult viewResult = View.ShowMessageBox(
                string.Format(Resources.WorkspaceCommands_RevertConfirm, workspace.DisplayName),
                Resources.WorkspaceCommands_Revert,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            if (item != null)
                item.RenameWorkspace = null;

            // With YesNo buttons only No stops here; any other result goes on to revert.
            if (viewResult == MessageBoxResult.No)
            {
                return;
            }

            var progressItem = new StatusBarItem();
            StatusItemContainer.Add(progressItem);
            progressItem.Content = new ProgressControl((progressControl) =>
            {
                progressControl.Description = string.Format(Resources.WorkspaceCommands_Reverting, workspace.DisplayName);

                try
                {
                    // Only BeldeVia exceptions are shown; any other exception is not caught here,
                    // though the finally block still removes the status item.
                    workspace.Version.Current = workspace.Version.Current;
                }
                catch (BeldeVia.Exception ex)
                {
                    View.ShowMessageBox(ex.Message, Resources.WorkspaceCommands_Revert, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                finally
                {
                    // The current-workspace check runs on the dispatcher after the revert. A
                    // workspace that stopped being current in the meantime is not made current
                    // again.
                    ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
                    {
                        if (workspace == CurrentWorkspace)
                        {
                            CurrentWorkspace = workspace;
                        }
                        StatusItemContainer.Remove(progressItem);
                        View.AutoSizeColumns();
                    });
                }
            });
        }

        public bool CanExecuteRevertWorkspaceCommand(IWorkspace workspace)
        {
            // Revert needs unsaved changes, on top of the usual open, idle and unlocked condition.
            return workspace != null && workspace.IsOpen && !workspace.IsBusy && workspace.IsModified && !workspace.IsLocked;
        }

        #endregion

        #region Command SaveWorkspaceCommand

        private Lazy<IRelayCommand> _SaveWorkspaceCommand;

        public IRelayCommand SaveWorkspaceCommand => _SaveWorkspaceCommand.Value;

        /// <summary>
        /// Asks about changed parameters first, then saves inside a progress item. Only
        /// BeldeVia.Exception is reported in a message box.
        /// </summary>
        public void ExecuteSaveWorkspaceCommand(IWorkspace workspace)
        {
            if (DialogHelper.ConfirmChangedParametersBeforeTask(workspace, string.Format(Resources.WorkspaceBrowser_SaveWorkspace_Name, workspace.DisplayName)) == MessageBoxResult.No)
            {
                return;
            }

            var progressItem = new StatusBarItem();
            StatusItemContainer.Add(progressItem);

            progressItem.Content = new ProgressControl((progressControl) =>
            {
                progressControl.Description = string.Format(Resources.WorkspaceCommands_Saving, workspace.DisplayName);

                try
                {
                    workspace.Save();
                }
                catch (BeldeVia.Exception ex)
                {
                    View.ShowMessageBox(ex.Message, Resources.WorkspaceCommands_Save, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
                {
                    StatusItemContainer.Remove(progressItem);
                    View.AutoSizeColumns();
                });
            });
        }

        public bool CanExecuteSaveWorkspaceCommand(IWorkspace workspace)
        {
            // Only requires a modified workspace. Open, busy and locked states are not checked
            // here.
            return workspace != null && workspace.IsModified;
        }

        #endregion

        #region Command CloneWorkspaceCommand

        private Lazy<IRelayCommand> _CloneWorkspaceCommand;

        public IRelayCommand CloneWorkspaceCommand => _CloneWorkspaceCommand.Value;

        /// <summary>
        /// Runs the same two confirmations as export, asks for the clone's name, rejects an empty
        /// or taken name, and clones inside a progress item. CurrentWorkspace and the selection are
        /// left as they were.
        /// </summary>
        public void ExecuteCloneWorkspaceCommand(IWorkspace workspace)
        {
            if (DialogHelper.ConfirmBeforeCopy(workspace, Resources.WorkspaceCommands_Clone) == DialogHelper.Status.Abort ||
                DialogHelper.ConfirmChangedParametersBeforeTask(workspace, Resources.WorkspaceCommands_Clone) == MessageBoxResult.No)
            {
                return;
            }

            // The suggested name is the display name followed by the Resources.Clone suffix.
            var data = new QueryNameData
            {
                Prompt = Resources.WorkspaceBrowser_EnterAName,
                Name = workspace.DisplayName + Resources.Clone
            };
            var dialog = new Dialog
            {
                Title = Resources.WorkspaceCommands_Clone,
                DataContext = data
            };
            if (dialog.ShowDialog() == false)
            {
                return;
            }

            // Only a zero-length name is rejected. Unlike the new-workspace command, the name is
            // not trimmed before these checks.
            if (data.Name.Length == 0)
            {
                View.ShowMessageBox(Resources.WorkspaceCommands_EmptyNameNotAllowed, Resources.WorkspaceCommands_Cloning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // The taken-name check ignores case, as in the new-workspace command.
            if (Control.Workspaces.Names.Contains(data.Name, StringComparer.InvariantCultureIgnoreCase))
            {
                View.ShowMessageBox(string.Format(Resources.WorkspaceCommands_NameAlreadyExist, data.Name), Resources.WorkspaceCommands_Cloning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            var progressItem = new StatusBarItem();
            StatusItemContainer.Add(progressItem);
            progressItem.Content = new ProgressControl((progressControl) =>
            {
                progressControl.Description = string.Format(Resources.WorkspaceCommands_CloningProgress, workspace.DisplayName, data.Name);
                // Any exception from Clone is shown, not only BeldeVia ones, and the status item
                // is removed afterwards.
                try
                {
                    workspace.Clone(data.Name);
                }
                catch (System.Exception ex)
                {
                    View.ShowMessageBox(ex.Message, Resources.WorkspaceCommands_Clone, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
                {
                    StatusItemContainer.Remove(progressItem);
                    View.AutoSizeColumns();
                });
            });
        }

        public bool CanExecuteCloneWorkspaceCommand(IWorkspace workspace)
        {
            return workspace != null && workspace.IsOpen && !workspace.IsBusy && !workspace.IsLocked;
        }

        #endregion

        #region Command SaveNewVersionWorkspaceCommand

        private Lazy<IRelayCommand> _SaveNewVersionWorkspaceCommand;

        public IRelayCommand SaveNewVersionWorkspaceCommand => _SaveNewVersionWorkspaceCommand.Value;

        /// <summary>
        /// Creates a new version without any confirmation. Update only reaches this view model when
        /// the workspace is the current one, because only CurrentWorkspace has Update subscribed.
        /// </summary>
        public void ExecuteSaveNewVersionWorkspaceCommand(IWorkspace workspace)
        {
            var progressItem = new StatusBarItem();
            StatusItemContainer.Add(progressItem);
            progressItem.Content = new ProgressControl((progressControl) =>
            {
                progressControl.Description = string.Format(Resources.WorkspaceCommands_SavingNewVersionProgress, workspace.DisplayName);
                try
                {
                    // Version change event will be handled in Update function below.
                    workspace.Version.New();
                }
                catch (BeldeVia.Exception ex)
                {
                    View.ShowMessageBox(ex.Message, Resources.Workspace_SaveNewVersion, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                finally
                {
                    ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
                    {
                        StatusItemContainer.Remove(progressItem);
                        View.AutoSizeColumns();
                    });
                }
            });
        }

        public bool CanExecuteSaveNewVersionWorkspaceCommand(IWorkspace workspace)
        {
            return workspace != null && workspace.IsOpen && !workspace.IsBusy && !workspace.IsLocked;
        }

        #endregion

        #region Command RevertToVersionWorkspaceCommand

        private Lazy<IRelayCommand> _RevertToVersionWorkspaceCommand;

        public IRelayCommand RevertToVersionWorkspaceCommand => _RevertToVersionWorkspaceCommand.Value;

        /// <summary>
        /// Removes every version numbered above the current one, so the current version becomes the
        /// latest.
        /// </summary>
        public void ExecuteRevertToVersionWorkspaceCommand(IWorkspace workspace)
        {
            // Captured before the progress delegate starts, so the comparison uses the version
            // that was current when the command was invoked.
            var cversion = workspace.Version.Current; // we must not request the property of a Version that we are going to remove.
            var versions = workspace.Version.Available.OrderByDescending((x) => x); // delete the greatest version number first.
            var progressItem = new StatusBarItem();
            StatusItemContainer.Add(progressItem);
            progressItem.Content = new ProgressControl((progressControl) =>
            {
                progressControl.Description = string.Format(Resources.WorkspaceCommands_RevertingVersionProgress, workspace.DisplayName);

                try
                {
                    // OrderByDescending is deferred, so Available is read when this loop starts.
                    // It then buffers and sorts every number first, which means deletions inside
                    // the loop do not disturb the enumeration. With Available {1,2,3,4} and
                    // current 2, version 4 is deleted, then 3.
                    foreach (var version in versions)
                    {
                        // Versions equal to or below the captured current version are kept.
                        if (version > cversion)
                        {
                            workspace.Version.DeleteLaterVersion(version);
                        }
                    }
                }
                catch (BeldeVia.Exception ex)
                {
                    View.ShowMessageBox(ex.Message, Resources.Workspace_RevertToVersion, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                finally
                {
                    ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
                    {
                        StatusItemContainer.Remove(progressItem);
                        View.AutoSizeColumns();
                    });
                }
            });
        }

        public bool CanExecuteRevertToVersionWorkspaceCommand(IWorkspace workspace)
        {
            // Enabled only when a version above the current one exists. Max throws if Available is
            // empty.
            return workspace != null && workspace.IsOpen && !workspace.IsBusy && (workspace.Version.Current < workspace.Version.Available.Max()) && !workspace.IsLocked;
        }

        #endregion

        #region Command DeleteVersionWorkspaceCommand

        private Lazy<IRelayCommand> _DeleteVersionWorkspaceCommand;

        public IRelayCommand DeleteVersionWorkspaceCommand => _DeleteVersionWorkspaceCommand.Value;

        /// <summary>
        /// Deletes a version by calling Version.Delete with no argument and no confirmation. Only
        /// BeldeVia.Exception is reported, and the status item is removed afterwards.
        /// </summary>
        public void ExecuteDeleteVersionWorkspaceCommand(IWorkspace workspace)
        {
            var progressItem = new StatusBarItem();
            StatusItemContainer.Add(progressItem);
            progressItem.Content = new ProgressControl((progressControl) =>
            {
                progressControl.Description = string.Format(Resources.WorkspaceCommands_DeletingVersionProgress, workspace.DisplayName);

                try
                {
                    workspace.Version.Delete();
                }
                catch (BeldeVia.Exception ex)
                {
                    View.ShowMessageBox(ex.Message, Resources.Workspace_DeleteVersion, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
                {
                    StatusItemContainer.Remove(progressItem);
                    View.AutoSizeColumns();
                });
            });
        }

        public bool CanExecuteDeleteVersionWorkspaceCommand(IWorkspace workspace)
        {
            // Needs at least two available versions, so the last one can never be deleted through
            // this command.
            return workspace != null && workspace.IsOpen && workspace.Version.Available.Count > 1 && !workspace.IsBusy && !workspace.IsLocked;
        }

        #endregion

        #region Command CloseWorkspaceCommand

        private Lazy<IRelayCommand> _CloseWorkspaceCommand;

        public IRelayCommand CloseWorkspaceCommand => _CloseWorkspaceCommand.Value;

        /// <summary>
        /// A modified workspace first prompts: Yes saves synchronously, No closes without saving,
        /// and Cancel aborts. The workspace is then cleared as current if needed, announced through
        /// the messenger and closed.
        /// </summary>
        public void ExecuteCloseWorkspaceCommand(IWorkspace workspace)
        {
            if (workspace.IsModified)
            {
                MessageBoxResult viewResult = View.ShowMessageBox(
                    string.Format(Resources.WorkspaceCommands_ClosingAskSave, workspace.DisplayName),
                    Resources.WorkspaceCommands_Close,
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question);

                if (viewResult == MessageBoxResult.Yes)
                {
                    // If Save throws, nothing after it runs and the workspace stays open.
                    workspace.Save();
                }
                else if (viewResult == MessageBoxResult.Cancel)
                {
                    return;
                }
            }
            // Clearing CurrentWorkspace through the setter unlocks the workspace and detaches
            // Update before Close is called.
            if (workspace == CurrentWorkspace)
                CurrentWorkspace = null;

            // The message is sent before Close, so recipients get it while the workspace is still
            // open.
            Messenger.Default.Send(new WorkspaceEventMessage(workspace, WorkspaceEventMessage.EventType.Close));
            workspace.Close();
            // Closing can enable Open again, so that command re-queries its CanExecute.
            // OpenWorkspace does the same for the Close command.
            OpenWorkspaceCommand.RaiseCanExecuteChanged();
        }

        public bool CanExecuteCloseWorkspaceCommand(IWorkspace workspace)
        {
            return workspace != null && workspace.IsOpen && !workspace.IsBusy && !workspace.IsLocked;
        }

        #endregion

        #region Command DeleteWorkspaceCommand

        private Lazy<IRelayCommand> _DeleteWorkspaceCommand;

        public IRelayCommand DeleteWorkspaceCommand => _DeleteWorkspaceCommand.Value;

        /// <summary>
        /// Asks for confirmation, clears the workspace as current if needed, then removes it from
        /// the collection inside a progress item.
        /// </summary>
        public void ExecuteDeleteWorkspaceCommand(IWorkspace workspace)
        {
            var viewResult = View.ShowMessageBox(
                string.Format(Resources.WorkspaceCommands_DeleteConfirm, workspace.DisplayName),
                Resources.WorkspaceCommands_Delete,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            if (viewResult == MessageBoxResult.Yes)
            {
                // Cleared before the removal starts, so the lock is released and Update detached
                // before the workspace leaves the collection.
                if (CurrentWorkspace == workspace)
                    CurrentWorkspace = null;

                var progressItem = new StatusBarItem();
                StatusItemContainer.Add(progressItem);
                progressItem.Content = new ProgressControl((progressControl) =>
                {
                    progressControl.Description = string.Format(BeldeVia.UI.Properties.Resources.WorkspaceCommands_DeleteProgress, workspace.DisplayName);

                    try
                    {
                        // Removal is by UniqueName, not by display name. Any exception is shown.
                        Control.Workspaces.Remove(workspace.UniqueName);
                    }
                    catch (System.Exception ex)
                    {
                        View.ShowMessageBox(ex.Message, Resources.WorkspaceCommands_Delete, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }

                    ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
                    {
                        StatusItemContainer.Remove(progressItem);
                        View.AutoSizeColumns();
                    });
                });
            }
        }

        public bool CanExecuteDeleteWorkspaceCommand(IWorkspace workspace)
        {
            // Delete does not require the workspace to be open; it only needs one that is neither
            // busy nor locked.
            return workspace != null && !workspace.IsBusy && !workspace.IsLocked;
        }

        #endregion

        #region Command ShareWorkspaceCommand

        private Lazy<IRelayCommand> _ShareWorkspaceWithUserCommand;

        public IRelayCommand ShareWorkspaceWithUserCommand => _ShareWorkspaceWithUserCommand.Value;

        /// <summary>
        /// Asks for an email address and grants that user Read permission on the workspace,
        /// identified by its UniqueName. The text is passed exactly as typed. The success box
        /// follows only if the call returns, and an exception from it is not caught here.
        /// </summary>
        public void ExecuteShareWorkspaceWithUserCommand(IWorkspace workspace)
        {
          var data = new QueryNameData
          {
            Prompt = Resources.WorkspaceBrowser_EnterTheEmailAddressShareWorkspace,
            Name = ""
          };
          var dialog = new Dialog
          {
            Title = Resources.WorkspaceCommands_ShareWorkspace,
            DataContext = data
          };
          if (dialog.ShowDialog() == false)
          {
            return;
          }
          var name = data.Name;
          Control.LibraryAccess.ShareWorkspaceByEmail(workspace.UniqueName, name, WorkspacePermissions.Read);
          View.ShowMessageBox(string.Format(Resources.WorkspaceBrowser_WorkspaceWasSuccessfullyShared, workspace.DisplayName, name),
            Resources.WorkspaceCommands_ShareWorkspace, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public bool CanExecuteShareWorkspaceWithUserCommand(IWorkspace workspace)
        {
          return workspace != null;
        }
        #endregion

        #region Command RevokeUsersAccessToWorkspace

        private Lazy<IRelayCommand> _RevokeUsersAccessToWorkspaceCommand;

        public IRelayCommand RevokeUsersAccessToWorkspaceCommand => _RevokeUsersAccessToWorkspaceCommand.Value;

        /// <summary>
        /// Asks for an email address and removes that user's access to the workspace, identified by
        /// its UniqueName. As with sharing, the text is passed as typed and a confirmation box
        /// follows a successful call.
        /// </summary>
        public void ExecuteRevokeUsersAccessToWorkspaceCommand(IWorkspace workspace)
        {
          var data = new QueryNameData
          {
            Prompt = Resources.WorkspaceBrowser_EnterTheEmailAddressUnshareWorkspace,
            Name = ""
          };
          var dialog = new Dialog
          {
            Title = Resources.WorkspaceCommands_RevokeAccessToWorkspace,
            DataContext = data
          };
          if (dialog.ShowDialog() == false)
          {
            return;
          }
          var name = data.Name;
          Control.LibraryAccess.UnshareWorkspaceByEmail(workspace.UniqueName, name);
          View.ShowMessageBox(string.Format(Resources.WorkspaceBrowser_CanNoLongerAccessWorkspace, name, workspace.DisplayName)
            , Resources.WorkspaceCommands_RevokeAccessToWorkspace, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public bool CanExecuteRevokeUsersAccessToWorkspaceCommand(IWorkspace workspace)
        {
          return workspace != null;
        }
        #endregion

        #region Command ShareWorkspaceWithGroupCommand

        private Lazy<IRelayCommand> _ShareWorkspaceWithGroupCommand;

        public IRelayCommand ShareWorkspaceWithGroupCommand => _ShareWorkspaceWithGroupCommand.Value;

        /// <summary>
        /// Same flow as sharing with a user, but the text is treated as a group name. The group is
        /// granted Read permission.
        /// </summary>
        public void ExecuteShareWorkspaceWithGroupCommand(IWorkspace workspace)
        {
          var data = new QueryNameData
          {
            Prompt = Resources.WorkspaceBrowser_EnterTheNameOfTheGroupShareWorkspace,
            Name = ""
          };
          var dialog = new Dialog
          {
            Title = Resources.WorkspaceCommands_ShareWorkspaceWithGroup,
            DataContext = data
          };
          if (dialog.ShowDialog() == false)
          {
            return;
          }
          var name = data.Name;
          Control.LibraryAccess.ShareWorkspaceByGroupName(workspace.UniqueName, name, WorkspacePermissions.Read);
          View.ShowMessageBox(string.Format(Resources.WorkspaceBrowser_WorkspaceWasSuccessfullyShared, workspace.DisplayName, name)
            , Resources.WorkspaceCommands_ShareWorkspaceWithGroup, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public bool CanExecuteShareWorkspaceWithGroupCommand(IWorkspace workspace)
        {
          return workspace != null;
        }
        #endregion

        #region Command RevokeGroupsAccessToWorkspace

        private Lazy<IRelayCommand> _RevokeGroupsAccessToWorkspaceCommand;

        public IRelayCommand RevokeGroupsAccessToWorkspaceCommand => _RevokeGroupsAccessToWorkspaceCommand.Value;

        /// <summary>
        /// Same flow as revoking a user, but it removes the named group's access to the workspace.
        /// </summary>
        public void ExecuteRevokeGroupsAccessToWorkspaceCommand(IWorkspace workspace)
        {
          var data = new QueryNameData
          {
            Prompt = Resources.WorkspaceBrowser_EnterTheNameOfTheGroupUnshareWorkspace,
            Name = ""
          };
          var dialog = new Dialog
          {
            Title = Resources.WorkspaceCommands_RevokeGroupsAccessToWorkspace,
            DataContext = data
          };
          if (dialog.ShowDialog() == false)
          {
            return;
          }
          var name = data.Name;
          Control.LibraryAccess.UnshareWorkspaceByGroupName(workspace.UniqueName, name);
          View.ShowMessageBox(string.Format(Resources.WorkspaceBrowser_CanNoLongerAccessWorkspace, name, workspace.DisplayName)
            , Resources.WorkspaceCommands_RevokeGroupsAccessToWorkspace, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public bool CanExecuteRevokeGroupsAccessToWorkspaceCommand(IWorkspace workspace)
        {
          return workspace != null;
        }

        #endregion

        #region Command ShowCollaboratorsWorkspaceCommand

        private Lazy<IRelayCommand> _ShowCollaboratorsWorkspaceCommand;

        public IRelayCommand ShowCollaboratorsWorkspaceCommand => _ShowCollaboratorsWorkspaceCommand.Value;

        /// <summary>
        /// Fetches the recipients synchronously before the dialog opens. A new dialog service
        /// instance is used for each call, with the recipients wrapped in a
        /// WorkspaceCollaboratorsViewModel as its data context.
        /// </summary>
        public void ExecuteShowCollaboratorsWorkspaceCommand(IWorkspace workspace)
        {
          var dialogService = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
          dialogService.Title = string.Format( Resources.CollaboratorsFor0, workspace.DisplayName );
          var recipients = Control.LibraryAccess.GetWorkspaceRecipients(workspace.UniqueName);
          dialogService.DataContext = new WorkspaceCollaboratorsViewModel(recipients);
          dialogService.ShowDialog();
        }

        public bool CanExecuteShowCollaboratorsWorkspaceCommand(IWorkspace workspace)
        {
          return workspace != null;
        }

        #endregion

        #endregion

        #region helper functions

        /// <summary>
        /// Imports an archive under a workspace name taken from the file name, for example "Plant"
        /// for "Plant.vwsa". A taken name is rejected. Otherwise the file is opened and passed to
        /// Workspaces.Add inside a progress item, while a separate thread reports how far the
        /// stream has been read.
        /// </summary>
        public void ImportWorkspaceFromFile(String fileName)
        {
            string uniqueName = Path.GetFileNameWithoutExtension(fileName);
            // This uses Contains without a comparer, so the check is case-sensitive, unlike the
            // case-insensitive checks of the new and clone commands.
            if (Control.Workspaces.Names.Contains(uniqueName))
            {
                var result = View.ShowMessageBox(Resources.WorkspaceCommands_ImportWorkspaceWithName + " '" + uniqueName + $"' {Resources.WorkspaceCommands_ImportAlreadyExists}",
                    Resources.WorkspaceCommands_ImportExists,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return;
            }

            // We pass the source stream to a delegate executed in a background task, this workaround allow us to set Loading animation
            // while the instruction 'Workspaces.Add()' is in sync mode.
            var file = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

            // The file is already open at this point. The finally block below is the only place
            // that closes it.
            var progressItem = new StatusBarItem();
            StatusItemContainer.Add(progressItem);
            progressItem.Content = new ProgressControl((progressControl) =>
            {
                progressControl.Position = 0;
                progressControl.TargetLength = file.Length;
                progressControl.Unit = "MB";

                // Polls the file position every 100 ms and shows it as progress. The loop ends
                // when the position reaches Length - 1, or when the stream can no longer be read
                // because the finally block has closed it.
                new Thread(
                    ()=>
                    {
                        progressControl.Description = string.Format(Resources.WorkspaceCommands_Transfering, uniqueName);
                        while (file.CanRead && file.Position < file.Length-1)
                        {
                            progressControl.Position = file.Position;
                            Thread.Sleep(100);
                        }
                        // A still-readable stream means the loop ended by reaching the end, so
                        // progress is topped up to the full length.
                        if( file.CanRead)
                            progressControl.Position = file.Length;

                        progressControl.Description = string.Format(Resources.WorkspaceCommands_ImportProgress, uniqueName);
                    }).Start();

                try
                {
                    // Add reads the file in this delegate. The polling thread only observes the
                    // position that this reading advances.
                    Control.Workspaces.Add(uniqueName, file);
                }
                catch (Exception ex)
                {
                    View.ShowMessageBox(ex.Message, Resources.WorkspaceCommands_Import, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                finally
                {
                    // Closing the stream makes CanRead false, which also ends the polling loop if
                    // Add returned early or threw.
                    file.Close();
                    file.Dispose();
                    ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
                    {
                        StatusItemContainer.Remove(progressItem);
                        View.AutoSizeColumns();
                    });
                }
            });
            // Refreshes the status container once the progress item has been added.
            StatusItemContainer.Refresh();
        }

        /// <summary>
        /// The new version number is not used. The handler re-raises WorkspaceSelected for the
        /// current workspace on the dispatcher, so listeners reload after the version changes.
        /// </summary>
        private void Update(int newVersion)
        {
            ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() => WorkspaceSelected?.Invoke(CurrentWorkspace));
        }

        /// <summary>
        /// Returns true only when the workspace was opened. The busy service, if registered, is
        /// prepared first. A workspace with an auto-save prompts Yes, No or Cancel, and Cancel
        /// returns false without opening.
        /// </summary>
        private bool OpenWorkspace(IWorkspace workspace)
        {
            try
            {
                if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
                {
                    ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation(true);
                }

                if (workspace.HasAutoSave)
                {
                    var viewResult = View.ShowMessageBox(
                        string.Format(BeldeVia.UI.Properties.Resources.WorkspaceCommands_WorkspaceWasNotProperlyClosed, workspace.DisplayName),
                        BeldeVia.UI.Properties.Resources.WorkspaceCommands_Open,
                        MessageBoxButton.YesNoCancel,
                        MessageBoxImage.Warning);

                    if (viewResult == MessageBoxResult.Cancel)
                        return false;

                    // Yes opens with true and No opens with false; which of the two the auto-save
                    // data is used for is decided by Open.
                    workspace.Open(viewResult == MessageBoxResult.Yes);
                }
                else
                {
                    workspace.Open();
                }
                // The Close command may now apply, so its CanExecute is re-queried.
                CloseWorkspaceCommand.RaiseCanExecuteChanged();
                return true;
            }
            catch (System.Exception ex)
            {
                // Any exception while opening is shown, and the method then returns false, so the
                // CurrentWorkspace setter keeps the old workspace.
                View.ShowMessageBox(ex.Message, Resources.WorkspaceCommands_Open, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return false;
        }

        /// <summary>
        /// Switches the workspace to newVersion inside a progress item. A modified workspace
        /// prompts first: Yes saves before switching, No switches without saving, and Cancel does
        /// nothing. The workspace's image cache entries are cleared before the progress item
        /// starts.
        /// </summary>
        public void SwitchVersion(IWorkspace workspace, int newVersion)
        {
            bool saveFirst = false;

            if (workspace.IsModified)
            {
                var viewResult = View.ShowMessageBox(
                    Resources.WorkspaceCommands_SwitchVersionConfirm,
                    Resources.WorkspaceCommands_SwitchVersion,
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question);

                if (viewResult == MessageBoxResult.Cancel)
                    return;
                else if (viewResult == MessageBoxResult.Yes)
                    saveFirst = true;
            }

            // This workspace will be cached; remove in case it was active previously, e.g. from sample manager
            ImageCache?.Clear(workspace.UniqueName, "", "", true);

            var progressItem = new StatusBarItem();
            StatusItemContainer.Add(progressItem);
            progressItem.Content = new ProgressControl((progressControl) =>
            {
                try
                {
                    // Saving runs in the outer try, so a failed save is reported under the save
                    // title and the switch is skipped.
                    if (saveFirst)
                    {
                        progressControl.Description = string.Format(Resources.WorkspaceCommands_Saving, workspace.DisplayName);
                        workspace.Save();
                    }

                    // The inner try reports a failed switch under the switch-version title,
                    // separately from save failures. The outer finally removes the status item in
                    // every case.
                    try
                    {
                        progressControl.Description = string.Format(Resources.WorkspaceCommands_SwitchVersionProgress, workspace.DisplayName);

                        // Version change event will be handled in Update function below.
                        workspace.Version.Current = newVersion;
                    }
                    catch (BeldeVia.Exception ex2)
                    {
                        View.ShowMessageBox(ex2.Message, Resources.WorkspaceCommands_SwitchVersion, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
                catch (BeldeVia.Exception ex)
                {
                    View.ShowMessageBox(ex.Message, Resources.WorkspaceCommands_Save, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                finally
                {
                    ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
                    {
                        StatusItemContainer.Remove(progressItem);
                        View.AutoSizeColumns();
                    });
                }
            });
        }

        #endregion
    }
}
