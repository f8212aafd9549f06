using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BeldeVia;
using BeldeVia.Common;
using BeldeVia.Remote.Connection;
using BeldeVia.Remote.ImageSerialization;
using BeldeVia.Training.Service;
using Xunit;
using static BeldeVia.Common.Dongle;
using Control = BeldeVia.Training.Remote.Client.Control;

namespace Remote.Tests
{
    /// <summary>
    /// Service and client in the test process on loopback and free ports; the licence check is passed
    /// through 007's Dongle seam, the engine is the stand-in of stubs/engine.
    /// </summary>
    [Collection("service")]
    public class RemoteTests : IDisposable
    {
        /// <summary>
        /// Returns true for exactly two product codes, whether or not a serial number is given. It
        /// lists no products, finds no local dongle and refuses to parse serial numbers. HttpTests
        /// and ServiceStartTests reuse it.
        /// </summary>
        internal class DongleDouble : IDongle
        {
            public bool TestRalteFenProductCode(ProductCode productCode) => productCode == ProductCode.NET || productCode == ProductCode.RalteFenToolSuite;
            public bool TestRalteFenProductCode(ProductCode productCode, string serialNumber) => TestRalteFenProductCode(productCode);
            public List<ProductInfo> ListDongleProductCodes(string serialNumber) => new List<ProductInfo>();
            /// <summary>
            /// Throws NotSupportedException, so any start path that parses a serial number fails
            /// the test instead of passing quietly.
            /// </summary>
            public bool ParseSerialNumber(string serialString, out ushort boxMask, out uint serialNumber) => throw new NotSupportedException();
            public DongleInfo GetLocalDongleWithProductCode(ProductCode productCode) => null;
        }

        /// <summary>
        /// One uniquely named folder per test instance; the services write their workspaces here
        /// and Dispose removes it.
        /// </summary>
        readonly string workspaces = Path.Combine(Path.GetTempPath(), "remote-tests-" + Guid.NewGuid());
        readonly List<IDisposable> toDispose = new List<IDisposable>();

        public RemoteTests()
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

        /// <summary>
        /// The OS assigns a free port when asked for port 0. Stopping the listener before returning
        /// leaves the port unbound for the caller; ServiceStartTests uses this as well.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Draws a white ellipse of half the width and height, centred on an otherwise empty
        /// bitmap. For example, 64x64 gives a 32x32 ellipse at (16,16), so wider images give wider
        /// ellipses.
        /// </summary>
        static IImage Image(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.FillEllipse(Brushes.White, width / 4, height / 4, width / 2, height / 2);
                // Encodes as PNG and rewinds the stream, then loads it before the bitmap and
                // stream are disposed.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                return FormsImage.Factory.Load(ms);
            }
        }

        int StartService()
        {
            // Must come before Program.Start, which fails with LicenseException when no dongle is
            // set (see Start_WithoutLicence).
            Dongle.dongle = new DongleDouble();
            int port = FreePort();
            toDispose.Add(Program.Start(Options(port), FormsImage.Factory));
            return port;
        }

        /// <summary>
        /// --use-http=0 turns the HTTP listener off, so the service serves clients on
        /// --training-port.
        /// </summary>
        RalteFenServiceCommandLineOptions Options(int port) =>
            CommandLineParser.Parse<RalteFenServiceCommandLineOptions>(new[] { "--use-http=0", "--training-port=" + port, "--workspace-path=" + workspaces, "--gpu-mode=NoSupport" }, new RalteFenServiceCommandLineOptions());

        Control Connect(string host, int port)
        {
            var control = new Control(FormsImage.Factory);
            // Registered before Connect, so the client is disposed even if connecting throws, as
            // it does in Connect_WhereNothingListens.
            toDispose.Add(control);
            control.Connect($"tcp://{host}:{port}");
            return control;
        }

        [Fact]
        public void Start_WithoutLicence_EndsInLicenceError()
        {
            // Clears any dongle left by an earlier test, so Start meets the missing licence.
            Dongle.dongle = null;
            Assert.Throws<LicenseException>(() => Program.Start(Options(FreePort()), FormsImage.Factory));
        }

        [Fact]
        public void Service_AnswersServiceInfos_SecondStartOnSamePortRefused()
        {
            int port = StartService();
            var control = Connect("127.0.0.1", port);
            Assert.Equal(BeldeVia.Remote.LibraryTypeEnum.Training, control.ServiceInfos.ServiceType);
            Assert.Equal(Environment.OSVersion.VersionString, control.ServiceInfos.OS);
            // The first service still holds the port, so a second Start on it must throw
            // RuntimeException.
            Assert.Throws<RuntimeException>(() => Program.Start(Options(port), FormsImage.Factory));
        }

        [Fact]
        public void Client_CreatesWorkspaceStreamTool_AddsImages_Trains_Processes()
        {
            var control = Connect("127.0.0.1", StartService());
            Assert.Empty(control.Workspaces);
            var workspace = control.Workspaces.Add("ws");
            Assert.Equal(new[] { "ws" }, control.Workspaces.Select(w => w.DisplayName));
            var stream = workspace.Streams.Add("stream");
            var tool = stream.Tools.Add("tool", ToolType.GreenStandard);
            // Widths are 64 + 8·i, that is 64, 72, 80 and 88. image0 and image2 (64, 80) are
            // tagged small, image1 and image3 (72, 88) large.
            for (int i = 0; i < 4; i++)
                stream.Database.AddImage(Image(64 + 8 * i, 64), "image" + i);
            var green = (BeldeVia.Training.IGreenDatabase)tool.Database;
            green.Tag("name='image[02]*'", "small");
            green.Tag("name='image[13]*'", "large");
            tool.Train();
            tool.Wait();
            var lib = (BeldeVia.Training.ILibraryAccess)control.LibraryAccess;
            // Calls Process through the raw library access with three empty strings and a 64x64
            // image; only a non-empty result is required.
            var result = lib.Process(workspace.UniqueName, stream.Name, tool.Name, "", "", "", Image(64, 64));
            Assert.False(string.IsNullOrEmpty(result));
        }

