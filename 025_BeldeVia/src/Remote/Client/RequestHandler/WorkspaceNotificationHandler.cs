/*
 * Turns incoming workspace notification messages into events. A list change raises
 * WorkspaceListChanged with null arguments. A property change raises WorkspacesPropertiesChanged
 * with a map from workspace name to changed property names. Any other notification type raises
 * nothing.
 */
using System;
using System.Collections.Generic;
using BeldeVia.Remote.Message;

namespace BeldeVia.Remote.Client.RequestHandler
{
	internal class WorkspaceNotificationHandler : Remote.RequestHandler.INotificationHandler, IWorkspaceNotificationHandler
	{
		public event EventHandler WorkspaceListChanged;


		public event EventHandler<Dictionary<string, IEnumerable<string>>> WorkspacesPropertiesChanged;

		public void Notify(INotificationMessage message, System.Threading.CancellationToken ct)
		{
			var notification = message as WorkspaceNotificationMessage;

			if (notification.NotificationType == WorkspaceNotificationMessage.NotificationTypeEnum.WorkspaceListChangedNotification)
			{
				WorkspaceListChanged?.Invoke(this, null);
			}
			else if (notification.NotificationType == WorkspaceNotificationMessage.NotificationTypeEnum.WorkspacesPropertyChangedNotification)
			{
				WorkspacesPropertiesChanged?.Invoke(this, notification.WorkspacesProperties);
			}
		}
	}
}
