/*
 * Training workspace that shares property changes with the peer. A local change raises the base
 * event and sends the workspace's UniqueName and the property name through the notifier. A peer
 * notification naming this workspace invalidates the list and raises each listed property without
 * sending it back.
 */
namespace BeldeVia.Remote.Client.Training
{
	internal class Workspace : BeldeVia.Training.Workspace
	{
		private Requester.IWorkspaceNotifier workspaceNotifier;
		private Client.RequestHandler.IWorkspaceNotificationHandler workspaceNotificationHandler;

		public Workspace(WorkspaceList workspaceList, string name, Requester.IWorkspaceNotifier workspaceNotifier, Client.RequestHandler.IWorkspaceNotificationHandler notificationHandler) : base(workspaceList, name)
		{
			this.workspaceNotifier = workspaceNotifier;
			this.workspaceNotificationHandler = notificationHandler;

			this.workspaceNotificationHandler.WorkspacesPropertiesChanged += (e, args) =>
			{
				// Every workspace subscribes to the same shared handler, so each one filters the
				// map by the name it was created with.
				if (args.ContainsKey(name))
				{
					workspaceList.Invalidate();
					foreach (var propertyName in args[name])
					{
						this.RaisePropertyChangedWithPropagation(propertyName, false);
					}
				}
			};
		}

		protected virtual void RaisePropertyChangedWithPropagation(string prop, bool propagate)
		{
			base.RaisePropertyChanged(prop);
			if (propagate)
			{
				this.workspaceNotifier.NotifyWorkspacePropertyChanged(this.UniqueName, prop);
			}
		}
		internal override void RaisePropertyChanged(string prop)
		{
			this.RaisePropertyChangedWithPropagation(prop, true);
		}
	}
}
