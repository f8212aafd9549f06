/*
 * Adapts local library access to HTTP clients by sending workspace lock, unlock and lock-state
 * queries to the client manager, keyed by the requester's client ID.
 */
using BeldeVia.Remote.LibraryAccessContext;
using BeldeVia.Remote.Service.Http;

namespace BeldeVia.Training.Remote.Service.Http
{
	public class HttpLibraryAccess : Local.LibraryAccess
	{
		public HttpLibraryAccess(ITrainingWorkspaceManager workspaceManager) : base(workspaceManager) { }
		/// <summary>
		/// Must be assigned before any call that carries a RequesterIDContext; calls with another
		/// context or none never touch it.
		/// </summary>
		internal IHttpClientManager LockedWorkspaceManager
		{
			get;
			set;
		}

		protected override bool TryLock(WorkspaceName workspace, ILibraryAccessContext context = null)
		{
			return !(context is RequesterIDContext) || LockedWorkspaceManager.TryLockWorkspace(workspace.Name, ((RequesterIDContext)context).ClientID);
		}

		protected override bool Unlock(WorkspaceName workspace, ILibraryAccessContext context = null)
		{
			return !(context is RequesterIDContext) || LockedWorkspaceManager.UnlockWorkspace(workspace.Name, ((RequesterIDContext)context).ClientID);
		}

		protected override bool IsLocked(WorkspaceName workspace, ILibraryAccessContext context = null)
		{
			// Unlike lock and unlock, a missing or different context yields false here rather than
			// true.
			return context is RequesterIDContext && LockedWorkspaceManager.IsWorkspaceLocked(workspace.Name, ((RequesterIDContext)context).ClientID);
		}
	}
}
