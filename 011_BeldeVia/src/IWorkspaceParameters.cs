using System.ComponentModel;

namespace BeldeVia
{
	/// <summary>
	/// Describes the parameters of a workspace.
	/// </summary>
	public interface IWorkspaceParameters : IParameters, INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the description of the workspace.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Gets the deployment target of the workspace.
		/// </summary>
		DeploymentTarget DeploymentTarget { get; }
	}
}
