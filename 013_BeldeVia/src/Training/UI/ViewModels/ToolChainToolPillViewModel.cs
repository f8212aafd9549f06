/*
 * Presents one tool of a tool chain as a pill. Most tool commands are taken from an inner
 * ToolPillViewModelBase built for the same tool, while remove, clone, rename and add are handled
 * here against the parent chain view model. The inner view model's edit permission is a delegate
 * that reads Parent.IsToolChainEditable, so it follows the chain's current state. Busy-status
 * messages sent with the tool as token re-query the commands, and the inner view model's property
 * changes are re-raised under the same names. Cleanup detaches the inner view model before the
 * base cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.Properties;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    // View model for the pill representing a tool in the tool chain view
    public class ToolChainToolPillViewModel : ToolChainPillViewModelBase, IToolChainToolPillViewModel
    {
        // Initialize the view model
        public ToolChainToolPillViewModel(IToolChainViewModel parent, Training.ITool tool) : base(parent)
        {
            Tool = tool;
            // The lambda is evaluated each time the inner view model checks reset or import, so it
            // sees later changes of the chain's editability rather than a snapshot taken here.
            ToolPillViewModel = new ToolPillViewModelBase(Tool, () => Parent.IsToolChainEditable);
            // These are the inner view model's own command instances, so their execute and
            // can-execute logic lives there; only remove, clone and rename are built in this
            // class.
            TrainToolCommand = ToolPillViewModel.TrainToolCommand;
            AbortToolCommand = ToolPillViewModel.AbortToolCommand;
            ProcessToolCommand = ToolPillViewModel.ProcessToolCommand;
            EditModelsToolCommand = ToolPillViewModel.EditModelsToolCommand;
            UpdateParametersToolCommand = ToolPillViewModel.UpdateParametersToolCommand;
            ResetToolCommand = ToolPillViewModel.ResetToolCommand;
            ImportToolCommand = ToolPillViewModel.ImportToolCommand;
            ExportToolCommand = ToolPillViewModel.ExportToolCommand;
            RemoveToolCommand = new RelayCommand(ExecuteRemoveToolCommand, CanExecuteRemoveToolCommand);
            CloneToolCommand = new RelayCommand(ExecuteCloneToolCommand, CanExecuteCloneToolCommand);
            RenameToolCommand = new RelayCommand(ExecuteRenameToolCommand, CanExecuteRenameToolCommand);
            // The tool is the message token, so only busy-status messages for this tool reach the
            // handler; it refreshes the commands whose can-execute reads the tool's busy state,
            // including RemoveToolCommand.
            Messenger.Default.Register<ToolBusyStatusChangedMessage>(this, Tool,
                _ =>
                {
                    TrainToolCommand.RaiseCanExecuteChanged();
                    AbortToolCommand.RaiseCanExecuteChanged();
                    RemoveToolCommand.RaiseCanExecuteChanged();
                    ResetToolCommand.RaiseCanExecuteChanged();
                    ImportToolCommand.RaiseCanExecuteChanged();
                });
            // Re-raising under the same property name lets bindings on this pill see changes made
            // in the inner view model.
            ToolPillViewModel.PropertyChanged += OnToolPillViewModelPropertyChanged;
            // Select is deferred, so each enumeration of Children asks the factory for fresh pill
            // view models, one per current child tool.
            Children = Tool.Children.Select(t => ServiceLocator.Instance.GetNewInstance<IToolPillViewModelFactory>().Create(Parent, t));
            // SetIsChecked is a sealed override, so this constructor call cannot reach a further
            // override in a derived class.
            SetIsChecked();
        }

        // Get the wrapped tool
        public Training.ITool Tool { get; }

        // Get the view models for all child tools
        public IEnumerable<IToolChainToolPillViewModel> Children { get; protected set; }

        // Get the pill view model
        private IToolPillViewModelBase ToolPillViewModel { get; }

        /// <summary>
        /// Cached tooltip; null means it is not computed yet.
        /// </summary>
        private string _externalFixtureToolTip;
        public string ExternalFixtureToolTip
        {
            get
            {
                // Only a manual region of interest in External or ExternalSize mode yields a
                // tooltip; any other mode or region type leaves the field null, so the lookup is
                // repeated on the next read.
                if (_externalFixtureToolTip == null)
                {
                    var roi = Tool.RegionOfInterest as Training.IManualRegionOfInterest;
                    if (roi is not null)
                    {
                        if (roi.Mode == ManualRegionOfInterestMode.External)
                            _externalFixtureToolTip = Resources.ToolChain_ExternalFixtureTooltip;
                        if (roi.Mode == ManualRegionOfInterestMode.ExternalSize)
                            _externalFixtureToolTip = Resources.ToolChain_ExternalSizeFixtureTooltip;
                    }
                }
                return _externalFixtureToolTip;
            }
            // Set overwrites the cached value and raises the change notification.
            set => Set(ref _externalFixtureToolTip, value);
        }

        // Get the train tool command
        public IRelayCommand TrainToolCommand { get; }

        // Get the abort tool command
        public IRelayCommand AbortToolCommand { get; }

        // Get the process tool command
        public IRelayCommand ProcessToolCommand { get; }

        // Get the edit models tool command
        public IRelayCommand EditModelsToolCommand { get; }

        // Get the update parameters tool command
        public IRelayCommand UpdateParametersToolCommand { get; }

        // Get the reset tool command
        public IRelayCommand ResetToolCommand { get; }

        // Get the import tool command
        public IRelayCommand ImportToolCommand { get; }

        // Get the export tool command
        public IRelayCommand ExportToolCommand { get; }

        #region Remove tool command members

        // Get the remove tool command
        public IRelayCommand RemoveToolCommand { get; }

        // Execute the remove tool command
        private void ExecuteRemoveToolCommand()
        {
            // The result starts as No, so the tool is removed only when the box returns something
            // else.
            var result = MessageBoxResult.No;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                result = WindowService.ShowMessageBox(string.Format(Training.UI.Properties.Resources.ToolCommands_RemoveConfirm, Tool.Name),
                    Training.UI.Properties.Resources.ToolCommands_Remove, MessageBoxButton.YesNo, MessageBoxImage.Question);
            });
            if (result == MessageBoxResult.No)
                return;

            // A child tool is removed by name from its parent's children, and a top-level tool is
            // removed from its stream's tools.
            if (Tool.Parent != null)
                Tool.Parent.Children.Remove(Tool.Name);
            else
                Tool.Stream.Tools.Remove(Tool.Name);
            // Raised on the parent so bindings to ToolPillViewModels re-read the list without this
            // tool.
            Parent.RaisePropertyChanged(nameof(Parent.ToolPillViewModels));
        }

        // Check if the remove tool command can execute
        protected virtual bool CanExecuteRemoveToolCommand()
        {
            // Only leaf tools can be removed: a non-editable chain, a null tool, any child tool or
            // a busy status disables the command.
            return IsToolChainEditable && Tool is not null && Tool.Children.Count == 0 && !Tool.Status.IsBusy;
        }

        #endregion

        #region Clone tool command members

        // Get the clone tool command
        public IRelayCommand CloneToolCommand { get; }

        // Execute the clone tool command
        private void ExecuteCloneToolCommand()
        {
            var tool = Tool;
            // For a tool named A, the first candidate is A followed by the Clone resource; while
            // any descendant in the stream has that name, the _0Clone1 format is filled with A and
            // a counter of 2, then 3, and so on.
            var cloneName = tool.Name + Resources.Clone;
            var cloneCount = 2;
            while (tool.Stream.Tools.Descendants.Any(t => t.Name == cloneName))
                cloneName = string.Format(Resources._0Clone1, tool.Name, cloneCount++);
            // Assigning the clone to Parent.Tool makes it the chain's current tool, the same value
            // SetIsChecked compares against.
            Parent.Tool = tool.Clone(cloneName);
        }

        // Check if the clone tool command can execute
        private bool CanExecuteCloneToolCommand()
        {
            return IsToolChainEditable;
        }

        #endregion

        #region Rename tool command members

        // Get the rename tool command
        public IRelayCommand RenameToolCommand { get; }

        // Execute the rename tool command
        private void ExecuteRenameToolCommand()
        {
            var tool = Tool;
            // The dialog edits queryNameData in place, prefilled with the current name.
            var queryNameData = new BeldeVia.UI.ViewModels.QueryNameData {Prompt = Training.UI.Properties.Resources.ToolCommands_EnterNewName, Name = tool.Name};
            Dialog newDialog = null;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                newDialog = new Dialog
                {
                    Title = Training.UI.Properties.Resources.ToolCommands_Rename,
                    DataContext = queryNameData
                };
            });
            // The result starts as false, so the tool is renamed only when ShowDialog returns
            // true.
            bool? result = false;
            DispatcherHelper.CheckBeginInvokeOnUI(() => { result = newDialog.ShowDialog(); });
            if (result == true)
                tool.Name = queryNameData.Name;
        }

        // Check if the rename tool command can execute
        private bool CanExecuteRenameToolCommand()
        {
            return IsToolChainEditable;
        }

        #endregion

        #region Methods

        // Execute the add tool command
        protected override void ExecuteAddToolCommand()
        {
            // Opens the new-tool selector with this tool as its selected tool.
            Parent.NewToolSelectViewModel.SelectedTool = Tool;
            Parent.NewToolSelectViewModel.IsVisible = true;
        }

        // Check if the add command can execute
        protected override bool CanExecuteAddToolCommand()
        {
            // Adding needs an editable chain and a stream, and is never offered on a
            // GreenLearningTool.
            return IsToolChainEditable && Parent.Stream is not null && Tool.Type != ToolType.GreenLearningTool;
        }

        public sealed override void SetIsChecked()
        {
            // With no parent, null is compared with Tool, which gives false for a non-null tool.
            IsChecked = Parent?.Tool == Tool;
        }

        // Called when a property on the pill view model has changed
        private void OnToolPillViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            RaisePropertyChanged(args.PropertyName);
        }

        #endregion

        #region Cleanup

        // Cleanup the view model
        public override void Cleanup()
        {
            // Unsubscribing first stops the inner view model's notifications from reaching this
            // pill while it is cleaned up.
            if (ToolPillViewModel is not null)
                ToolPillViewModel.PropertyChanged -= OnToolPillViewModelPropertyChanged;
            ToolPillViewModel?.Cleanup();
            base.Cleanup();
        }

        #endregion
    }
}
