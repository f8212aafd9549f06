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
			// The context must be a SocketIdContext; the socket ID is mapped to its connected
			// client before the lock is taken.
			return LockedWorkspaceManager.TryLockWorkspace(workspace.Name, LockedWorkspaceManager.GetConnectedClientFromSocketId((context as SocketIdContext).SocketId));
		}

		protected override bool Unlock(WorkspaceName workspace, ILibraryAccessContext context = null)
		{
			return LockedWorkspaceManager.UnlockWorkspace(workspace.Name, LockedWorkspaceManager.GetConnectedClientFromSocketId((context as SocketIdContext).SocketId));
		}

		protected override bool IsLocked(WorkspaceName workspace, ILibraryAccessContext context = null)
		{
			return LockedWorkspaceManager.IsWorkspaceLocked(workspace.Name, LockedWorkspaceManager.GetConnectedClientFromSocketId((context as SocketIdContext).SocketId));
		}
	}
}
