/*
 * Wraps one NetMQ socket so that one object can both send requests and wait for their replies, and
 * also answer requests that arrive unprompted. Callers on any thread hand outgoing messages to a
 * NetMQQueue. A poller thread drains that queue onto the socket and reads from the socket, so only
 * that thread touches the socket. Each message on the wire starts with a request id frame, and on
 * a Router the peer identity comes before it. Incoming frames whose id is in the pending table
 * complete a waiting SendAndWait; all others go to the request handler on a task, and its result
 * is queued back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetMQ;
using NetMQ.Sockets;
using System.Threading;
using System.Threading.Tasks;


namespace BeldeVia.Remote.ZMQ
{
  public class BiDirectionalSocket : IDisposable
  {
    /// <summary>
    /// Turns an incoming request into the message to send back; it runs on a task, not on the
    /// poller thread.
    /// </summary>
    public delegate Message RequestHandlerDel(Message message);

    protected NetMQSocket socket;
    protected string socketID;
    public string SocketID { get { return socketID; } }

    private string uri;
    public string Uri { get { return uri; } }

    NetMQQueue<Message> queue;
    NetMQPoller pollerQueue;

    /// <summary>
    /// Maps a request id to the Message that a SendAndWait caller is blocked on. It has its own
    /// lock because the caller thread adds entries and the poller thread removes them.
    /// </summary>
    Dictionary<string, Message> pending = new Dictionary<string, Message>();
    List<Task> tasks = new List<Task>();

    RequestHandlerDel requestHandler;

    CancellationTokenSource cancellationTockenSource = new CancellationTokenSource();

    protected BiDirectionalSocket(NetMQSocket socket, string uri, RequestHandlerDel requestHandler)
    {
      this.uri = uri;

      socketID = Guid.NewGuid().ToString();
      this.socket = socket;
      this.requestHandler = requestHandler;
    }

    /// <summary>
    /// A subclass must call this once its socket is connected or bound, because the constructor
    /// does not start the poller.
    /// </summary>
    protected void initialize()
    {
      queue = new NetMQQueue<Message>();
      pollerQueue = new NetMQPoller { queue, socket };

      queue.ReceiveReady += QueueReceive;
      socket.ReceiveReady += SocketReceive;

      pollerQueue.RunAsync();
    }

    void QueueReceive(object sender, NetMQQueueEventArgs<Message> e)
    {
      //send a maximum of 1000 each time
      for (var i = 0; i < 1000; i++)
      {
        if (e.Queue.Count() == 0)
          break;

        var outgoing = e.Queue.Dequeue();
        if (outgoing.RequestID == null || outgoing.RequestID == "")
          outgoing.RequestID = "RequestID " + Guid.NewGuid().ToString();

        // Push puts frames in front, so after these pushes a Router message reads identity,
        // request id, payload, and the Router uses the first frame to choose the peer.
        outgoing.Messages.Push(outgoing.RequestID);

        if (socket is RouterSocket)
          outgoing.Messages.Push(outgoing.SocketID);

        socket.SendMultipartMessage(outgoing.Messages);
      }
    }

    public bool SendAndWait(Message outgoing, Message reply, TimeSpan? timeout = default(TimeSpan?))
    {
      try
      {
        if (outgoing.RequestID == null || outgoing.RequestID == "")
          outgoing.RequestID = "RequestID " + Guid.NewGuid().ToString();

        string id = outgoing.RequestID;
        // The entry must exist before the message is queued, or a fast reply would be taken for a
        // new request. A duplicate id makes Add throw, and that exception is not caught here.
        lock (pending)
        {
          pending.Add(id, reply);
        }

        // The reply lock is taken before enqueueing so that the poller's PulseAll, which needs the
        // same lock, cannot run before Monitor.Wait releases it; otherwise a fast reply's wake-up
        // could be lost.
        lock (reply)
        {


          queue.Enqueue(outgoing);
          bool keepWaiting = false;

          if (timeout == null)
            keepWaiting = Monitor.Wait(reply);
          else
            keepWaiting = Monitor.Wait(reply, (TimeSpan)timeout);

          // On timeout the entry is left to a throwaway message, so a late reply lands there and
          // is dropped rather than taken for a new incoming request.
          if (!keepWaiting) //we timeout
          {
            lock (pending)
            {
              if (pending.ContainsKey(id))
              {
                reply = pending[id];
                pending[id] = new Message();
              }
            }
          }

          // True only when the poller pulsed, which means reply now holds the received frames,
          // socket id and request id.
          return keepWaiting;
        }
      }
      catch (ThreadAbortException) { }

      return false;
    }

    void SocketReceive(object o, NetMQSocketEventArgs a)
    {
      //receive a maximum of 1000 each time
      for (var i = 0; i < 1000; i++)
      {
        NetMQMessage msg = null;
        if (!a.Socket.TryReceiveMultipartMessage(ref msg))
          break;

        string remoteSocketId = "";
        if (socket is RouterSocket)
          remoteSocketId = msg.Pop().ConvertToString();

        string requestId = msg.Pop().ConvertToString();

        //incoming response from a request we sent to somewhere else
        Message reply = null;
        lock (pending)
        {
          if (pending.ContainsKey(requestId))
          {
            reply = pending[requestId];
            pending.Remove(requestId);
          }
        }

        //we got a response
        if (reply != null)
        {
          reply.SocketID = remoteSocketId;
          reply.RequestID = requestId;
          reply.Messages = msg;

          Monitor.Enter(reply);
          Monitor.PulseAll(reply);
          Monitor.Exit(reply);
        }
        else
        {
          reply = new Message();
          reply.SocketID = remoteSocketId;
          reply.RequestID = requestId;
          reply.Messages = msg;

          // tasks is shared with Dispose, so it is only touched while holding its lock.
          lock (tasks)
          {
            // Finished tasks are pruned here, so the list keeps only handlers that may still be
            // running.
            tasks.RemoveAll((t) => t.IsCompleted);

            CancellationToken ct = cancellationTockenSource.Token;

            //need to handle the request and reply
            tasks.Add(Task.Factory.StartNew(() =>
            {
              Message outgoing = requestHandler(reply);
              reply.Dispose();

              // After Dispose has cancelled, the handler's result is dropped instead of going to a
              // queue that is about to be disposed.
              if (ct.IsCancellationRequested)
                return;

              queue.Enqueue(outgoing);
            }, ct, TaskCreationOptions.LongRunning, TaskScheduler.Current));
          }
        }
      }
    }

    public void Dispose()
    {
      GC.SuppressFinalize(this);

      cancellationTockenSource.Cancel();

      Task[] running;
      // Tasks are copied under the lock and waited on outside it, so the poller thread can still
      // enter SocketReceive while handlers finish.
      lock (tasks)
      {
        running = tasks.ToArray();
      }
      foreach (var t in running)
      {
        try { t.Wait(); } catch (AggregateException) { }
      }
      lock (tasks)
      {
        tasks.Clear();
      }

      // The poller is stopped before the queue and socket it drives are disposed.
      pollerQueue.Stop();
      pollerQueue.Dispose();
      queue.Dispose();
      socket.Dispose();
    }
  }
}
