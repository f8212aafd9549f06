/*
 * Lets the user pick a licensed tool type and adds a tool of that type to the tool chain, either
 * under the selected tool or at the stream's top level. Each licensed type gets its own view
 * model, whose command calls ExecuteAddToolCommand. That method may upgrade a legacy type, picks a
 * default and unique name, creates the tool, makes it current and hides the picker. When only one
 * type is available, showing the picker skips the choice and adds that type at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.GUI_Log;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class NewToolSelectViewModel : ViewModelBase, INewToolSelectViewModel
    {
        private string _NewToolName;
        private bool _isVisible;

        public IToolChainViewModel ToolChainViewModel { get; }
        public ITool SelectedTool { get; set; }

        public NewToolSelectViewModel(ILicense license, IToolChainViewModel toolChain)
            : base(useDefaultDispatcher:false)
        {
            // This is a deferred LINQ query, so each enumeration of AvailableTools builds fresh
            // view models and commands, one per license tool key.
            AvailableTools = license.Tools.Select(t   => new AvailableToolViewModel(t.Key,
                new RelayCommand<ToolType>(ExecuteAddToolCommand, CanExecuteAddToolCommand)));
            this.ToolChainViewModel = toolChain;
        }

        protected virtual void ExecuteAddToolCommand(ToolType toolType)
        {
            // A legacy green or red type becomes its Standard counterpart when
            // IsRedGreenFocusedOnly is false and the workspace reports at least one compute device
            // of type "cuda". A null anywhere along that chain leaves the type unchanged.
            if (toolType == ToolType.GreenLegacy)
            {
                if (IsRedGreenFocusedOnly == false)
                {
                    if (ToolChainViewModel?.Workspace?.Control?.ComputeDevices?.Count(c => c.Type == "cuda") > 0)                //Cuda devices
                    {
                        toolType = ToolType.GreenStandard;
                    }
                }
            }
            else if (toolType == ToolType.RedLegacy)
            {
                if (IsRedGreenFocusedOnly == false)
                {
                    if (ToolChainViewModel?.Workspace?.Control?.ComputeDevices?.Count(c => c.Type == "cuda") > 0)                    //Cuda devices
                    {
                        toolType = ToolType.RedStandard;
                    }
                }
            }

            string toolName = NewToolName;
            // A blank or whitespace name is replaced by a default for the type, and any type not
            // listed keeps the blank name.
            if (string.IsNullOrEmpty(NewToolName) || string.IsNullOrWhiteSpace(NewToolName))
            {
                switch (toolType)
                {
                    case ToolType.Blue:
                        toolName = "Locate";
                        break;

                    case ToolType.BlueRead:
                        toolName = "Read";
                        break;

                    case ToolType.RedLegacy:
                    case ToolType.RedHighDetailQuick:
                    case ToolType.RedStandard:
                        toolName = "Analyze";
                        break;

                    case ToolType.GreenLegacy:
                    case ToolType.GreenHighDetailQuick:
                    case ToolType.GreenStandard:
                        toolName = "Classify";
                        break;
                }
            }
            try
            {
                // If that tool already exists, append a number
                string newToolName = toolName;
                int i = 2;
                // The check runs over all descendants of the stream, not only the parent's
                // children; if "Locate" and "Locate 2" already exist, the new tool is named
                // "Locate 3".
                while (ToolChainViewModel.Stream.Tools.Descendants.Any(t => t.Name == toolName))
                {
                    toolName = $"{newToolName} {i++}";
                }
                var newTool = (SelectedTool != null ? SelectedTool.Children : ToolChainViewModel.Stream.Tools).Add(toolName, toolType);

                // New red tools start with automatic thresholding switched on.
                if (newTool.ParametersBase is IRedToolParameters redParameters)
                {
                    redParameters.AutoThresholdOn = true;
                }
                else if (newTool.ParametersBase is IRedHighDetailParameters redDetailParameters)
                {
                    redDetailParameters.AutoThresholdOn = true;
                }

                ToolChainViewModel.Tool = newTool;
                UILogManager.ActionToolLog(newTool, UILogManager.ActionMode.Create);

            }
            catch (Exception e)
            {
                // A failure while naming, adding or configuring the tool is shown in an error box
                // through the dispatcher, and the picker still closes below.
                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(new Action(() => ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(e.Message, BeldeVia.UI.Properties.Resources.ToolCommands_Adding)));
            }

            IsVisible = false;
        }

        protected virtual bool CanExecuteAddToolCommand(ToolType parameter)
        {
            return true;
        }

        public string NewToolName
        {
            get { return _NewToolName; }
            set { Set(ref _NewToolName, value); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // When visibility changes from false to true and exactly one tool is available,
                // that tool is added directly instead of the picker being shown. _isVisible then
                // stays false, because ExecuteAddToolCommand sets IsVisible to false, which takes
                // the else branch.
                if (_isVisible == false && value && AvailableTools.Count() == 1)
                {
                    var availableTool = AvailableTools.Single();

                    if (CanExecuteAddToolCommand(availableTool.ToolType))
                    {
                        ExecuteAddToolCommand(availableTool.ToolType);
                    }
                }
                else
                {
                    Set(ref _isVisible, value);
                }
            }
        }

        public IEnumerable<IAvailableToolViewModel> AvailableTools { get; protected set; }
    }
}
