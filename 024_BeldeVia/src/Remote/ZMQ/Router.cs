/*
 * Creates the server side: a Router socket with its GUID as identity, bound to the uri with no
 * linger, then starts the shared poller.
 */
using System;
using System.Text;
using NetMQ;
using NetMQ.Sockets;


namespace BeldeVia.Remote.ZMQ
{
  class Router : BiDirectionalSocket
  {
    internal Router(string uri, RequestHandlerDel requestHandler)
      : base(new RouterSocket(), uri, requestHandler)
    {
      socket.Options.Identity = Encoding.ASCII.GetBytes(socketID);

      socket.Bind(uri);
      socket.Options.Linger = new TimeSpan(0);
      base.initialize();
    }
  }
}
