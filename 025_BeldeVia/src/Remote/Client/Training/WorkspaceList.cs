/*
 * Training workspace list linked to the peer like the runtime list, with two additions. A peer
 * list change calls Invalidate before raising the event. Each workspace the list creates gets the
 * same notifier and handler, so the list and its workspaces share one notification path.
 */
namespace BeldeVia.Remote.Client.Training
{
	internal class WorkspaceList : BeldeVia.Training.WorkspaceList
	{
		private Requester.IWorkspaceNotifier workspaceNotifier;
		private Client.RequestHandler.IWorkspaceNotificationHandler workspaceNotificationHandler;

		public WorkspaceList(BeldeVia.Training.IControl control, BeldeVia.Training.ILibraryAccess libraryAccess, Requester.IWorkspaceNotifier workspaceNotifier, RequestHandler.IWorkspaceNotificationHandler notificationHandler) : base(control, libraryAccess)
		{
			this.workspaceNotifier = workspaceNotifier;
			this.workspaceNotificationHandler = notificationHandler;

			this.workspaceNotificationHandler.WorkspaceListChanged += (e, o) =>
			{
				Invalidate();
				// Raised with propagation off so the change is not sent back to the peer that
				// reported it.
				RaiseCollectionChangedWithPropagation(false);
			};
		}

		protected virtual void RaiseCollectionChangedWithPropagation(bool propagate = true)
		{
			base.RaiseCollectionChanged();
			if (propagate)
				this.workspaceNotifier.NotifyWorkspaceListChanged();
		}
		public override void RaiseCollectionChanged()
		{
			this.RaiseCollectionChangedWithPropagation(true);
		}

		protected override BeldeVia.Training.IWorkspace CreateNewWorkspace(string name)
		{
			// The workspace receives the list's notifier and handler, so its property changes are
			// batched and received along with those of every other workspace.
			return new Workspace(this, name, workspaceNotifier, workspaceNotificationHandler);
		}
	}
}
