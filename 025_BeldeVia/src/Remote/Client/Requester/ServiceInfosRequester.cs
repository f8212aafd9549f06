/*
 * Asks the remote service for its description over one socket and maps the reply into a
 * ServiceInfos object.
 */
using System.Net.Sockets;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.Socket;
using NetMQ;
using System;

namespace BeldeVia.Remote.Client.Requester
{
  /// <summary>
  /// Requests the informations of the service from a remote service
  /// </summary>
  internal class ServiceInfosRequester
  {
    private IBiDirectionalSocket socket;
    /// <summary>
    /// Three seconds unless the constructor is given another value.
    /// </summary>
    private TimeSpan timeout = TimeSpan.FromSeconds(3);

    internal ServiceInfosRequester(IBiDirectionalSocket socket, TimeSpan? timeout = null)
    {
      if (timeout != null)
        this.timeout = timeout.Value;
      this.socket = socket;
    }

    /// <summary>
    /// Every read sends a new request and waits up to the timeout; nothing is cached, so callers
    /// keep the result.
    /// </summary>
    public IServiceInfos ServiceInfos
    {
      get
      {
        using (var request = new ServiceInfosRequestMessage())
        {
          ServiceInfosReplyMessage reply = null;
          try
          {
            reply = (ServiceInfosReplyMessage)this.socket.Send(request, this.timeout);
          }
          catch (NetMQ.TerminatingException)
          {
            return null; 
          }
          catch (SocketException)
          {
            return null;
          }

          return new ServiceInfos
          {
            OS = reply.OsVersion.VersionString,
            ServiceType = reply.LibraryType,
            ServiceRequiresUserAuthentication = reply.ServiceRequiresUserAuthentication,
            ServiceResourceID = reply.ServiceResourceID,
          };
        }
      }
    }


  }
}
