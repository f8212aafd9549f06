using BeldeVia.Remote.Connection;
using BeldeVia.Remote.LibraryAccessContext;

namespace BeldeVia.Training.Remote.Service
{
	public class LibraryAccess : Local.LibraryAccess
	{
		public LibraryAccess(ITrainingWorkspaceManager workspaceManager) : base(workspaceManager) { }
		internal IClientManager LockedWorkspaceManager
		{
			get;
			set;
		}

		/// <summary>
		/// Locks are held per connected client, found through the socket that made the call.
		/// </summary>
		protected override bool TryLock(WorkspaceName workspace, ILibraryAccessContext context = null)
		{
			// Without a SocketIdContext (the service's own calls) there is no client to lock for, so the
			// call counts as a success; else the socket ID is mapped to its connected client first.
			return !(context is SocketIdContext) || LockedWorkspaceManager.TryLockWorkspace(workspace.Name, LockedWorkspaceManager.GetConnectedClientFromSocketId(((SocketIdContext)context).SocketId));
		}

		protected override bool Unlock(WorkspaceName workspace, ILibraryAccessContext context = null)
		{
			return !(context is SocketIdContext) || LockedWorkspaceManager.UnlockWorkspace(workspace.Name, LockedWorkspaceManager.GetConnectedClientFromSocketId(((SocketIdContext)context).SocketId));
		}

		protected override bool IsLocked(WorkspaceName workspace, ILibraryAccessContext context = null)
		{
			return context is SocketIdContext && LockedWorkspaceManager.IsWorkspaceLocked(workspace.Name, LockedWorkspaceManager.GetConnectedClientFromSocketId(((SocketIdContext)context).SocketId));
		}
	}
}
