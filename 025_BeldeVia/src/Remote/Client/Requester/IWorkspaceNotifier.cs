using BeldeVia.Remote.Requester;

namespace BeldeVia.Remote.Client.Requester
{
  /// <summary>
  /// Interface for the notifier that informs the server if the client called a workspace function.
  /// </summary>
  internal interface IWorkspaceNotifier
  {
    void NotifyWorkspaceListChanged();
    /// <summary>
    /// Names a single property of a single workspace; several changes mean several calls.
    /// </summary>
    void NotifyWorkspacePropertyChanged(string workspaceName, string propertyName);
  }
}
