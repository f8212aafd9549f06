/*
 * Runs the training service over HTTP inside the test process and talks to it either with a plain
 * HttpClient or through HttpControl clients. StartService installs the dongle double, reserves a
 * loopback port and starts Program with HTTP enabled. Connect opens a client on the address
 * StartService returns. Each started service and client goes onto toDispose, and Dispose closes
 * them in reverse order before it clears Dongle.dongle and deletes this instance's workspace
 * folder. Grey supplies flat 32x32 PNG images for tagging, training and processing.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using BeldeVia;
using BeldeVia.Common;
using BeldeVia.Training.Service;
using RalteFen.NET.Interfaces;
using Xunit;
using HttpControl = BeldeVia.Training.Remote.Client.Http.HttpControl;

namespace Remote.Tests
{
    /// <summary>
    /// The HTTP service (Program.Start with --use-http=1 on a free loopback port) and the HttpControl client in the test
    /// process; the licence check is passed through 007's Dongle seam, the engine is the stand-in of stubs/engine.
    /// </summary>
    [Collection("service")]
    public class HttpTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one class instance per test, so each test gets its own uniquely named
        /// workspace folder; Dispose deletes it recursively.
        /// </summary>
        readonly string workspaces = Path.Combine(Path.GetTempPath(), "http-tests-" + Guid.NewGuid());
        /// <summary>
        /// Filled in creation order: the service first, then its clients. Walking it backwards
        /// closes the clients before the service they are connected to.
        /// </summary>
        readonly System.Collections.Generic.List<IDisposable> toDispose = new System.Collections.Generic.List<IDisposable>();
        /// <summary>
        /// Kept so a test can reach the service's own in-process parts through started.Parts.
        /// </summary>
        Program.Started started;

        public HttpTests()
        {
            // Points the local library loader at the engine library the local tests use; this has
            // to happen before Program.Start loads it.
            BeldeVia.Training.Local.LibraryAccess.LibraryPath = Local.Tests.Engine.LibraryPath;
            Directory.CreateDirectory(workspaces);
        }

        public void Dispose()
        {
            // Reverse order, so clients added after the service are disposed before it.
            foreach (var d in Enumerable.Reverse(toDispose))
                d.Dispose();
            // Dongle.dongle is static and shared by the whole "service" collection, so resetting
            // it keeps this class's double out of later tests.
            Dongle.dongle = null;
            Directory.Delete(workspaces, true);
        }

        string StartService()
        {
            // Program.Start throws LicenseException when no dongle is installed (RemoteTests
            // checks this), so the double must be in place first.
            Dongle.dongle = new RemoteTests.DongleDouble();
            // Port 0 lets the OS pick a free loopback port. The listener only reads that number
            // and stops again, so the service can bind the port itself.
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var uri = "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Parsed by the program's own command line parser. --use-http=1 makes the service
            // listen at uri, and the workspace path is this instance's temp folder.
            var options = CommandLineParser.Parse<RalteFenServiceCommandLineOptions>(new[] { "--use-http=1", "--http-address=" + uri, "--workspace-path=" + workspaces, "--gpu-mode=NoSupport" }, new RalteFenServiceCommandLineOptions());
            // started is assigned in the same expression that registers the service for disposal,
            // so both refer to one object.
            toDispose.Add(started = Program.Start(options, FormsImage.Factory));
            return uri;
        }

        HttpControl Connect(string uri)
        {
            // Registered before Connect, so the client is still disposed if connecting throws.
            var control = new HttpControl(FormsImage.Factory);
            toDispose.Add(control);
            control.Connect(uri);
            return control;
        }

        static IImage Grey(int value)
        {
            // Uses value for red, green and blue alike. It must lie in 0..255, otherwise
            // Color.FromArgb throws.
            using (var bitmap = new System.Drawing.Bitmap(32, 32))
            using (var ms = new MemoryStream())
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                    g.Clear(System.Drawing.Color.FromArgb(value, value, value));
                // Encodes the bitmap as PNG and rewinds to 0 so Load reads from the start. Loading
                // happens before the using blocks dispose the bitmap and the stream.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                return FormsImage.Factory.Load(ms);
            }
        }

        [Fact]
        public void Service_AnswersServerInfos()
        {
            var uri = StartService();
            using (var client = new HttpClient())
            using (var response = client.GetAsync(uri + "/serverinfos/").Result)
            {
                Assert.True(response.IsSuccessStatusCode);
                // Single throws unless the ServerID header has exactly one value, and that value
                // must parse as a Guid.
                Assert.True(Guid.TryParse(response.Headers.GetValues("ServerID").Single(), out _));
                // Reads the response body as JSON into ServiceInfos with the data contract
                // serializer.
                var infos = (BeldeVia.Remote.Message.ServiceInfos)new DataContractJsonSerializer(typeof(BeldeVia.Remote.Message.ServiceInfos)).ReadObject(response.Content.ReadAsStreamAsync().Result);
                Assert.Equal(BeldeVia.Remote.LibraryTypeEnum.Training, infos.ServiceType);
                // The service runs in the same process as the test, so its OS string must equal
                // this process's Environment.OSVersion.ToString().
                Assert.Equal(Environment.OSVersion.ToString(), infos.OS);
                Assert.False(infos.ServiceRequiresUserAuthentication);
            }
        }

        [Fact]
        public void HttpControl_CreatesWorkspace_AddsImages_Trains_Processes()
        {
            var control = Connect(StartService());
            Assert.Equal(BeldeVia.Remote.LibraryTypeEnum.Training, control.ServiceInfos.ServiceType);
            Assert.Empty(control.Workspaces);
            var workspace = control.Workspaces.Add("ws");
            Assert.Equal(new[] { "ws" }, control.Workspaces.Select(w => w.DisplayName));
            var stream = workspace.Streams.Add("stream");
            var tool = stream.Tools.Add("tool", ToolType.GreenStandard);
            var green = (BeldeVia.Training.IGreenDatabase)tool.Database;
            // Values alternate by index: good0 and good2 are grey 60, good1 and good3 are grey
            // 180.
            for (int i = 0; i < 4; i++)
                green.AddImage(Grey(i % 2 == 0 ? 60 : 180), "good" + i + ".png");
            // The filter 'good[02]*' selects good0.png and good2.png and tags them dark; the next
            // line tags good1 and good3 bright.
            green.Tag("name='good[02]*'", "dark");
            green.Tag("name='good[13]*'", "bright");
            tool.Train();
            // Blocks until training has finished, so Process below uses the trained tool.
            tool.Wait();
            // A grey-60 image looks like the dark training images, so the first view of the "tool"
            // marking must have dark as its best tag.
            using (var image = Grey(60))
            using (var sample = stream.Process(image))
                Assert.Equal("dark", ((IGreenView)sample.Markings["tool"].Views[0]).BestTag.Name);
        }

        [Fact]
        public void EnumArgument_ReachesTheEngineAsSent()
        {
            var control = Connect(StartService());
            var tool = control.Workspaces.Add("ws").Streams.Add("stream").Tools.Add("tool", ToolType.GreenStandard);
            var green = (BeldeVia.Training.IGreenDatabase)tool.Database;
            // i = 0 gives grey 60 and i = 1 gives 60 + 120 = 180, one image per tag.
            for (int i = 0; i < 2; i++)
                green.AddImage(Grey(60 + 120 * i), "img" + i + ".png");
            green.Tag("name='img0*'", "dark");
            green.Tag("name='img1*'", "bright");
            // A high epoch count keeps training running long enough for the busy check that
            // follows.
            tool.ParametersBase["training_parameters/count_epochs"] = "500";
            tool.Train();
            // Waiting on Processing must not wait for the training that runs.
            ((BeldeVia.Training.ILibraryAccess)control.LibraryAccess).WaitOnTask("ws", "stream", "tool", BeldeVia.Training.ToolTask.Processing, 0);
            tool.Stream.Tools.Invalidate();
            Assert.True(tool.Status.IsBusy);
            // Stops the long training run and waits for the Training task to end, so Dispose does
            // not meet a running task.
            tool.Interrupt();
            tool.Wait(BeldeVia.Training.ToolTask.Training);
        }

        [Fact]
        public void EngineError_ComesBackAsSameExceptionTypeAndMessage()
        {
            var control = Connect(StartService());
            // The in-process Control among started.Parts calls the engine directly, so its
            // exception is the reference the remote call is compared with.
            var local = (BeldeVia.Training.ILibraryAccess)started.Parts.OfType<BeldeVia.Control>().Single().LibraryAccess;
            var expected = Record.Exception(() => local.ListStreams("missing"));
            var actual = Record.Exception(() => ((BeldeVia.Training.ILibraryAccess)control.LibraryAccess).ListStreams("missing"));
            Assert.IsAssignableFrom<BeldeVia.Exception>(expected);
            // IsType requires the exact runtime type, not a subtype, so the remote side has to
            // recreate the same exception class.
            Assert.IsType(expected.GetType(), actual);
            Assert.Equal(expected.Message, actual.Message);
        }

        [Fact]
        public void WorkspaceLockedByOneClient_IsRefusedToTheOther()
        {
            var uri = StartService();
            var first = Connect(uri);
            // The trailing slash gives a second address string for the same service, as
            // RemoteTests does with localhost, so a second client can be made.
            var second = Connect(uri + "/");
            var workspace = first.Workspaces.Add("shared");
            Assert.True(workspace.TryLock());
            var seen = second.Workspaces.Single(w => w.DisplayName == "shared");
            Assert.True(seen.IsLocked);
            Assert.False(seen.TryLock());
            // Once the first client releases the lock, the second client's TryLock must succeed.
            workspace.Unlock();
            Assert.True(seen.TryLock());
        }
    }
}
