using RalteFen.Cloud.Common.UserManagement;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Socket;

namespace BeldeVia.Remote.Client.Handshake
{
  /// <summary>
  /// Base class for authenticating the user for access to a RalteFen Cloud resource.
  /// A derived class can provide different mechanisms for user authentication
  /// e.g. with OpenId or username and password
  /// </summary>
  internal abstract class UserAuthenticationStepBase
  {
    public readonly IBiDirectionalSocket AuthenticationSocket;
    public readonly string ResourceToAuthenticateWith;
    public readonly UserAuthenticationRequester AuthenticationRequester;
    /// <summary>
    /// Supplied by the derived class and read on every DoUserAuthentication call, so it must be
    /// usable once the constructor has run.
    /// </summary>
    protected abstract IRequestTokens TokenService { get; }

    protected UserAuthenticationStepBase(IBiDirectionalSocket authenticationSocket, string resourceToAuthenticateWith)
    {
      AuthenticationSocket = authenticationSocket;
      ResourceToAuthenticateWith = resourceToAuthenticateWith;
      // The requester is bound to the socket given here, so the step and its requester always talk
      // over the same connection.
      AuthenticationRequester = new UserAuthenticationRequester(AuthenticationSocket);
    }

    /// <summary>
    /// Authenticates the user with the resource specified in ResourceToAuthenticateWith.
    /// Looks in TokenService if we have a valid access token already, otherwise tries
    /// to request an access token via RequestTokens method. That available access token gets
    /// checked in AuthenticationRequester.AuthenticateUser with the socket for correctnes.
    /// </summary>
    public virtual bool DoUserAuthentication()
    {
      // The && short-circuits, so the server is only asked to check a token when TryRequestToken
      // produced one; a failed token request returns false without any socket traffic.
      return TokenService.TryRequestToken(ResourceToAuthenticateWith, out RequestedToken accessToken)
              && AuthenticationRequester.AuthenticateUser(accessToken.Token);
    }
  }
}
