/*
 * Checks how the service program starts. Run calls Program.Main with console output and error
 * redirected into string writers and returns the exit code with the captured text, restoring the
 * console in finally. WithService combines a fresh workspace folder and port with each test's own
 * options and starts Program with the engine library path and DongleDouble set. It hands the
 * started service to the test body, disposes it and then always clears the dongle and deletes the
 * folder. Tests cover --version, a bad option value, options applied at start and auto-save over
 * both transports.
 */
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
            // The tuple reads o and e only after Main has returned. The finally block restores the
            // real console even if Main throws.
            try { return (Program.Main(args), o.ToString(), e.ToString()); }
            finally { Console.SetOut(output); Console.SetError(error); }
        }

        [Fact]
        public void Version_IsAnsweredLikeHelp_AndEveryAssemblyCarriesIt()
        {
            // No dongle is installed: --version must still exit with 0 and print just the version.
            Dongle.dongle = null;
            var answer = Run("--version");
            Assert.Equal(0, answer.code);
            Assert.Equal(AssemblyVersion.Version, answer.output.Trim());
            // Scans the test's output folder for .dll and .exe files whose assembly name starts
            // with either product prefix.
            var assemblies = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe"))
                .Select(AssemblyName.GetAssemblyName).Where(a => a.Name.StartsWith("BeldeVia") || a.Name.StartsWith("RalteFen")).ToList();
            // Requires more than ten matches, since Assert.All would pass on an empty list.
            Assert.True(assemblies.Count > 10);
            Assert.All(assemblies, a => Assert.Equal(AssemblyVersion.Version, a.Version.ToString()));
            Assert.Equal(2, new VersionImpl().BrandMajor);
        }

        [Fact]
        public void BadValue_EndsInAOneLineErrorAndExitCode1()
        {
            // 99999999999 exceeds the range of int, so parsing fails. The program must exit with 1
            // and write one line, the exception type followed by its message.
            var answer = Run("--training-port=99999999999");
            Assert.Equal(1, answer.code);
            Assert.Equal("BeldeVia.InvalidArgumentException: The argument provided --training-port=99999999999 could not be parsed to a positive integer", answer.error.Trim());
        }

        /// <summary>Starts the service behind the dongle seam on a free port with a new workspace folder and the given options.</summary>
        static void WithService(Func<string, int, string[]> arguments, Action<Program.Started, string, int> test)
        {
            // CreateDirectory returns the new folder, and its full path is what the options and
            // the test body receive.
            var workspaces = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid())).FullName;
            var port = RemoteTests.FreePort();
            BeldeVia.Training.Local.LibraryAccess.LibraryPath = Local.Tests.Engine.LibraryPath;
            Dongle.dongle = new RemoteTests.DongleDouble();
            // The base options come first and the test's own follow. The arguments delegate
            // receives the folder and port, so tests can build paths and addresses from them.
            var options = CommandLineParser.Parse<RalteFenServiceCommandLineOptions>(
                new[] { "--training-port=" + port, "--workspace-path=" + workspaces, "--gpu-mode=NoSupport" }.Concat(arguments(workspaces, port)).ToArray(), new RalteFenServiceCommandLineOptions());
            try
            {
                // The service is disposed when the using block ends, before finally deletes its
                // workspace folder.
                using (var started = Program.Start(options, FormsImage.Factory))
                    test(started, workspaces, port);
            }
            finally
            {
                Dongle.dongle = null;
                Directory.Delete(workspaces, true);
            }
        }

        [Fact]
        public void Start_AppliesTheImageCachePathAndTheAutoSaveInterval()
        {
            var cache = "cache-" + Guid.NewGuid();
            WithService((workspaces, port) => new[] { "--use-http=0", "--training-image-cache-path=" + Path.Combine(workspaces, cache), "--auto-save-interval=2", "--optimized-gpu-memory=512" },
                (started, workspaces, port) =>
                {
                    // --auto-save-interval=2 gives a timer of 2 minutes = 120000 ms, and Single
                    // requires exactly one Timer among the started parts.
                    Assert.Equal(TimeSpan.FromMinutes(2).TotalMilliseconds, Assert.Single(started.Parts.OfType<System.Timers.Timer>()).Interval);
                    // Searches every .log file under the user's application data folder for the
                    // line the service writes for the image cache path.
                    var logs = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "*.log", SearchOption.AllDirectories);
                    Assert.Contains(logs, f => File.ReadAllText(f).Contains("global config training_image_cache_path=" + Path.Combine(workspaces, cache)));
                });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AutoSave_SavesAWorkspaceAClientMadeAfterTheFirstTick(bool http)
        {
            // Runs once over TCP and once over HTTP; the HTTP address uses the same port that
            // WithService passes as the training port.
            WithService((workspaces, port) => new[] { "--use-http=" + (http ? 1 : 0), "--http-address=http://127.0.0.1:" + port, "--auto-save-interval=1" },
                (started, workspaces, port) =>
                {
                    using (var client = http ? (BeldeVia.Training.IControl)new BeldeVia.Training.Remote.Client.Http.HttpControl(FormsImage.Factory) : new BeldeVia.Training.Remote.Client.Control(FormsImage.Factory))
                    {
                        var timer = started.Parts.OfType<System.Timers.Timer>().Single();
                        var ticked = new ManualResetEventSlim();
                        timer.Elapsed += (s, e) => ticked.Set();
                        // A 200 ms interval makes the timer tick soon. Waiting for one tick before
                        // connecting means the workspace is created after the first tick.
                        timer.Interval = 200;
                        Assert.True(ticked.Wait(TimeSpan.FromSeconds(10)));
                        ((IRemoteControl)client).Connect((http ? "http" : "tcp") + "://127.0.0.1:" + port);
                        client.Workspaces.Add("autosaved").Streams.Add("stream");
                        // Polls for up to 10 s until a *.vws~ file appears anywhere under the
                        // workspace folder, which a later tick must write.
                        Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(workspaces, "*.vws~", SearchOption.AllDirectories).Any(), TimeSpan.FromSeconds(10)));
                    }
                });
        }
    }
}
