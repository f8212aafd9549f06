/*
 * Sends workspace notifications to the peer over one socket. List changes go out at once. Property
 * changes are batched: the first change starts a task that waits 200 milliseconds, then sends
 * every change collected meanwhile as one message. One lock guards both the pending dictionary and
 * the task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeldeVia.Remote.Message;

namespace BeldeVia.Remote.Client.Requester
{
	internal class WorkspaceNotifier : IWorkspaceNotifier
	{
		private Remote.Socket.IBiDirectionalSocket socket;
		private Task notificationTask;
		private TimeSpan waitTime = TimeSpan.FromMilliseconds(200);
		Dictionary<string, IEnumerable<string>> workspacesProperties = new Dictionary<string, IEnumerable<string>>();
		private object notificationLock = new object();

		public WorkspaceNotifier(Remote.Socket.IBiDirectionalSocket socket)
		{
			this.socket = socket;
		}

		public void NotifyWorkspacePropertyChanged(string workspaceName, string propertyName)
		{
			// Aggregate notifications if we are sending a lot
			lock (notificationLock)
			{
				// The dictionary is null right after a batch is sent, so it is recreated here for
				// the next batch.
				if (workspacesProperties == null)
				{
					workspacesProperties = new Dictionary<string, IEnumerable<string>>();
				}
				if (!workspacesProperties.ContainsKey(workspaceName))
				{
					// Names are appended as they come, duplicates included: changes X, Y, X on
					// workspace A within one window send A -> [X, Y, X].
					workspacesProperties.Add(workspaceName, new List<string>() { propertyName });
				}
				else
				{
					(workspacesProperties[workspaceName] as List<string>).Add(propertyName);
				}
				// A task is started only when none is pending; while one sleeps, later calls just
				// add to the dictionary it will send.
				if (notificationTask == null || notificationTask.IsCompleted)
				{
					notificationTask = Task.Factory.StartNew(() =>
					{
						System.Threading.Thread.Sleep(waitTime);

						// Building the message and resetting the dictionary under the same lock
						// keeps new changes out of a batch while it is being sent.
						lock (notificationLock)
						{
							var notification = new WorkspaceNotificationMessage
							{
								NotificationType = WorkspaceNotificationMessage.NotificationTypeEnum.WorkspacesPropertyChangedNotification,
								WorkspacesProperties = this.workspacesProperties
							};
							socket.SendNotification(notification);
							// Setting null instead of clearing leaves the sent dictionary to the
							// message, and the next change starts a new one.
							this.workspacesProperties = null;
						}
					});
				}
			}
		}

		public void NotifyWorkspaceListChanged()
		{
			var notification = new WorkspaceNotificationMessage
			{
				NotificationType = WorkspaceNotificationMessage.NotificationTypeEnum.WorkspaceListChangedNotification
			};
			socket.SendNotification(notification);
		}
	}
}
