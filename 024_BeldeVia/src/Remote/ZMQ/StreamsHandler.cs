/*
 * Serves local streams to remote readers. SendStream and SendImageStream register a stream under a
 * new GUID and append an "id@owner" frame to the given message for the peer to use. Length and
 * ReadStream then answer that peer's requests, taking the id from the next input frame. A stream's
 * entry is dropped once a read comes up short.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetMQ;

namespace BeldeVia.Remote.ZMQ
{
  class StreamsHandler
  {
    BiDirectionalSocket socket;

    internal const int MaxMessageSize = 1048576;

    /// <summary>
    /// Each registered stream keeps its own 1 MiB buffer, which every ReadStream call on it reuses.
    /// </summary>
    Dictionary<string, Tuple<Array, Stream>> outgoingStreams = new Dictionary<string, Tuple<Array, Stream>>();

    public StreamsHandler(BiDirectionalSocket socket)
    {
      this.socket = socket;
    }

    public Message SendStream(Stream stream, Message message)
    {
      message.Messages.Append("stream");
      string id = Guid.NewGuid().ToString();
      message.Messages.Append(id + "@" + socket.SocketID);
      lock (outgoingStreams)
        outgoingStreams.Add(id, new Tuple<Array, Stream>(new byte[MaxMessageSize], stream));


      return message;
    }

    public Message SendImageStream(Stream stream, string hostGuid, Message message, ImageFormat imageFormat = ImageFormat.Png)
    {
      message.Messages.Append("image");
      message.Messages.Append("stream");
      message.Messages.Append(imageFormat.ToString());
      string id = Guid.NewGuid().ToString();
      message.Messages.Append(id + "@" + hostGuid);
      lock (outgoingStreams)
        outgoingStreams.Add(id, new Tuple<Array, Stream>(new byte[MaxMessageSize], stream));


      return message;
    }

    public Message Length(Message input, Message output)
    {
      var id = input.Messages.Pop().ConvertToString();
      lock (outgoingStreams)
        if (outgoingStreams.ContainsKey(id))
          output.Messages.Append(outgoingStreams[id].Item2.Length.ToString());

      return output;
    }

    public Message ReadStream(Message input, Message output)
    {
      var id = input.Messages.Pop().ConvertToString();
      int length = int.Parse(input.Messages.Pop().ConvertToString());
      Stream stream = null;
      byte[] buffer = null;
      lock (outgoingStreams)
        if (outgoingStreams.ContainsKey(id))
        {
          stream = outgoingStreams[id].Item2;
          buffer = (byte[])outgoingStreams[id].Item1;
        }

      if (stream == null)
      {
        // An unknown id yields one empty frame, which the reading side counts as zero bytes.
        output.Messages.Append("");
      }
      else
      {
        int left = length;
        int total = 0;
        int read = 1;
        // Each Read becomes one frame of at most 1 MiB. For example, asking for 2,500,000 bytes
        // from a stream that fills every read gives frames of 1,048,576, 1,048,576 and 402,848
        // bytes.
        while (left > 0 && read > 0)
        {
          int toRead = 0;
          if (buffer.Length < left)
            toRead = buffer.Length;
          else
            toRead = left;

          read = stream.Read(buffer, 0, toRead);

          total += read;
          left -= read;
          var netmqMessage = new NetMQFrame(read);
          Buffer.BlockCopy(buffer, 0, netmqMessage.Buffer, 0, read);
          output.Messages.Append(netmqMessage);
        }

        // Getting fewer bytes than requested counts as end of stream, so the entry is removed and
        // later reads on that id get the empty reply.
        if (read == 0 || total < length)
        {
          //finished!
          lock (outgoingStreams)
            outgoingStreams.Remove(id);
        }


      }

      return output;
    }
  }
}
