using System;
using System.Collections.Generic;
using System.IO;
using BeldeVia.Local;
using BeldeVia.Local.Properties;

namespace BeldeVia.Runtime.Local
{
	/// <summary>
	/// Base implementation of a <see cref="IWorkspaceManager"/> for Runtime-only.
	/// </summary>
	public class WorkspaceDirectory : BeldeVia.Local.WorkspaceDirectory
	{
		const string workspaceFolder = "runtime_workspaces";

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkspaceDirectory"/> class.
		/// </summary>
		public WorkspaceDirectory() : base(workspaceFolder)
		{
		}

		/// <summary>
		/// Path to the default folder, where the workspaces are stored.
		/// </summary>
		public static string DefaultPath => System.IO.Path.Combine(BeldeVia.Local.WorkspaceDirectory.RootDefaultPath, workspaceFolder);

		/// <summary>
		/// Gets all the workspaces. The key is the name of the workspace and the value
		/// is the full path of the workspace file (or any other object to locate the workspace).
		/// If a workspace has a value that is not valid, a System.IO.FileNotFoundException is thrown.
		/// </summary>
		/// <value>The workspaces.</value>
		public override Dictionary<string, string> Workspaces
		{
			// The list is rebuilt from the disk on every get. Only *.vrws files count, and the id
			// is the file name without extension.
			get
			{
				var result = new Dictionary<string, string>();
				foreach (string workspace in Directory.GetFiles(Path, "*.vrws"))
				{
					var id = System.IO.Path.GetFileNameWithoutExtension(workspace);
					result.Add(id, System.IO.Path.GetFullPath(workspace));
				}
				return result;
			}
		}

		/// <summary>
		/// Return a new path for a workspace to be saved
		/// </summary>
		/// <returns>The workspace path.</returns>
		/// <param name="workspace">Name of the workspace.</param>
		public override string NewWorkspacePath(string workspace)
		{
			// For example, "line1" maps to Path/line1.vrws. An existing file throws, so a stored
			// workspace is never overwritten through here.
			var wsPath = System.IO.Path.Combine(Path, workspace + ".vrws");
			if (File.Exists(wsPath))
				throw new ArgumentException(string.Format(Resources.Error_WorkspaceAlreadyExist, workspace));
			return wsPath;
		}

		/// <summary>
		/// Deletes a workspace from disk.
		/// </summary>
		/// <param name="workspaceName">Name of the workspace to be deleted.</param>
		public override void DeleteWorkspace(string workspaceName)
		{
			// An unknown name throws from the lookup rather than being ignored.
			File.Delete(Workspaces[workspaceName]);
		}
	}
}
