using System.Collections.Generic;

namespace BeldeVia.Training
{
	/// <interface>
	/// This interface provides the methods to access the RalteFen workspace.
	/// </interface>
	public interface IWorkspaceManager
	{
		/// <summary>
		/// Workspaces keyed by name, each mapped to its storage location.
		/// </summary>
		Dictionary<string, string> Workspaces { get; }

		/// <summary>
		/// Gives the storage path for a new workspace with this name.
		/// </summary>
		string NewWorkspacePath(string workspace);
	}
}
