using System;
using System.Collections.Generic;
using BeldeVia.Remote.RequestHandler;
using BeldeVia.Remote.Requester;

namespace BeldeVia.Remote.Client.RequestHandler
{
  /// <summary>
  /// A <see cref="INotificationHandler" /> that handles workspace events
  /// </summary>
  internal interface IWorkspaceNotificationHandler : INotificationHandler
  {
    event EventHandler WorkspaceListChanged;
    /// <summary>
    /// The dictionary is keyed by workspace name and holds the names of the properties that changed
    /// in that workspace.
    /// </summary>
    event EventHandler<Dictionary<string, IEnumerable<string>>> WorkspacesPropertiesChanged;
  }
}
