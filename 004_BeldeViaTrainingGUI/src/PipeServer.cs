/*
 * Listens on a named pipe unique to this process for short text messages and passes each one to
 * the callback on a new thread. Listen creates the first server stream and starts an asynchronous
 * wait. Each connection that completes is read once, then its stream is closed and a new one is
 * created and waited on, so clients are served one at a time. ClosePipe disposes the stream that
 * is waiting, and an ObjectDisposedException in the callback then ends the cycle without creating
 * another stream.
 */
using System;
using BeldeVia.ITS;
using BeldeVia.Training.UI;
using System.Diagnostics;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Windows;
using BeldeVia.Common.Recipe;

namespace BeldeVia.Training.GUI
{
    #region PipeServer

    public class PipeServer
    {
        private Action<string> OnMessage;

        /// <summary>
        /// Sets Server to null after disposing it; a second call before Listen would dispose null.
        /// </summary>
        public void ClosePipe()
        {
            Server.Dispose();
            Server = null;
        }

        public PipeServer(Action<string> onMessage)
        {
            OnMessage = onMessage;
        }

        #region PipeServer stuff

        private string PipeName
        {
            get
            {
                var currentProcess = Process.GetCurrentProcess();
                // Adds the process id, so each running instance listens on its own pipe name.
                var name = $"raltefen_{currentProcess.Id}";
                return name;
            }
        }

        private NamedPipeServerStream Spawn()
        {
            // Inbound only, at most one instance, message mode, asynchronous so that
            // BeginWaitForConnection can be used.
            return new NamedPipeServerStream(PipeName, PipeDirection.In, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous);
        }

        private NamedPipeServerStream Server { get; set; }

        public void Listen()
        {
            try
            {
                Server = Spawn();
                Server.BeginWaitForConnection(WaitForConnectionCallBack, Server);

            }
            catch (BeldeVia.Exception)
            { }

        }

        private void WaitForConnectionCallBack(IAsyncResult iar)
        {
            string stringData;
            try
            {


                Server = (NamedPipeServerStream)iar.AsyncState;
                Server.EndWaitForConnection(iar);

                var bytesRead = new byte[255];
                // A single read of at most 255 bytes; anything longer in the message is not read
                // before the stream is closed.
                var index = Server.Read(bytesRead, 0, 255);

                stringData = Encoding.UTF8.GetString(bytesRead, 0, index);
                // The callback runs on its own thread, so a slow handler does not hold up waiting
                // for the next client.
                var t = new Thread(() => { OnMessage.Invoke(stringData); });
                t.Start();

                Server.Close();
                Server = null;
                // Replaces the closed stream, since each server instance handles only one
                // connection.
                Server = Spawn();
                Server.BeginWaitForConnection(WaitForConnectionCallBack, Server);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (System.Exception E)
            {
                ((NamedPipeServerStream)iar.AsyncState).Close();
                // Tries to keep listening after a failure; if creating the new stream also fails,
                // the server stops listening and the error is still shown.
                try
                {
                    Server = Spawn();
                    Server.BeginWaitForConnection(WaitForConnectionCallBack, Server);
                }
                catch (System.Exception)
                {
                }
                MessageBox.Show(E.Message);
            }
        }
        #endregion
    }

    #endregion

}
