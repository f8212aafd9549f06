/*
 * Holds a request id, a peer socket id and the frames of one message. Dispose empties the frames
 * but leaves the object usable.
 */
using System;
using NetMQ;

namespace BeldeVia.Remote.ZMQ
{
  public class Message:IDisposable
  {
    public string RequestID { get; set; }

    public string SocketID { get; set; }

    NetMQMessage messages = new NetMQMessage(4);

    public NetMQMessage Messages { get { return messages; } set { messages = value; } }

    public void Dispose()
    {
      messages.Clear();
    }
  }
}
