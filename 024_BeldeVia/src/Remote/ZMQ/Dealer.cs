/*
 * Creates the client side: a Dealer socket whose identity is its own GUID, connected to the uri
 * with no linger, then starts the shared poller.
 */
using System;
using System.Text;
using NetMQ.Sockets;
using NetMQ;

namespace BeldeVia.Remote.ZMQ
{
  class Dealer : BiDirectionalSocket
  {
    public Dealer(string uri, RequestHandlerDel requestHandler)
      : base(new DealerSocket(), uri, requestHandler)
    {
      socket.Options.Identity = Encoding.ASCII.GetBytes(socketID);

      socket.Connect(uri);
      socket.Options.Linger = new TimeSpan(0);

      base.initialize();
    }
  }
}
