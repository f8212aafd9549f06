/*
 * Runtime workspace list that keeps collection changes in step with the peer. A local change
 * raises the base event and also sends a list-changed notification. A notification from the peer
 * raises the event without sending one back, so one change is not echoed between the two sides.
 */
namespace BeldeVia.Remote.Client.Runtime
{
	internal class WorkspaceList : BeldeVia.Runtime.WorkspaceList
	{
		private Requester.IWorkspaceNotifier workspaceNotifier;
		private Client.RequestHandler.IWorkspaceNotificationHandler workspaceNotificationHandler;

		public WorkspaceList(BeldeVia.Runtime.IControl control, BeldeVia.Runtime.ILibraryAccess libraryAccess, Requester.IWorkspaceNotifier workspaceNotifier, RequestHandler.IWorkspaceNotificationHandler notificationHandler) : base(control, libraryAccess)
		{
			this.workspaceNotifier = workspaceNotifier;
			this.workspaceNotificationHandler = notificationHandler;

			this.workspaceNotificationHandler.WorkspaceListChanged += (e, o) =>
			{
				RaiseCollectionChangedWithPropagation(false);
			};
		}

		protected virtual void RaiseCollectionChangedWithPropagation(bool propagate = true)
		{
			base.RaiseCollectionChanged();
			if (propagate)
				this.workspaceNotifier.NotifyWorkspaceListChanged();
		}
		internal override void RaiseCollectionChanged()
		{
			this.RaiseCollectionChangedWithPropagation(true);
		}
	}
}
