/*
 * Presents a stream held by a remote StreamsHandler as a read-only, non-seekable Stream. Each Read
 * or Length call sends a "Stream" request through the shared socket and blocks up to 60 seconds
 * for the reply, throwing TimeoutException if none comes.
 */
using System;
using System.IO;


namespace BeldeVia.Remote.ZMQ
{
  class ZMQInputStream : Stream
  {
    BiDirectionalSocket socket;
    string streamId;
    string hostGuid;

    /// <summary>
    /// streamId must have the "id@owner" form that StreamsHandler produces. The part after "@"
    /// becomes the query's SocketID, which goes on the wire only when the socket is a Router.
    /// </summary>
    public ZMQInputStream(BiDirectionalSocket dealer, string streamId)
    {
      this.socket = dealer;
      var ids = streamId.Split('@');

      this.streamId = ids[0];
      this.hostGuid = ids[1];
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
      using (Message query = new Message())
      {
        using (Message response = new Message())
        {
          query.SocketID = this.hostGuid;
          query.Messages.Append("Stream");
          query.Messages.Append("Read");
          query.Messages.Append(this.streamId);
          query.Messages.Append(count.ToString());
          if (!socket.SendAndWait(query, response, new TimeSpan(0, 0, 60)))
          {
            throw new TimeoutException("");
          }

          int read = 0;

          // Response frames are copied one after another in order. An empty frame adds nothing, so
          // an unknown or finished stream reads as 0 bytes, the usual end-of-stream signal.
          while (response.Messages.Count() > 0)
          {
            var data = response.Messages.Pop();
            // This check keeps the copy within the count the caller asked for, so a larger reply
            // cannot write past the caller's buffer range.
            if (data.MessageSize < 0 || data.MessageSize > count - read)
            {
              throw new IOException("Received more data than requested.");
            }
            Buffer.BlockCopy(data.Buffer, 0, buffer, offset + read, data.MessageSize);
            read += data.MessageSize;
          }

          return read;
        }
      }
    }

    public override bool CanRead { get { return true; } }
    public override bool CanSeek { get { return false; } }
    public override bool CanWrite { get { return false; } }
    public override void Flush()
    {
      throw new NotImplementedException();
    }

    public override long Length
    {
      get
      {
        using (Message query = new Message())
        {
          using (Message response = new Message())
          {
            query.SocketID = this.hostGuid;
            query.Messages.Append("Stream");
            query.Messages.Append("Length");
            query.Messages.Append(this.streamId);
            if (!socket.SendAndWait(query, response, new TimeSpan(0, 0, 60)))
            {
              throw new TimeoutException("");
            }

            // The first reply frame holds the remote stream's length as decimal text.
            return long.Parse(response.Messages.Pop().ConvertToString());
          }
        }
      }
    }

    public override long Position
    {
      get
      {
        throw new NotImplementedException();
      }
      set
      {
        throw new NotImplementedException();
      }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
      throw new NotImplementedException();
    }

    public override void SetLength(long value)
    {
      throw new NotImplementedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
      throw new NotImplementedException();
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }
  }
}
