/*
 * Adds a red tool's training passes and sampling iterations to the shared parameter view model,
 * along with a training mode read from the prefix of the network model name. It listens to the
 * workspace parameters so that a change of deployment target refreshes the view, and Cleanup must
 * run to detach that handler. When the models offer only one mode, mode changes are refused with
 * an error message, and a fixed list of the two known modes is shown instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI.ViewModels;
using BeldeVia.Training.UI.Properties;

namespace BeldeVia.Training.UI.ViewModels
{
    public class RedToolParametersViewModel : ToolParametersViewModel
    {
        public RedToolParametersViewModel(IRedTool tool) : base(tool)
        {
            // The handler stays attached to the workspace parameters until Cleanup removes it.
            Tool.Stream.Workspace.Parameters.PropertyChanged += WorkspaceParameterChangedHandler;
        }

        public override void Cleanup()
        {
            base.Cleanup();
            Tool.Stream.Workspace.Parameters.PropertyChanged -= WorkspaceParameterChangedHandler;
        }

        private void WorkspaceParameterChangedHandler(object o, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IWorkspaceParameters.DeploymentTarget))
            {
                RaisePropertyChanged(nameof(AvailableNetworkCapacities)); // capacities depend on deployment target
            }
        }

        #region General data

        // convenience accessors
        public new IRedTool Tool => base.Tool as IRedTool;

        public new IRedToolParameters Parameters => Tool.Parameters;

        #endregion

        public override string TrainingMode
        {
            // Takes the text before the first slash, e.g. "supervised/small" gives "supervised";
            // the network model name is expected to contain a slash.
            get => Parameters.NetworkModel.Substring(0, Parameters.NetworkModel.IndexOf('/'));
            set
            {
                // The base setter picks a model for the new mode; when CanChangeMode is false, the
                // mode stays as it is.
                if (CanChangeMode)
                {
                    base.TrainingMode = value;
                }
                else
                {
                    BeldeVia.UI.WindowService.ShowMessageBox(Resources.ToolParameter_NetworkModelNeedUpdate,
                        Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        protected static Dictionary<string, string> _TrainingModesTranslator => new Dictionary<string, string>
        {
            {"unsupervised", Resources.NetworkModelUnsupervised },
            {"supervised", Resources.NetworkModelSupervised },
        };
        protected override IDictionary<string, string> TrainingModesTranslator => _TrainingModesTranslator;

        /// <summary>
        /// Hides rather than overrides the base list, so the base CanChangeMode still counts the
        /// base modes; this fixed display-name-to-key list is returned exactly when that count is
        /// one or less.
        /// </summary>
        public new IDictionary<string, string> AvailableTrainingModes => !CanChangeMode ? new Dictionary<string, string>
        {
            {Resources.NetworkModelUnsupervised, "unsupervised" }, // synchronize this with update on SetNetworkModelBehavior
            {Resources.NetworkModelSupervised, "supervised" }, // synchronize this with update on SetNetworkModelBehavior
        } : base.AvailableTrainingModes;

        public int TrainingPasses
        {
            get => Parameters.TrainingPasses;
            // Passes are limited to 1..3, e.g. 5 is stored as 3 and 0 as 1.
            set => Parameters.TrainingPasses = Clamp(value, 1, 3);
        }

        public int SamplingIterations
        {
            get => Parameters.SamplingIterations;
            // Iterations are kept within 1..10.
            set => Parameters.SamplingIterations = Clamp(value, 1, 10);
        }
    }
}
