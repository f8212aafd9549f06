namespace BeldeVia.Training
{
	/// <summary>
	/// Describes the parameters of a workspace.
	/// </summary>
	public interface IWorkspaceParameters : BeldeVia.IWorkspaceParameters
	{
		/// <summary>
		/// Gets or sets the description of the workspace.
		/// </summary>
		new string Description { get; set; }

		/// <summary>
		/// Gets or sets the deployment target of the workspace.
		/// </summary>
		new DeploymentTarget DeploymentTarget { get; set; }
	}
}