        [Fact]
        public void SecondClient_SeesNewWorkspaceAndLock_ReleasedWhenFirstLeaves()
        {
            int port = StartService();
            // One control per service address: the second client goes through another name of loopback.
            var first = Connect("127.0.0.1", port);
            var second = Connect("localhost", port);
            // Read once, the second client's listing is cached: the notices must drop it.
            Assert.Empty(second.Workspaces);
            // Set by the first CollectionChanged the second client's listing raises.
            var listChanged = new ManualResetEventSlim();
            ((INotifyCollectionChanged)second.Workspaces).CollectionChanged += (s, e) => listChanged.Set();
            var workspace = first.Workspaces.Add("shared");
            // Waits up to 10 s for the notice of the workspace the first client added.
            Assert.True(listChanged.Wait(TimeSpan.FromSeconds(10)));
            var seen = second.Workspaces.Single();
            Assert.Equal("shared", seen.DisplayName);

            Assert.False(seen.IsLocked);
            var lockChanged = new ManualResetEventSlim();
            // Only notices whose changed set contains this workspace's unique name count, so
            // changes to other workspaces cannot trip the wait.
            second.workspaceNotificationHandler.WorkspacesPropertiesChanged += (s, e) => { if (e.ContainsKey(workspace.UniqueName)) lockChanged.Set(); };
            Assert.True(workspace.TryLock());
            Assert.True(lockChanged.Wait(TimeSpan.FromSeconds(10)));
            Assert.True(seen.IsLocked);
            // While the first client holds the lock, the second client's TryLock must fail.
            Assert.False(seen.TryLock());

            var released = new ManualResetEventSlim();
            // A separate event, so only property notices about this workspace that arrive after
            // this point trip it.
            second.workspaceNotificationHandler.WorkspacesPropertiesChanged += (s, e) => { if (e.ContainsKey(workspace.UniqueName)) released.Set(); };
            first.Dispose();
            // Disposing the first client must release its lock and notify the second client; up to
            // 40 s are allowed for that notice.
            Assert.True(released.Wait(TimeSpan.FromSeconds(40)));
            Assert.True(seen.TryLock());
        }

        [Fact]
        public void LargeImage_TravelsAsStream()
        {
            var control = Connect("127.0.0.1", StartService());
            var stream = control.Workspaces.Add("large").Streams.Add("stream");
            // 1025 × 1024 = 1,049,600 pixels, just over 1024 × 1024 = 1,048,576, and the round
            // trip must keep both dimensions.
            var name = stream.Database.AddImage(Image(1025, 1024), "large");
            using (var image = stream.GetImage(name))
                Assert.Equal((1025, 1024), (image.Width, image.Height));
            // Over one megapixel an image is sent as a stream (smaller ones, as in the other tests, as one block).
            using (var streams = new BeldeVia.Remote.Stream.OutgoingStreamService())
            using (var image = Image(1025, 1024))
                Assert.IsType<StreamImageContext>(new SizedBasedImageSerializationContextFactory().CreateImageSerializationContext(image, streams, Guid.NewGuid()));
        }

        [Fact]
        public void ConnectionMonitor_ReportsStoppedServiceAndItsReturn()
        {
            int port = FreePort();
            // Built directly on a workspace manager over the temp folder rather than through
            // Program.Start, so the test can dispose it and start it again on the same port.
            var service = new BeldeVia.Remote.Service.Service(new BeldeVia.Training.Remote.Service.LibraryAccess(BeldeVia.Training.Local.WorkspaceDirectory.CreateWorkspaceManager(workspaces)), FormsImage.Factory);
            toDispose.Add(service);
            service.Start(port);
            var monitor = (ConnectionMonitor)Connect("127.0.0.1", port).ConnectionMonitor;
            // Short wait times let the monitor report the loss and the return well within the 15 s
            // waits below.
            monitor.DefaultWaitTime = TimeSpan.FromSeconds(1);
            monitor.DisconnectedWaitTime = TimeSpan.FromMilliseconds(200);
            var timedOut = new ManualResetEventSlim();
            var recovered = new ManualResetEventSlim();
            monitor.ServerTimedOut += (s, uri) => timedOut.Set();
            monitor.ServerConnectionRecovered += (s, uri) => recovered.Set();

            // Stopping the service cuts the client's connection; the monitor must raise
            // ServerTimedOut.
            service.Dispose();
            Assert.True(timedOut.Wait(TimeSpan.FromSeconds(15)));
            // Retries the restart while Start throws RuntimeException (the exception a busy port
            // gives), 100 ms apart. At i = 50 the filter is false, so the exception escapes and
            // fails the test.
            for (int i = 0; ; i++)
            {
                try { service.Start(port); break; }
                catch (RuntimeException) when (i < 50) { Thread.Sleep(100); }
            }
            Assert.True(recovered.Wait(TimeSpan.FromSeconds(15)));
        }

        [Fact]
        public void Connect_WhereNothingListens_TimesOut()
        {
            // A port just found free has no listener, so Connect must throw TimeoutException
            // carrying the client's resource message.
            var e = Assert.Throws<TimeoutException>(() => Connect("127.0.0.1", FreePort()));
            Assert.Equal(RalteFen.NET.Remote.Properties.Resources.AConnectionCouldNotBeEstablishedWithTheHostPlease, e.Message);
        }
    }
}
