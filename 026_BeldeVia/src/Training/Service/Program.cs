using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BeldeVia.Common;
using BeldeVia.Common.Aws;

namespace BeldeVia.Training.Service
{
    /// <summary>
    /// The service program: starts the training (and, when enabled, runtime) service over HTTP on its
    /// address (--use-http=1) or over ZMQ on its port, and runs until stopped (Ctrl+C). The engine is
    /// initialised through the local controls, which check the licence first.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                var options = CommandLineParser.Parse<RalteFenServiceCommandLineOptions>(args, new RalteFenServiceCommandLineOptions());
                if (options.HelpRequested.Value || options.VersionRequested.Value)
                {
                    Console.WriteLine(options.HelpRequested.Value ? options.HelpText : typeof(Program).Assembly.GetName().Version.ToString());
                    return 0;
                }
                using (var stop = new ManualResetEventSlim())
                using (Start(options, Type.GetType("Mono.Runtime") != null ? FormsImage.Factory : WpfImage.Factory))
                {
                    Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                    Console.WriteLine("service started");
                    stop.Wait();
                }
                return 0;
            }
            catch (System.Exception e)
            {
                Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message);
                return 1;
            }
            finally
            {
                NetMQ.NetMQConfig.Cleanup(false);
            }
        }

        /// <summary>The local controls and the services they serve; disposing stops them.</summary>
        internal class Started : IDisposable
        {
            internal readonly List<IDisposable> Parts = new List<IDisposable>();

            public void Dispose()
            {
                foreach (var part in Enumerable.Reverse(Parts))
                    part.Dispose();
            }
        }

        internal static Started Start(RalteFenServiceCommandLineOptions options, IImageFactory imageFactory)
        {
            var started = new Started();
            var gpuDevices = options.GpuDevices.Value?.ToList() ?? new List<int>();
            BeldeVia.Remote.Service.Http.Service http = null;
            // HTTP: one service on the HTTP (and HTTPS) address serves both libraries; ZMQ: one service per port.
            void Serve(BeldeVia.ILibraryAccess libraryAccess, uint port)
            {
                if (options.UseHTTP.Value)
                {
                    if (http == null)
                        started.Parts.Add(http = new BeldeVia.Remote.Service.Http.Service(imageFactory, new[] { options.HttpAddress.Value, options.HttpsAddress.Value }.Where(a => a != "").ToArray()));
                    http.Start(libraryAccess);
                    return;
                }
                var service = new BeldeVia.Remote.Service.Service(libraryAccess, imageFactory);
                started.Parts.Add(service);
                service.Start((int)port);
            }
            // The engine settings the training program applies to its control (App.StartLocally).
            T Configure<T>(T control) where T : BeldeVia.Local.Control
            {
                started.Parts.Add(control);
                if (options.OptimizedGpuMemoryOverride.Value == OptimizedGpuMemoryOverride.UserSet)
                    control.OptimizedGPUMemory(options.OptimizedGpuMemoryBytes);
                if (!string.IsNullOrEmpty(options.TrainingImageCachePath.Value))
                    control.GlobalConfig("training_image_cache_path=" + options.TrainingImageCachePath.Value);
                return control;
            }
            try
            {
                if (!options.RuntimeOnly.Value)
                {
                    var factory = new WorkspaceManagerFactory(Local.WorkspaceDirectory.CreateWorkspaceManager);
                    factory.Register(S3WorkspaceManager.CreateWorkspaceManager, S3ClientManager.IsS3Path);
                    var workspaceManager = factory.Create(options.TrainingWorkspacePath.Value);
                    var libraryAccess = options.UseHTTP.Value ? new Remote.Service.Http.HttpLibraryAccess(workspaceManager) : (Local.LibraryAccess)new Remote.Service.LibraryAccess(workspaceManager);
                    var control = Configure(new Local.Control(libraryAccess, options.GpuMode.Value, gpuDevices, options.DebugLogging.Value));
                    // Autosave as the training program does it: every interval, the workspaces changed since their last autosave.
                    if (options.AutoSaveInterval.Value > 0)
                    {
                        var autoSaveTimer = new System.Timers.Timer(TimeSpan.FromMinutes(options.AutoSaveInterval.Value).TotalMilliseconds);
                        autoSaveTimer.Elapsed += (s, e) => { control.Workspaces.Refresh(); foreach (var workspace in control.Workspaces.Where(w => w.IsModifiedSinceAutoSave)) workspace.Save(true); };
                        started.Parts.Add(autoSaveTimer);
                        autoSaveTimer.Start();
                    }
                    Serve(libraryAccess, options.TrainingPort.Value);
                }
                if (options.EnableRuntime.Value || options.RuntimeOnly.Value)
                {
                    var workspaces = new Runtime.Local.WorkspaceDirectory();
                    if (!string.IsNullOrEmpty(options.RuntimeWorkspacePath.Value))
                        workspaces.Path = options.RuntimeWorkspacePath.Value;
                    var libraryAccess = new Runtime.Remote.Service.LibraryAccess(workspaces);
                    Configure(new Runtime.Local.Control(libraryAccess, options.GpuMode.Value, gpuDevices, options.DebugLogging.Value));
                    Serve(libraryAccess, options.RuntimePort.Value);
                }
                return started;
            }
            catch
            {
                started.Dispose();
                throw;
            }
        }
    }
}
