using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Windows;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// Receives single messages over a pipe unique to this process and passes each to the callback
    /// on its own thread.
    /// </summary>
    public class PipeServer
    {
        Action<string> OnMessage;

        public void ClosePipe()
        {
            Server.Dispose();
            Server = null;
        }

        public PipeServer(Action<string> onMessage)
        {
            OnMessage = onMessage;
        }

        /// <summary>
        /// The process ID in the name gives each running instance its own pipe, so a sender must
        /// know the target's ID.
        /// </summary>
        string PipeName { get { var proc = Process.GetCurrentProcess(); return "raltefen_" + proc.Id; } }

        NamedPipeServerStream Spawn()
        {
            // One client at a time; after each message this instance is closed and a new one is
            // spawned. Byte mode: the one Read below takes the argument as in message mode, which
            // Mono on Linux does not support.
            return new NamedPipeServerStream(PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        }

        NamedPipeServerStream Server { get; set; }

        public void Listen()
        {
            try
            {
                Server = Spawn();
                Server.BeginWaitForConnection(WaitForConnectionCallBack, Server);
            }
            catch (System.IO.IOException)
            {
                // There is already a server running
            }
        }

        /// <summary>
        /// ClosePipe disposing the server during a pending wait ends up here as
        /// ObjectDisposedException, which stops listening without a message.
        /// </summary>
        void WaitForConnectionCallBack(IAsyncResult iar)
        {
            try
            {
                // Get the pipe
                Server = (NamedPipeServerStream)iar.AsyncState;
                // End waiting for the connection
                Server.EndWaitForConnection(iar);

                // Read the data
                var buf = new byte[255];
                // Only the first 255 bytes of a message are read.
                int l = Server.Read(buf, 0, 255);
                var stringData = Encoding.UTF8.GetString(buf, 0, l);

                // The callback runs on a new thread so a slow handler does not delay reopening the
                // pipe; it must marshal to the UI thread itself.
                var messageThread = new Thread(() =>
                {
                    OnMessage(stringData);
                });
                messageThread.Start();

                //Kill current pipe
                Server.Close();
                Server = null;

                //Create a new pipe
                Server = Spawn();
                Server.BeginWaitForConnection(WaitForConnectionCallBack, Server);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (System.Exception ex)
            {
                ((NamedPipeServerStream)iar.AsyncState).Close();
                Listen();
                MessageBox.Show(ex.Message);
            }
        }

    }
}
