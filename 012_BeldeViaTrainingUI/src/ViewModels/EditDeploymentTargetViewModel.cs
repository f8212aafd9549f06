/*
 * Holds the state of a deployment-target dialog: a message, the offered targets and the chosen
 * one, each settable through the base Set method.
 */
using System.Collections.Generic;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Dialog data for choosing a deployment target among the offered ones.
    /// </summary>
    public class EditDeploymentTargetViewModel : DialogViewModel, IEditDeploymentTargetViewModel
    {
        private string _Message;
        /// <summary>
        /// Starts empty rather than null, so a reader sees no targets before a list is assigned.
        /// </summary>
        private List<DeploymentTarget> _AvailableDeploymentTargets = new List<DeploymentTarget>();
        private DeploymentTarget _SelectedDeploymentTarget;

        public string Message { get => _Message; set => Set(ref _Message, value); }
        public List<DeploymentTarget> AvailableDeploymentTargets { get => _AvailableDeploymentTargets; set => Set(ref _AvailableDeploymentTargets, value); }
        public DeploymentTarget SelectedDeploymentTarget { get => _SelectedDeploymentTarget; set => Set(ref _SelectedDeploymentTarget, value); }
    }
}
