using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BeldeVia;
using BeldeVia.Common;
using BeldeVia.Training.Service;
using Xunit;
using Control = BeldeVia.Training.Remote.Client.Control;

namespace Remote.Tests
{
    /// <summary>
    /// Two ZMQ clients of one service (Program.Start behind 007's Dongle seam): the service's notices reach the second
    /// client's workspace list and workspaces as the training program's browser listens to them.
    /// </summary>
    [Collection("service")]
    public class NotificationTests : IDisposable
    {
        readonly string workspaces = Path.Combine(Path.GetTempPath(), "notification-tests-" + Guid.NewGuid());
        readonly List<IDisposable> toDispose = new List<IDisposable>();

        public NotificationTests()
        {
            BeldeVia.Training.Local.LibraryAccess.LibraryPath = Local.Tests.Engine.LibraryPath;
            Directory.CreateDirectory(workspaces);
        }

        public void Dispose()
        {
            foreach (var d in Enumerable.Reverse(toDispose))
                d.Dispose();
            Dongle.dongle = null;
            Directory.Delete(workspaces, true);
        }

        Control Connect(string host, int port)
        {
            var control = new Control(FormsImage.Factory);
            toDispose.Add(control);
            control.Connect($"tcp://{host}:{port}");
            return control;
        }

        [Fact]
        public void SecondClient_AfterNotices_ListsNewWorkspaceAndSeesItsLock()
        {
            Dongle.dongle = new RemoteTests.DongleDouble();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            toDispose.Add(Program.Start(CommandLineParser.Parse<RalteFenServiceCommandLineOptions>(new[] { "--use-http=0", "--training-port=" + port, "--workspace-path=" + workspaces, "--gpu-mode=NoSupport" }, new RalteFenServiceCommandLineOptions()), FormsImage.Factory));
            // One control per service address: the second client goes through another name of loopback.
            var first = Connect("127.0.0.1", port);
            var second = Connect("localhost", port);

            Assert.Empty(second.Workspaces);
            var listChanged = new ManualResetEventSlim();
            ((INotifyCollectionChanged)second.Workspaces).CollectionChanged += (s, e) => listChanged.Set();
            var workspace = first.Workspaces.Add("shared");
            Assert.True(listChanged.Wait(TimeSpan.FromSeconds(10)));
            var seen = second.Workspaces.Single();
            Assert.Equal("shared", seen.DisplayName);

            Assert.False(seen.IsLocked);
            var lockChanged = new ManualResetEventSlim();
            second.workspaceNotificationHandler.WorkspacesPropertiesChanged += (s, e) => { if (e.ContainsKey(workspace.UniqueName)) lockChanged.Set(); };
            Assert.True(workspace.TryLock());
            Assert.True(lockChanged.Wait(TimeSpan.FromSeconds(10)));
            Assert.True(seen.IsLocked);
        }
    }
}
