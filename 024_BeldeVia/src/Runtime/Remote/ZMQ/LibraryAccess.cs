using System;
using System.Reflection;
using System.Windows;
using System.IO;

using BeldeVia;
using BeldeVia.Remote;
using BeldeVia.Remote.ZMQ;


namespace BeldeVia.Runtime.Remote.ZMQ
{
    /// <summary>
    /// Runtime service client. Calls are forwarded through MakeRequest, which identifies the
    /// operation by the current method.
    /// </summary>
    public class LibraryAccess : BeldeVia.Remote.ZMQ.LibraryAccess, BeldeVia.Runtime.Remote.ILibraryAccess
    {
        /// <summary>
        /// Creates a reference to the Service that listens at the address specified by uri
        /// </summary>
        /// <param name="uri">URI of the Service that this library connects to</param>
        /// <param name="imageFactory">An instance of ImageFactory</param>
        /// <param name="firstConnectionTimeout">Time until connection to host is considered failed</param>
        /// <param name="firstConnectionTimeoutHandler">Function called when the initial connection times out</param>
        /// <param name="serverTimeout">Function called when the connection to the server is broken</param>
        /// <param name="serverBack">Function called when the connection to the server is regained</param>
        public LibraryAccess(
            string uri,
            BeldeVia.IImageFactory imageFactory,
            TimeSpan? firstConnectionTimeout = default(TimeSpan?),
            Action<string> firstConnectionTimeoutHandler = null,
            Action<string> serverTimeout = null,
            Action<string> serverBack = null)
            : base(uri, imageFactory, firstConnectionTimeout, firstConnectionTimeoutHandler, serverTimeout, serverBack, null, 1)
        {
        }

        /// <summary>
        /// Reads a workspace file and sends it through OpenWorkspaceFromMemory. FileMode.Open
        /// throws if the path does not exist.
        /// </summary>
        void ILibraryAccess.OpenWorkspaceFromFile(string name, string path)
        {
            // The file is held open only until the request returns, then disposed.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                ((ILibraryAccess)this).OpenWorkspaceFromMemory(name, stream);
            }
        }

        void ILibraryAccess.OpenWorkspaceFromMemory(string workspace, Stream stream)
        {
            // The argument order, workspace then stream, must match the parameter order.
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream });
        }

        void ILibraryAccess.CloseWorkspace(string workspace)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace });
        }

        string ILibraryAccess.GetToolInfo(string workspace, string streamName, string toolName)
        {
            // The cast throws if the reply is not a string.
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, streamName, toolName });
        }
    }
}
