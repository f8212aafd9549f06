using System;
using System.Collections.Generic;
using System.Windows;
using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public static class Extensions
    {

		/// <summary>
		/// Determines whether the workspace is compatible with the specified deployment target using UI to start
		/// a conversion if deemed necessary.
		/// This method must only net called on an open workspace.
		/// </summary>
		/// <exception cref="InvalidOperationException">Thrown when the workspace is not open</exception>
		public static bool? CheckDeploymentTargetCompatibilityUI(this IWorkspace workspace, DeploymentTarget newDeploymentTarget)
		{
			if (!workspace.IsOpen)
			{
				throw new InvalidOperationException("The workspace must be open to call this method");
			}

			// Same target needs no dialog or conversion, so the check passes at once.
			if (workspace.Parameters.DeploymentTarget == newDeploymentTarget)
			{
				return true;
			}

			var optionsViewModel = ServiceLocator.Instance.GetNewInstance<IEditDeploymentTargetViewModel>();
			
			// The prompt names the requested target; the list offers only the current and the
			// requested target, with the current one preselected.
			optionsViewModel.Message = Resources.CheckDeploymentTargetUI_ThisWorkspaceIsNotCompatible + " "
				+ string.Format("{0} {1}\n\n", Resources.CheckDeploymentTargetUI_ToImportThisWorkspace, newDeploymentTarget)
				+ Resources.WorkspaceCommands_SelectDeploymentTarget;
			
			optionsViewModel.AvailableDeploymentTargets = new List<DeploymentTarget>
			{
				workspace.Parameters.DeploymentTarget,
				newDeploymentTarget
			};
			
			optionsViewModel.SelectedDeploymentTarget = workspace.Parameters.DeploymentTarget;

			var dialogService = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
			dialogService.Title = Resources.WorkspaceCommands_EditDeploymentTarget;
			dialogService.DataContext = optionsViewModel;
			
			var ok = dialogService.ShowDialog();

			// Cancelling the dialog falls through to the null result at the end.
			if (ok == true)
			{
				// If the user changes his mind and nothing in the workspace would change, go on with import

				if (optionsViewModel.SelectedDeploymentTarget == workspace.Parameters.DeploymentTarget)
				{
					return null;
				}

				// Check that all images would be compatible
				var allCompatible = workspace.AreAllImagesCompatibleWithDeploymentTarget(optionsViewModel.SelectedDeploymentTarget);

				// Conversion is aborted before any change when even one image cannot move to the
				// selected target; the error box is shown on the dispatcher thread.
				if (!allCompatible)
				{
					ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(() =>
					{
						ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(Resources.CheckDeploymentTargetUI_FailedToConvertWorkspace + "\n\n" +
															  Resources.Generic_OneOrMoreImagesAreIncompatible,
																	Resources.Generic_ConvertingWorkspace);
					});

					return false;
				}

				// Check if converting is needed
				if (workspace.IsCompatibleWithDeploymentTarget(newDeploymentTarget))
				{
					workspace.Parameters.DeploymentTarget = optionsViewModel.SelectedDeploymentTarget;

					return true;
				}

				// Convert
				var confirm = MessageBoxResult.Yes;

				ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(() =>
				{
					confirm = ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(String.Format(Resources.CheckDeploymentTargetUI_ToMake0Compatible,
																							   workspace.DisplayName)
																			  + "\n\n" +
																			  Resources.Generic_AreYouSureYouWantToContinue,
																			  Resources.Generic_ConvertingWorkspace,
																			  MessageBoxButton.YesNo,
																			  MessageBoxImage.Warning);
				});

				if (confirm == MessageBoxResult.Yes)
				{
					// Converting comes before recording the new target, so the parameters never
					// name a target the content was not made compatible with.
					workspace.MakeTargetCompatible(optionsViewModel.SelectedDeploymentTarget);
					workspace.Parameters.DeploymentTarget = optionsViewModel.SelectedDeploymentTarget;

					return true;
				}
			}

			return null;
		}

    }
}
