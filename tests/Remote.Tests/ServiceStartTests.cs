using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BeldeVia;
using BeldeVia.Common;
using BeldeVia.Logging;
using BeldeVia.Remote.Client;
using BeldeVia.Training.Service;
using Xunit;

namespace Remote.Tests
{
    /// <summary>The service program's start: what it answers before the licence check and the options it applies.</summary>
    [Collection("service")]
    public class ServiceStartTests
    {
        static (int code, string output, string error) Run(params string[] args)
        {
            TextWriter output = Console.Out, error = Console.Error;
            var o = new StringWriter();
            var e = new StringWriter();
            Console.SetOut(o);
            Console.SetError(e);
            try { return (Program.Main(args), o.ToString(), e.ToString()); }
            finally { Console.SetOut(output); Console.SetError(error); }
        }

        [Fact]
        public void Version_IsAnsweredLikeHelp_AndEveryAssemblyCarriesIt()
        {
            Dongle.dongle = null;
            var answer = Run("--version");
            Assert.Equal(0, answer.code);
            Assert.Equal(AssemblyVersion.Version, answer.output.Trim());
            var assemblies = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe"))
                .Select(AssemblyName.GetAssemblyName).Where(a => a.Name.StartsWith("BeldeVia") || a.Name.StartsWith("RalteFen")).ToList();
            Assert.True(assemblies.Count > 10);
            Assert.All(assemblies, a => Assert.Equal(AssemblyVersion.Version, a.Version.ToString()));
            Assert.Equal(2, new VersionImpl().BrandMajor);
        }

        [Fact]
        public void BadValue_EndsInAOneLineErrorAndExitCode1()
        {
            var answer = Run("--training-port=99999999999");
            Assert.Equal(1, answer.code);
            Assert.Equal("BeldeVia.InvalidArgumentException: The argument provided --training-port=99999999999 could not be parsed to a positive integer", answer.error.Trim());
        }

        [Fact]
        public void Start_AppliesTheImageCachePathAndTheAutoSaveInterval()
        {
            var workspaces = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid())).FullName;
            var cache = Path.Combine(workspaces, "cache-" + Guid.NewGuid());
            var port = RemoteTests.FreePort();
            BeldeVia.Training.Local.LibraryAccess.LibraryPath = Local.Tests.Engine.LibraryPath;
            Dongle.dongle = new RemoteTests.DongleDouble();
            var options = CommandLineParser.Parse<RalteFenServiceCommandLineOptions>(new[] { "--use-http=0", "--training-port=" + port, "--workspace-path=" + workspaces,
                "--gpu-mode=NoSupport", "--training-image-cache-path=" + cache, "--auto-save-interval=2", "--optimized-gpu-memory=512" }, new RalteFenServiceCommandLineOptions());
            try
            {
                using (var started = Program.Start(options, FormsImage.Factory))
                {
                    Assert.Equal(TimeSpan.FromMinutes(2).TotalMilliseconds, Assert.Single(started.Parts.OfType<System.Timers.Timer>()).Interval);
                    var logs = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "*.log", SearchOption.AllDirectories);
                    Assert.Contains(logs, f => File.ReadAllText(f).Contains("global config training_image_cache_path=" + cache));
                }
            }
            finally
            {
                Dongle.dongle = null;
                Directory.Delete(workspaces, true);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AutoSave_SavesAWorkspaceAClientMadeAfterTheFirstTick(bool http)
        {
            var workspaces = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid())).FullName;
            var port = RemoteTests.FreePort();
            BeldeVia.Training.Local.LibraryAccess.LibraryPath = Local.Tests.Engine.LibraryPath;
            Dongle.dongle = new RemoteTests.DongleDouble();
            var options = CommandLineParser.Parse<RalteFenServiceCommandLineOptions>(new[] { "--use-http=" + (http ? 1 : 0), "--training-port=" + port, "--http-address=http://127.0.0.1:" + port,
                "--workspace-path=" + workspaces, "--gpu-mode=NoSupport", "--auto-save-interval=1" }, new RalteFenServiceCommandLineOptions());
            try
            {
                using (var started = Program.Start(options, FormsImage.Factory))
                using (var client = http ? (BeldeVia.Training.IControl)new BeldeVia.Training.Remote.Client.Http.HttpControl(FormsImage.Factory) : new BeldeVia.Training.Remote.Client.Control(FormsImage.Factory))
                {
                    var timer = started.Parts.OfType<System.Timers.Timer>().Single();
                    var ticked = new ManualResetEventSlim();
                    timer.Elapsed += (s, e) => ticked.Set();
                    timer.Interval = 200;
                    Assert.True(ticked.Wait(TimeSpan.FromSeconds(10)));
                    ((IRemoteControl)client).Connect((http ? "http" : "tcp") + "://127.0.0.1:" + port);
                    client.Workspaces.Add("autosaved").Streams.Add("stream");
                    Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(workspaces, "*.vws~", SearchOption.AllDirectories).Any(), TimeSpan.FromSeconds(10)));
                }
            }
            finally
            {
                Dongle.dongle = null;
                Directory.Delete(workspaces, true);
            }
        }
    }
}
