/*
 * Wraps one tool of a tool chain as a pill that exposes that tool's commands to the view. A shared
 * inner tool pill supplies the train, process, import, export and similar commands and relays its
 * property changes. The class adds remove, clone, rename and convert commands that edit the tool's
 * stream or parent and report back to the owning chain. Messenger registrations re-evaluate
 * command availability when tool status changes, child pills are created on first access, and
 * Cleanup detaches from the inner pill before the base class detaches from the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.GUI_Log;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ToolChainToolPillViewModel : ToolChainPillViewModelBase, IToolChainToolPillViewModel
    {
        #region members

        /// <summary>
        /// Child pills are built once, on first read of Children; later changes to Tool.Children
        /// are not reflected.
        /// </summary>
        private Lazy<IEnumerable<IToolChainToolPillViewModel>> _Children;

        /// <summary>
        /// Cached tooltip text; it stays null when the tool has no matching manual region of
        /// interest.
        /// </summary>
        private string _externalFixtureToolTip;

        #endregion

        public ToolChainToolPillViewModel(IToolChainViewModel parent, ITool tool) :
            base(parent)
        {
            Tool = tool;

            // The editability check is a lambda, so the inner pill reads Parent's current state
            // each time instead of a captured value.
            ToolPillViewModel = new ToolPillViewModelBase(Tool, () => Parent.IsToolChainEditable);
            // The same command instances as the inner pill are exposed, so both raise and evaluate
            // availability together.
            TrainToolCommand = ToolPillViewModel.TrainToolCommand;
            AbortToolCommand = ToolPillViewModel.AbortToolCommand;
            ProcessToolCommand = ToolPillViewModel.ProcessToolCommand;
            EditModelsToolCommand = ToolPillViewModel.EditModelsToolCommand;
            UpdateParametersToolCommand = ToolPillViewModel.UpdateParametersToolCommand;
            ResetToolCommand = ToolPillViewModel.ResetToolCommand;
            ImportToolCommand = ToolPillViewModel.ImportToolCommand;
            ExportToolCommand = ToolPillViewModel.ExportToolCommand;
            LossOfToolCommand = ToolPillViewModel.LossOfToolCommand;

            RemoveToolCommand = new RelayCommand(ExecuteRemoveToolCommand, CanExecuteRemoveToolCommand);
            CloneToolCommand = new RelayCommand(ExecuteCloneToolCommand, CanExecuteCloneToolCommand);
            RenameToolCommand = new RelayCommand(ExecuteRenameToolCommand, CanExecuteRenameToolCommand);
            ConvertTrtCommand = new RelayCommand(ExecuteConvertTrtCommand, CanExecuteConvertTrtCommand);

            // The token Tool limits this handler to status messages sent for this tool.
            Messenger.Default.Register<ToolStatusChangedMessage>(this, Tool, m =>
            {
                TrainToolCommand.RaiseCanExecuteChanged(true);
                AbortToolCommand.RaiseCanExecuteChanged(true);

                RemoveToolCommand.RaiseCanExecuteChanged(true);
                ResetToolCommand.RaiseCanExecuteChanged(true);
                ImportToolCommand.RaiseCanExecuteChanged(true);
                LossOfToolCommand.RaiseCanExecuteChanged(true);
            });

            // Registered without a token, so every such message re-evaluates ConvertTrtCommand on
            // every tool pill.
            Messenger.Default.Register<UpdateToolByForceMessage>(this, m => { ConvertTrtCommand.RaiseCanExecuteChanged(true); });

            ToolPillViewModel.PropertyChanged += OnToolPillViewModelPropertyChanged;

            // A new factory instance is requested for each child tool, and ToList fixes the result
            // so repeated reads return the same pills.
            _Children = new(() => Tool.Children.Select(t => ServiceLocator.Instance.GetNewInstance<IToolPillViewModelFactory>().Create(Parent, t)).ToList());

            // Called last, once Tool is assigned, because the check compares Parent.Tool with
            // Tool.
            SetIsChecked();
        }

        #region properties

        /// <summary>
        ///     The tool to wrap in the pill view
        /// </summary>
        public ITool Tool { get; }

        /// <summary>
        ///     Child pills
        /// </summary>
        public IEnumerable<IToolChainToolPillViewModel> Children => _Children.Value;

        #endregion

        #region view model forwarding

        private IToolPillViewModelBase ToolPillViewModel { get; }

        /// <summary>
        ///     Tooltip showing more details about external fixture usage
        /// </summary>
        public string ExternalFixtureToolTip
        {
            get
            {
                // A null cache is checked again on every read, so a tool whose mode is neither
                // External nor ExternalSize recomputes and still returns null.
                if (_externalFixtureToolTip == null)
                {
                    if (Tool.RegionOfInterest is IManualRegionOfInterest manRoi)
                    {
                        if (manRoi.Parameters.Mode == ManualRegionOfInterestMode.External)
                        {
                            _externalFixtureToolTip = Resources.ToolChain_ExternalFixtureTooltip;
                        }

                        else if (manRoi.Parameters.Mode == ManualRegionOfInterestMode.ExternalSize)
                        {
                            _externalFixtureToolTip = Resources.ToolChain_ExternalSizeFixtureTooltip;
                        }
                    }
                }

                return _externalFixtureToolTip;
            }

            // A value set here replaces the computed text and stops recomputation unless it is
            // null.
            set => Set(ref _externalFixtureToolTip, value);
        }

        public IRelayCommand TrainToolCommand { get; }
        public IRelayCommand AbortToolCommand { get; }
        public IRelayCommand ProcessToolCommand { get; }
        public IRelayCommand EditModelsToolCommand { get; }
        public IRelayCommand UpdateParametersToolCommand { get; }
        public IRelayCommand ResetToolCommand { get; }
        public IRelayCommand ImportToolCommand { get; }
        public IRelayCommand LossOfToolCommand { get; }
        public IRelayCommand ExportToolCommand { get; }

        public void ExportTool(string fileName)
        {
            ToolPillViewModel.ExportTool(fileName);
        }

        public void ImportTool(string fileName)
        {
            ToolPillViewModel.ImportTool(fileName);
        }

        #endregion view model forwarding

        #region tool commands

        public IRelayCommand RemoveToolCommand { get; }

        private void ExecuteRemoveToolCommand()
        {
            var result = System.Windows.MessageBoxResult.No;
            DispatcherHelper.CheckBeginInvokeOnUI(() => result = WindowService.ShowMessageBox(string.Format(Resources.ToolCommands_RemoveConfirm, Tool.Name),
                Resources.ToolCommands_Remove,
                System.Windows.MessageBoxButton.YesNo,
                System.Windows.MessageBoxImage.Question));

            // Only an explicit No stops the removal.
            if (result == System.Windows.MessageBoxResult.No)
                return;

            // Tools without a parent are top-level entries in the stream's Tools; both collections
            // remove by tool name.
            if (Tool.Parent != null)
            {
                Tool.Parent.Children.Remove(Tool.Name);
            }
            else
            {
                Tool.Stream.Tools.Remove(Tool.Name);
            }

            // Tells the chain its list of pills is out of date after the removal.
            Parent.RaisePropertyChanged("ToolPillViewModels");

            UILogManager.ActionToolLog(Tool, UILogManager.ActionMode.Remove);
        }

        protected virtual bool CanExecuteRemoveToolCommand()
        {
            // Only a leaf tool that is not busy can be removed, and only while the chain is
            // editable.
            return IsToolChainEditable && Tool != null && Tool.Children.Count == 0 && !Tool.Status.IsBusy;
        }

        public IRelayCommand CloneToolCommand { get; }

        private void ExecuteCloneToolCommand()
        {
            var tool = Tool;
            // Two confirmations must both pass; either refusal aborts before anything is copied.
            if (DialogHelper.ConfirmBeforeCopy(tool, Resources.ToolCommands_Clone) == DialogHelper.Status.Abort)
            {
                return;
            }

            if (DialogHelper.ConfirmChangedParametersBeforeTask(tool, Resources.ToolCommands_Clone) == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            var newToolName = tool.Name + Resources.Clone;
            var i = 2;

            // The search covers all descendants in the stream, so a clone's name is unique across
            // nested tools too; on a clash the counter tries 2, then 3, and so on.
            while (tool.Stream.Tools.Descendants.Any(t => t.Name == newToolName))
            {
                newToolName = string.Format(Resources._0Clone1, tool.Name, i++);
            }

            // The clone becomes the chain's current tool, the value SetIsChecked compares against.
            Parent.Tool = tool.Clone(newToolName);

            UILogManager.ActionToolLog(tool, UILogManager.ActionMode.Clone, newToolName);
        }

        private bool CanExecuteCloneToolCommand()
        {
            return IsToolChainEditable;
        }

        public IRelayCommand RenameToolCommand { get; }

        private void ExecuteRenameToolCommand()
        {
            var tool = Tool;
            var data = new QueryNameData { Prompt = Resources.ToolCommands_EnterNewName, Name = tool.Name };

            Dialog newDialog = null;
            // The dialog is created on the UI thread and bound to data, which receives the edited
            // name.
            DispatcherHelper.CheckBeginInvokeOnUI(() => newDialog = new() { Title = Resources.ToolCommands_Rename, DataContext = data });
            bool? result = false;
            DispatcherHelper.CheckBeginInvokeOnUI(() => result = newDialog.ShowDialog());
            // A null or false dialog result counts as cancel and leaves the name unchanged.
            if (result.HasValue && result.Value)
            {
                // Logged before the assignment, so the tool still carries its old name when the
                // log entry is written.
                UILogManager.ActionToolLog(tool, UILogManager.ActionMode.Rename, data.Name);

                tool.Name = data.Name;
            }
        }

        private bool CanExecuteRenameToolCommand()
        {
            return IsToolChainEditable;
        }

        public IRelayCommand ConvertTrtCommand { get; }

        private void ExecuteConvertTrtCommand()
        {
            Tool.ConvertTrt("");
        }

        private bool CanExecuteConvertTrtCommand()
        {
            // Only the two Standard tool types can convert; this is re-evaluated when
            // UpdateToolByForceMessage arrives.
            return Tool.Type == ToolType.GreenStandard || Tool.Type == ToolType.RedStandard;
        }

        protected override void ExecuteAddToolCommand()
        {
            // Unlike the stream pill, which clears SelectedTool, this pill passes its own tool as
            // the selected one.
            Parent.NewToolSelectViewModel.SelectedTool = Tool;
            Parent.NewToolSelectViewModel.IsVisible = true;
        }

        protected override bool CanExecuteAddToolCommand()
        {
            // BlueRead tools are excluded from adding tools here.
            return IsToolChainEditable && Parent.Stream != null && Tool.Type != ToolType.BlueRead;
        }

        public sealed override void SetIsChecked()
        {
            // The null-conditional is needed because the base Cleanup sets Parent to null.
            IsChecked = Parent?.Tool == Tool;
        }

        private void OnToolPillViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            RaisePropertyChanged(args.PropertyName);
        }

        #endregion

        public override void Cleanup()
        {
            // The handler is detached before the inner pill is cleaned up, so its final property
            // changes are not relayed.
            if (ToolPillViewModel != null)
            {
                ToolPillViewModel.PropertyChanged -= OnToolPillViewModelPropertyChanged;
            }

            ToolPillViewModel?.Cleanup();

            base.Cleanup();
        }
    }
}
