/*
 * Checks whether a server is alive on a background task by sending "ping" through a Dealer and
 * expecting "pong" followed by the server's socket id. Failures in a row are counted. Reaching the
 * limit raises ServerTimeout once and stops counting until a ping succeeds again, which raises
 * ServerBack. A change in the server's socket id raises ServerChanged. Start must be called after
 * construction, and Dispose cancels the loop and waits for it before closing the socket.
 */
using System;
using System.Linq;
using NetMQ;
using BeldeVia.Remote.ZMQ;
using System.Threading.Tasks;
using System.Threading;


namespace BeldeVia.Remote.ZMQ
{
  public class Ping : IDisposable
  {
    Task task;
    BiDirectionalSocket socket;
    private int retryCount = 0;
    public event Action<string> ServerTimeout;
    public event Action<string> ServerBack;

    public string SocketID { get { return this.socket.SocketID; } }

    CancellationTokenSource tokenSource = new CancellationTokenSource();
    /// <summary>
    /// Number of failed pings in a row that triggers ServerTimeout; with the default of 1, the
    /// first failure does.
    /// </summary>
    private int maxRetryBeforeTimeout = 1;
    private string remoteSocketId = "";

    public event Action<string> ServerChanged;

    internal Ping(string uri, int maxRetryBeforeTimeout = 1)
    {
      this.maxRetryBeforeTimeout = maxRetryBeforeTimeout;
      socket = new Dealer(uri, null);
    }

    internal void Start()
    {
      CancellationToken ct = tokenSource.Token;
      task = Task.Factory.StartNew(() =>
      {
        // Every ping waits up to five seconds for its reply; only the pause between pings changes.
        TimeSpan thisWaitTime = new TimeSpan(0, 0, 5);
        TimeSpan nextWaitTime = new TimeSpan(0, 0, 5);

        bool pinging = true;
        while (!ct.IsCancellationRequested)
        {
          using (Message query = new Message())
          {
            using (Message response = new Message())
            {
              query.Messages.Append("ping");

              bool success = socket.SendAndWait(query, response, thisWaitTime);
              if (success && response.Messages.Count() > 0)
              {
                success = response.Messages.Pop().ConvertToString() == "pong";

                // The reply carries the server's socket id after "pong"; a different id than the
                // last one seen means the server was replaced.
                string remoteid = response.Messages.Pop().ConvertToString();
                if (remoteSocketId == "")
                  remoteSocketId = remoteid;
                else
                {
                  if (remoteid != remoteSocketId)
                  {
                    remoteSocketId = remoteid;
                    if (ServerChanged != null)
                      ServerChanged("");

                  }
                }
              }


              // Example with a limit of 2: the first failure sets the count to 1 and shortens the
              // pause to one second. The second sets it to 2, raises ServerTimeout and clears
              // pinging, so later failures change nothing. A success then raises ServerBack and
              // resets both the count and the pause.
              if (!success && pinging)
              {
                retryCount++;
                if (retryCount >= maxRetryBeforeTimeout)
                {
                  if (ServerTimeout != null)
                    ServerTimeout(socket.Uri);

                  pinging = false;
                }
                nextWaitTime = new TimeSpan(0, 0, 1);
              }
              else
              {
                if (!pinging && success)
                {
                  pinging = true;

                  if (ServerBack != null)
                    ServerBack(socket.Uri);

                  nextWaitTime = new TimeSpan(0, 0, 5);
                  retryCount = 0;
                }
                else if (success && retryCount > 0)
                {
                  retryCount = 0;
                  //retry was sucessfull
                  nextWaitTime = new TimeSpan(0, 0, 5);
                }
              }
            }
          }
          // The sleep does not watch the token, so Dispose can wait up to one pause plus one reply
          // timeout.
          Thread.Sleep(nextWaitTime);
        }

      }, tokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Current);
    }

    public void Dispose()
    {
      try
      {
        tokenSource.Cancel();
        if (task != null)
        {
          try { task.Wait(); } catch (AggregateException) { }
          task.Dispose();
        }

        tokenSource.Dispose();
        socket.Dispose();
      }
      catch (ObjectDisposedException) { }
    }
  }
}
