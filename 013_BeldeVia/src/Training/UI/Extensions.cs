/*
 * Asks the user to reconcile an open workspace's deployment target with a new one and reports the
 * outcome as three states. True means the workspace ends on the chosen target, false means its
 * images cannot be converted, and null means the user cancelled, kept the current target or
 * declined conversion. Dialogs come from the service locator, and message boxes go through the
 * dispatcher, blocking until answered.
 */
using System.Collections.Generic;
using System.Windows;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    public static class Extensions
    {
        public static bool? CheckDeploymentTargetCompatibilityUI(this IWorkspace workspace, DeploymentTarget newDeploymentTarget)
        {
            var confirm = MessageBoxResult.Yes;

            // Parameters are read next, so a closed workspace throws instead of returning a
            // result.
            if (!workspace.IsOpen)
            {
                throw new InvalidOperationException("The workspace must be open to call this method");
            }

            // Matching targets need no dialog and count as success.
            if (workspace.Parameters.DeploymentTarget == newDeploymentTarget)
            {
                return true;
            }

            var viewModel = ServiceLocator.Instance.GetNewInstance<IEditDeploymentTargetViewModel>();
            viewModel.Message = Properties.Resources.CheckDeploymentTargetUI_ThisWorkspaceIsNotCompatible + " " +
                                string.Format("{0} {1}\n\n", Properties.Resources.CheckDeploymentTargetUI_ToImportThisWorkspace, newDeploymentTarget) +
                                Properties.Resources.WorkspaceCommands_SelectDeploymentTarget;
            // Exactly two choices are offered, with the current target preselected.
            viewModel.AvailableDeploymentTargets = new List<DeploymentTarget> { workspace.Parameters.DeploymentTarget, newDeploymentTarget };
            viewModel.SelectedDeploymentTarget = workspace.Parameters.DeploymentTarget;

            var optionsDialog = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
            optionsDialog.Title = Properties.Resources.WorkspaceCommands_EditDeploymentTarget;
            optionsDialog.DataContext = viewModel;

            var result = optionsDialog.ShowDialog();

            // A false or null dialog result falls through to return null.
            if (result == true)
            {
                if (viewModel.SelectedDeploymentTarget == workspace.Parameters.DeploymentTarget)
                {
                    return null;
                }

                // Images are checked before anything changes, so a failure leaves the workspace
                // untouched.
                if (!workspace.AreAllImagesCompatibleWithDeploymentTarget(viewModel.SelectedDeploymentTarget))
                {
                    ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(() => ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(Properties.Resources.CheckDeploymentTargetUI_FailedToConvertWorkspace + "\n\n" + Properties.Resources.Generic_OneOrMoreImagesAreIncompatible, Properties.Resources.Generic_ConvertingWorkspace));
                    return false;
                }

                // The list holds two entries and the current one returned above, so the selection
                // here must be the new target. If the workspace already fits it, only the
                // parameter is switched.
                if (workspace.IsCompatibleWithDeploymentTarget(newDeploymentTarget))
                {
                    // No need to make it compatible.
                    workspace.Parameters.DeploymentTarget = viewModel.SelectedDeploymentTarget;
                    return true;
                }

                // confirm starts as Yes and is overwritten inside the blocking call, so it holds
                // the user's answer when read below.
                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(() =>
                    confirm = ServiceLocator.Instance.GetNewInstance<IMessageBoxService>()
                        .Show(string.Format(Properties.Resources.CheckDeploymentTargetUI_ToMake0Compatible, workspace.DisplayName) + "\n\n" + Properties.Resources.Generic_AreYouSureYouWantToContinue,
                            Properties.Resources.Generic_ConvertingWorkspace,
                            MessageBoxButton.YesNo, MessageBoxImage.Exclamation));
                if (confirm == MessageBoxResult.Yes)
                {
                    // Conversion runs before the parameter is updated.
                    workspace.MakeTargetCompatible(viewModel.SelectedDeploymentTarget);
                    workspace.Parameters.DeploymentTarget = viewModel.SelectedDeploymentTarget;
                    return true;
                }

                return null;
            }

            return null;
        }
    }
}
