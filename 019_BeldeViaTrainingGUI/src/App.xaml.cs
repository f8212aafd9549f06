/*
 * Starts the WPF application and manages one session at a time in the shared `control` field. The
 * constructor loads DLLs embedded as resources and serves them when normal assembly resolution
 * fails. ApplicationStartup checks the dongle licenses, parses the command line, hands any
 * arguments to an already running instance over a named pipe, and shows the startup dialog. Its
 * Continue button runs Continue on a pool thread, which connects to a remote service over HTTP or
 * TCP or builds a local control, then creates the main window on the UI thread. Timeout, Recover
 * and TimeoutHandler coordinate a connection error window that runs on its own STA thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using BeldeVia.Remote.Client;
using Timer = System.Timers.Timer;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App: Application, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The session object, local or remote. ConnectToService and StartLocally set it, and
        /// ShowMainWindow and the close handlers read it. Null means there is no session, and each
        /// teardown in this class disposes it and then sets it to null.
        /// </summary>
        private IControl control;
        BeldeVia.Training.Remote.Client.LibraryAccess libraryAccess;
        /// <summary>
        /// Becomes non-null when the first unhandled-exception report opens, so later exceptions
        /// never open a second report.
        /// </summary>
        private ErrorReport errorReport = null;
        /// <summary>
        /// Created on timeoutConnectionThread. Only code running on that window's dispatcher may
        /// close it, which is why Recover marshals there.
        /// </summary>
        private ConnectionErrorDialog connectionErrorWindow = null;
        /// <summary>
        /// The lock and Monitor condition object for connectionErrorWindow and the two flags below.
        /// Waiters loop on the flags and are woken by PulseAll.
        /// </summary>
        private Object connectionErrorMut = new Object();
        /// <summary>
        /// True from the moment Timeout starts until its thread has built the window. Recover and
        /// TimeoutHandler wait for it to clear.
        /// </summary>
        private bool connectionErrorCreatingWindows = false;
        /// <summary>
        /// True while Recover closes an existing error window. Timeout and TimeoutHandler wait for
        /// it to clear.
        /// </summary>
        private bool connectionErrorClosingWindows = false;
        private Startup startupDialog;
        private MainWindow mainWindow;
        /// <summary>
        /// The raw startup arguments, passed to MainWindow.HandleArgs after the main window has
        /// loaded.
        /// </summary>
        string[] arguments;
        /// <summary>
        /// The STA thread running the error window's dispatcher loop. Recover interrupts it and
        /// drops the reference.
        /// </summary>
        private Thread timeoutConnectionThread;

        /// <summary>
        /// Holds defaults until ApplicationStartup replaces it with the parsed command line.
        /// </summary>
        private RalteFenGuiCommandLineOptions CommandLineOptions { get; set; } = new RalteFenGuiCommandLineOptions();

        private App()
        {
            // Makes WPF formatting and bindings use the current culture instead of WPF's default
            // en-US language. It must run before any element is created.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            // Maps each resource name ending in ".dll" to the assembly loaded from its bytes. The
            // AssemblyResolve handler below looks names up here.
            var assemblies = new Dictionary<string, Assembly>();

            var executingAssembly = Assembly.GetExecutingAssembly();

            foreach (var name in executingAssembly.GetManifestResourceNames().Where(n => n.EndsWith(".dll")))
            {
                using (var stream = executingAssembly.GetManifestResourceStream(name))
                {
                    if (stream == null)
                        continue;

                    // The whole resource is read into one array because Assembly.Load takes the
                    // image as bytes.
                    var assemblyData = new byte[stream.Length];
                    stream.Read(assemblyData, 0, assemblyData.Length);
                    // A resource that fails to load is skipped. A later request for it then
                    // resolves to null.
                    try
                    {
                        assemblies.Add(name, Assembly.Load(assemblyData));
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            AppDomain.CurrentDomain.AssemblyResolve += (ss, ee) =>
            {
                var name = new AssemblyName(ee.Name);
                var an = string.Format("{0}.dll", name.Name);
                return assemblies.ContainsKey(an) ? assemblies[an] : null;
            };
        }

        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            // The view models and plug-ins marshal to the UI thread through MVVM Light's DispatcherHelper.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.Initialize();
            // Tooltips stay open for Int32.MaxValue milliseconds, so in practice they stay until
            // the pointer leaves.
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));

            arguments = e.Args;
            startupDialog = new Startup();
            // Closing the startup dialog ends the application. The local close handler in Continue
            // relies on this when it calls startupDialog.Close.
            startupDialog.Closed += (o, a) => { Shutdown(); };

            var args = e.Args.ToList();
            // The service option needs a server or training-server license. The local option needs
            // a training or training-server license.
            startupDialog.ShowService = Common.Dongle.Instance.TestRalteFenProductCode(Common.Dongle.ProductCode.RalteFenServer) ||
                Common.Dongle.Instance.TestRalteFenProductCode(Common.Dongle.ProductCode.RalteFenTrainingServer);
            startupDialog.ShowLocal = Common.Dongle.Instance.TestRalteFenProductCode(Common.Dongle.ProductCode.RalteFenTraining) ||
                Common.Dongle.Instance.TestRalteFenProductCode(Common.Dongle.ProductCode.RalteFenTrainingServer);

            // With neither license, a dialog is shown and the app shuts down before the command
            // line is parsed.
            if (!startupDialog.ShowService && !startupDialog.ShowLocal)
            {
                var missingLicense = new MissingLicenseDialog();
                missingLicense.ShowDialog();
                Application.Current.Shutdown();
                return;
            }

            try
            {
                // If parsing fails with either exception type, the app shuts down without a
                // message.
                CommandLineOptions = Common.CommandLineParser.Parse<RalteFenGuiCommandLineOptions>(e.Args, CommandLineOptions, false);
            }
            catch (InvalidArgumentException)
            {
                Shutdown();
                return;
            }
            catch (LogicException)
            {
                Shutdown();
                return;
            }

            // When arguments were given, they are offered to each other process with the same
            // name. The first process that accepts every argument ends this instance. If all
            // attempts fail, the errors go to the console and startup continues.
            if (args.Count != 0)
            {
                Process currentProcess = Process.GetCurrentProcess();
                foreach (var p in Process.GetProcessesByName(currentProcess.ProcessName))
                {
                    if (currentProcess.Id != p.Id)
                    {
                        try
                        {
                            foreach (string arg in args)
                            {
                                // Each argument opens its own connection, e.g. "raltefen_4242" for
                                // process 4242, and waits at most 2000 ms to connect.
                                string pipeName = "raltefen_" + p.Id;
                                var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.Out);
                                pipe.Connect(2000);
                                var writer = new StreamWriter(pipe);
                                writer.Write(arg);
                                writer.Flush();
                            }
                            // Reached only after every argument was written. The process exits at
                            // once, without the WPF shutdown sequence.
                            Environment.Exit(0);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
            }

            // With a debugger attached, the exception is left unhandled so the debugger breaks.
            // TimeoutException is passed over here because connection timeouts go through the
            // error-window path.
            Current.DispatcherUnhandledException += (o, a) =>
            {
                if (Debugger.IsAttached)
                {
                    a.Handled = false;
                }
                else if (!(a.Exception is System.TimeoutException))
                {
                    // Only the first exception shows the report. Once the report is closed, the
                    // session is disposed and the app shuts down.
                    if (errorReport == null)
                    {
                        errorReport = new ErrorReport();
                        errorReport.DataContext = a.Exception;
                        errorReport.ShowDialog();
                        a.Handled = true;

                        if (control != null)
                        {
                            control.Dispose();
                            control = null;
                        }

                        Application.Current.Shutdown();
                    }
                }
            };

            // Saved options and the command line go into CommandLineOptions; the Options button
            // edits them.
            var optionsView = new StartupOptionsView(new StartupOptionsViewModel(CommandLineOptions, args));
            // The locale chosen there (--set-locale or the saved option) is the UI culture of the windows opened from here on.
            if (!string.IsNullOrEmpty(CommandLineOptions.SetLocale.Value))
                System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(CommandLineOptions.SetLocale.Value);
            // One options dialog is created here and reused for every click.
            startupDialog.OptionsButton.Click += (o, a) => optionsView.ShowDialog();

            // Copies the debug-logging option into the dialog. StartLocally later reads it back
            // from there when it creates the local control.
            PopulateStartupDialog();
            startupDialog.Show();
            // Continue runs on a pool thread so connecting or loading does not freeze the startup
            // dialog. ShowMainWindow and ShowLibraryDialog marshal their window work back through
            // Dispatcher.Invoke.
            startupDialog.ContinueButton.Click += (o, a) => Task.Run(() => Continue());
        }

        private void PopulateStartupDialog()
        {
            startupDialog.LogDebug = CommandLineOptions.DebugLogging.Value;
        }

        /// <summary>
        /// Handles ServerTimedOut. It waits out any close in progress, sets the creating flag, and
        /// starts an STA thread that builds the error window. The window's callback disposes the
        /// control and exits the process. The flag is cleared on that new thread, not here.
        /// </summary>
        private void Timeout(string address)
        {
            lock (connectionErrorMut)
            {
                while (connectionErrorClosingWindows)
                    Monitor.Wait(connectionErrorMut);

                connectionErrorCreatingWindows = true;

                timeoutConnectionThread = new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            // The new thread blocks here until Timeout releases the lock. It then
                            // holds the lock while it builds the window.
                            Monitor.Enter(connectionErrorMut);
                            connectionErrorWindow = new ConnectionErrorDialog(address, () =>
                            {
                                if (this.control != null)
                                {
                                    this.control.Dispose();
                                    this.control = null;
                                }

                                Environment.Exit(0);
                            });
                            connectionErrorWindow.Show();
                            connectionErrorWindow.Topmost = true;
                            // Closing the window shuts down its dispatcher, so Dispatcher.Run
                            // below returns and the thread ends.
                            connectionErrorWindow.Closed += (sender2, e2) => { connectionErrorWindow.Dispatcher.InvokeShutdown(); };
                        }
                        finally
                        {
                            try
                            {
                                // Wakes the waiters, clears the flag and releases the lock before
                                // entering the dispatcher loop. The finally block still clears the
                                // flag if building the window throws.
                                Monitor.PulseAll(connectionErrorMut);
                                connectionErrorCreatingWindows = false;
                                Monitor.Exit(connectionErrorMut);
                                Dispatcher.Run();
                            }
                            catch (ThreadInterruptedException)
                            {
                            }
                        }
                    }));
                timeoutConnectionThread.SetApartmentState(ApartmentState.STA);
                timeoutConnectionThread.Start();
            }
        }

        /// <summary>
        /// Handles ServerConnectionRecovered. It waits until window creation is finished and, if a
        /// window exists, sets the closing flag. It then closes the window on that window's own
        /// thread, interrupts the thread and clears the flag.
        /// </summary>
        private void Recover(string address)
        {
            lock (connectionErrorMut)
            {
                while (connectionErrorCreatingWindows)
                    Monitor.Wait(connectionErrorMut);

                // The flag is set while holding the lock, but the lock is released before
                // Dispatcher.Invoke. The closing lambda takes the lock again on the window's
                // thread.
                connectionErrorClosingWindows = connectionErrorWindow != null;
            }
            if (connectionErrorWindow != null)
            {
                connectionErrorWindow.Dispatcher.Invoke(new Action(() =>
                {
                    lock (connectionErrorMut)
                    {
                        connectionErrorWindow.Close();
                        connectionErrorWindow = null;
                        // The resulting ThreadInterruptedException is caught inside the finally
                        // block of the window thread.
                        timeoutConnectionThread.Interrupt();
                        timeoutConnectionThread = null;
                        connectionErrorClosingWindows = false;
                        Monitor.PulseAll(connectionErrorMut);
                    }
                }));
            }
        }

        /// <summary>
        /// Called on the Continue thread when the first Connect times out. If an error window is
        /// showing, it marks the window as a timeout and then blocks until Recover or process exit
        /// removes it.
        /// </summary>
        private void TimeoutHandler(String error)
        {
            lock (connectionErrorMut)
            {
                while (connectionErrorCreatingWindows || connectionErrorClosingWindows)
                    Monitor.Wait(connectionErrorMut);

                if (connectionErrorWindow != null)
                {
                    connectionErrorWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        while (connectionErrorCreatingWindows)
                            Monitor.Wait(connectionErrorMut);

                        if (connectionErrorWindow != null)
                            connectionErrorWindow.IsTimeout = true;
                    }));
                    // Monitor.Wait releases the lock while waiting, which lets Recover's close
                    // run. The loop ends only after connectionErrorWindow is null and a PulseAll
                    // arrives.
                    while (connectionErrorWindow != null)
                        Monitor.Wait(connectionErrorMut);
                }
            }
        }

        /// <summary>
        /// Handles ServerHasChanged on the UI thread. It stops the plugins and the pipe, drops the
        /// session and shows the startup dialog again. The main window itself is not closed here.
        /// </summary>
        private void ServerChanged(string value)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (mainWindow != null)
                {
                    mainWindow.PluginManager.DeInitializePlugins();
                    mainWindow.PipeServer.ClosePipe();
                }
                if (control != null)
                {
                    control.Dispose();
                    control = null;
                }
                startupDialog.Show();
            }));
        }

        private void ConnectToService()
        {
            startupDialog.InitializingMessage = GUI.Properties.Resources.Startup_InitializingRemoteMessage;
            var timeout = new EventHandler<string>((o, address) => Timeout(address));
            var recovered = new EventHandler<string>((o, address) => Recover(address));
            var serverChanged = new EventHandler<string>((o, value) => ServerChanged(value));
            string connectionUri = startupDialog.ConnectUriBuilder.Uri.ToString();
            if (connectionUri.LastOrDefault() == '/')
                connectionUri = connectionUri.Substring(0, connectionUri.Length - 1);
            // The scheme test ignores case, so "http" and "https" choose the HTTP client and any
            // other scheme chooses the TCP client. ControlProtocolType records the same choice for
            // the UI.
            if (connectionUri.ToLower().StartsWith("http"))
            {
                control = new BeldeVia.Training.Remote.Client.Http.HttpControl(WpfImage.Factory);
                BeldeVia.Training.UI.ControlProtocolType.Initialize(ControlProtocol.Http);
            }
            else
            {
                control = new BeldeVia.Training.Remote.Client.Control(WpfImage.Factory);
                BeldeVia.Training.UI.ControlProtocolType.Initialize(ControlProtocol.Tcp);
            }
            // On a timeout, the error window is handled, the control is dropped and the exception
            // is rethrown to Continue's catch blocks.
            try
            {
                ((IRemoteControl)control).Connect(connectionUri);
            }
            catch (System.TimeoutException ex)
            {
                TimeoutHandler(ex.Message);
                control.Dispose();
                control = null;
                throw;
            }
            ((IRemoteControl)control).ConnectionMonitor.ServerConnectionRecovered += recovered;
            ((IRemoteControl)control).ConnectionMonitor.ServerHasChanged += serverChanged;
            ((IRemoteControl)control).ConnectionMonitor.ServerTimedOut += timeout;

            // check if the version matches the server version
            var guiVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            var guiVersionNumbers = control.CLibraryVersion;
            if (guiVersion != string.Format("{0}.{1}.{2}.{3}", guiVersionNumbers.Major, guiVersionNumbers.Minor, guiVersionNumbers.Revision, guiVersionNumbers.Build)
                && MessageBox.Show(
                        string.Format(GUI.Properties.Resources.Startup_VersionMismatchMessage,
                            guiVersion,
                            guiVersionNumbers),
                        GUI.Properties.Resources.VersionMismatch,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Exclamation)
                    == MessageBoxResult.No)
            {
                // Answering No drops the session, so Continue finds control null and returns
                // without opening the main window.
                startupDialog.InitializingMessage = GUI.Properties.Resources.Disconnecting;
                if (control != null)
                {
                    control.Dispose();
                    control = null;
                }
            }
        }

        /// <summary>
        /// Maps the full path of each copy of fileName to its file version. The working directory
        /// is searched first, then each PATH entry in order, and the first path found wins. The
        /// result is empty if no copy exists.
        /// </summary>
        public Dictionary<string, string> ListLibraries(string fileName)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (File.Exists(fileName))
            {
                result.Add(Path.GetFullPath(fileName), FileVersionInfo.GetVersionInfo(Path.GetFullPath(fileName)).FileVersion);
            }
            // An empty PATH entry combines to the bare file name, which resolves into the working
            // directory. ContainsKey skips it if the first lookup already added that path.
            foreach (string path in Environment.GetEnvironmentVariable("PATH").Split(';'))
            {
                string fullPath = Path.GetFullPath(Path.Combine(path, fileName));
                if (File.Exists(fullPath) && !result.ContainsKey(fullPath))
                {
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(fullPath);
                    result.Add(fullPath, versionInfo.FileVersion);
                }
            }
            return result;
        }

        /// <summary>
        /// Locates the native library, builds the local control from the options, and starts
        /// autosave. Outside a debugger, it returns with control still null when no library is
        /// found, so Continue stops.
        /// </summary>
        private void StartLocally()
        {
            startupDialog.InitializingMessage = GUI.Properties.Resources.Startup_InitializingLocalMessage;

            var workspaceDirectory = new BeldeVia.Training.Local.WorkspaceDirectory();
            ((BeldeVia.Local.WorkspaceDirectory)workspaceDirectory).Path = GUI.Properties.Settings.Default.WorkspacePath;

            var version = new Version(null);
            // Major and Minor are joined with no separator, e.g. 3 and 2 give "raltefen_32.dll".
            var libs = ListLibraries(String.Format("raltefen_{0}{1}.dll", version.Major, version.Minor));
            // Under a debugger, finding zero copies or several copies lets the user pick a path.
            // Outside a debugger, one or more copies continue without setting LibraryPath here.
            if (Debugger.IsAttached)
            {
                if (libs.Count != 1)
                    BeldeVia.Training.Local.LibraryAccess.LibraryPath = ShowLibraryDialog(libs);
            }
            else if (libs.Count == 0)
            {
                MessageBox.Show(
                    String.Format(GUI.Properties.Resources.Startup_DllNotFound, version.Major, version.Minor),
                    GUI.Properties.Resources.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }
            // Created only after the library path has been settled above.
            var libraryAccess = new BeldeVia.Training.Local.LibraryAccess(workspaceDirectory);

            control = new BeldeVia.Training.Local.Control(libraryAccess,
                CommandLineOptions.GpuMode.Value,
                CommandLineOptions.GpuDevices.Value.ToList(),
                startupDialog.LogDebug);
            BeldeVia.Training.UI.ControlProtocolType.Initialize(ControlProtocol.Local);

            // The GPU memory overrides and the image cache path are applied only when the options
            // set them.
            if (CommandLineOptions.OptimizedGpuMemoryOverride.Value == OptimizedGpuMemoryOverride.UserSet)
            {
                ((BeldeVia.Local.Control)control).OptimizedGPUMemory(CommandLineOptions.OptimizedGpuMemoryBytes);
            }
            if (CommandLineOptions.OptimizedGpuMemoryMaxBinSizeOverride)
            {
                ((BeldeVia.Local.Control)control).OptimizedGPUMemoryMaxBinSize(CommandLineOptions.OptimizedGpuMemoryMaxBinSizeBytes.Value);
            }
            if (!String.IsNullOrEmpty(CommandLineOptions.TrainingImageCachePath.Value))
            {
                ((BeldeVia.Local.Control)control).GlobalConfig("training_image_cache_path=" + CommandLineOptions.TrainingImageCachePath);
            }

            // System.Timers.Timer fires on a pool thread. The interval is --auto-save-interval in
            // minutes; -1 disables autosave. Only workspaces changed since their last autosave are saved.
            var autoSaveTimer = new Timer();
            if (CommandLineOptions.AutoSaveInterval.Value > 0)
            {
                // Minutes become milliseconds, e.g. 5 gives 300000.
                autoSaveTimer.Interval = TimeSpan.FromMinutes(CommandLineOptions.AutoSaveInterval.Value).TotalMilliseconds;
                autoSaveTimer.Elapsed += (o1, a1) =>
                {
                    // This handler runs on a pool thread and walks control.Workspaces there.
                    foreach (var workspace in control.Workspaces)
                    {
                        if (workspace.IsModifiedSinceAutoSave)
                        {
                            workspace.Save(true);
                        }
                    }
                };
                autoSaveTimer.Start();
            }
        }

        /// <summary>
        /// Everything here runs on the UI thread. It registers the preview mode, builds the main
        /// window, wires the session into the workspace browser, starts the pipe server and
        /// plugins, shows the window and starts polling logs. Remote sessions get their close
        /// handler here; local sessions get theirs from Continue.
        /// </summary>
        private void ShowMainWindow(bool local, string username)
        {
            Dispatcher.Invoke(() =>
                {
                    // The view models read the preview mode from the locator when they are made.
                    if (!Common.Utilities.ServiceLocator.IsInitialized)
                        Training.UI.RalteFenSuiteServiceLocator.Initialize();
                    Common.Utilities.ServiceLocator.Instance.Replace<BeldeVia.UI.ViewModels.IPreviewModeStateService>(
                        () => new BeldeVia.UI.IsPreviewModeChangedMessage(CommandLineOptions.EnablePreviewMode.Value == true));
                    mainWindow = new MainWindow();
                    mainWindow.Loaded += (o, a) =>
                    {
                        mainWindow.HandleArgs(arguments);
                        // The startup dialog is hidden only after the main window has loaded and
                        // handled the arguments.
                        startupDialog.Hide();
                    };
                    mainWindow.workspaceBrowser.Control = control;
                    if (control is Remote.Client.Control)
                    {
                        var uri = new Uri(((BeldeVia.Remote.Client.Control)control).ServiceUri);
                        mainWindow.workspaceBrowser.DefaultServerAddress = String.Format("{0}://{1}:{2}", uri.Scheme, uri.Host, uri.Port + 1);
                    }
                    mainWindow.PipeServer.Listen();
                    mainWindow.PluginManager.InitializePlugins();

                    mainWindow.Show();
                    mainWindow.PollLogs();
                    Application.Current.MainWindow = mainWindow;

                    if (!local)
                    {
                        mainWindow.Closing += (o1, a1) =>
                            {
                                mainWindow.StopPollingLogs();
                                // Teardown runs only if no earlier Closing handler cancelled the
                                // close. Afterwards the startup dialog returns so the user can
                                // connect again.
                                if (!a1.Cancel)
                                {
                                    GUI.Properties.Settings.Default.Save();
                                    mainWindow.PluginManager.DeInitializePlugins();
                                    mainWindow.PipeServer.ClosePipe();
                                    if (control != null)
                                    {
                                        control.Dispose();
                                        control = null;
                                    }
                                    startupDialog.Show();
                                }
                            };
                    }
                });
        }

        /// <summary>
        /// Shows the library picker modally on the UI thread, blocking the calling thread until it
        /// closes. It returns the dialog's SelectedPath as read in the Closed handler.
        /// </summary>
        private string ShowLibraryDialog(Dictionary<string, string> libs)
        {
            string result = null;
            Dispatcher.Invoke(() =>
            {
                var dialog = new LibraryResolve();
                dialog.Paths = libs;
                dialog.Closed += (o, a) => { result = dialog.SelectedPath; };
                startupDialog.Hide();
                dialog.ShowDialog();
            });
            return result;
        }


        /// <summary>
        /// Runs on a pool thread. The dialog chooses remote or local startup, and each branch stops
        /// early if control is null. Failures show a message box and dispose any control already
        /// built. The finally block always clears the initializing message.
        /// </summary>
        private void Continue()
        {
            try
            {
                if (startupDialog.ConnectToService)
                {
                    this.ConnectToService();
                    if (control == null)
                        return;
                    this.ShowMainWindow(false, "");
                }
                else
                {
                    this.StartLocally();
                    if (control == null)
                        return;
                    this.ShowMainWindow(true, "");
                    // Adds the local close handler after the main window exists. It refuses to
                    // close while any workspace is busy. For each modified workspace it asks Yes
                    // to save, No to discard, or Cancel to abort. Then it tears down and closes
                    // the startup dialog, which shuts the app down.
                    Dispatcher.Invoke(() =>
                    {
                        mainWindow.Closing += (o1, a1) =>
                        {
                            mainWindow.StopPollingLogs();
                            if (control.Workspaces.Any(w => w.IsBusy))
                            {
                                MessageBox.Show(GUI.Properties.Resources.ClosingWorkspaceBusy,
                                    GUI.Properties.Resources.ClosingRaltefenSuite,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                                a1.Cancel = true;
                                return;
                            }

                            foreach (var workspace in control.Workspaces)
                            {
                                if (workspace.IsModified)
                                {
                                    var result = MessageBox.Show(
                                        string.Format(GUI.Properties.Resources.ClosingWorkspaceSave, workspace.DisplayName),
                                        GUI.Properties.Resources.ClosingRaltefenSuite,
                                        MessageBoxButton.YesNoCancel,
                                        MessageBoxImage.Question);

                                    if (result == MessageBoxResult.Yes)
                                        workspace.Save();
                                    else if (result == MessageBoxResult.Cancel)
                                    {
                                        a1.Cancel = true;
                                        return;
                                    }
                                    // Runs after both the Yes and the No answer. Only Cancel skips
                                    // it.
                                    workspace.Close(true);
                                }
                            }
                            GUI.Properties.Settings.Default.Save();
                            mainWindow.PluginManager.DeInitializePlugins();
                            mainWindow.PipeServer.ClosePipe();
                            if (control != null)
                            {
                                control.Dispose();
                                control = null;
                            }
                            startupDialog.Close();
                        };
                    });
                }
            }
            catch (EndpointNotFoundException ex)
            {
                // For an EndpointNotFoundException, the inner exception's message is shown
                // together with the URI that was tried.
                MessageBox.Show(string.Format(GUI.Properties.Resources._0At1, ex.InnerException.Message,
                    startupDialog.ConnectUriBuilder.Uri), GUI.Properties.Resources.ConnectToService, MessageBoxButton.OK,
                    MessageBoxImage.Error);
                control?.Dispose();
            }
            catch (SocketException ex)
            {
                MessageBox.Show(string.Format(GUI.Properties.Resources._0At1, ex.Message,
                    startupDialog.ConnectUriBuilder.Uri), GUI.Properties.Resources.ConnectToService, MessageBoxButton.OK,
                    MessageBoxImage.Error);
                control?.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, GUI.Properties.Resources.StartingRaltefenSuite, MessageBoxButton.OK,
                    MessageBoxImage.Error);
                control?.Dispose();
            }
            finally
            {
                startupDialog.InitializingMessage = null;
            }
        }

        /// <summary>
        /// Kept in the user settings, which are written to disk by Settings.Default.Save when the
        /// main window closes. The setter raises PropertyChanged so bindings refresh.
        /// </summary>
        public bool IsExpertMode
        {
            get => GUI.Properties.Settings.Default.IsExpertMode;

            set
            {
                GUI.Properties.Settings.Default.IsExpertMode = value;
                this.RaisePropertyChanged("IsExpertMode");
            }
        }

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
        }

        #endregion
    }

    /// <summary>
    /// Multi-binding converter that returns true when the first two values have the same ToString
    /// text, compared ordinally. Any further values are ignored, and ConvertBack throws, so it only
    /// works one way.
    /// </summary>
    public class IsEqualConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(
             object[] values, Type targetType, object parameter,
             System.Globalization.CultureInfo culture)
        {
            return (values[0].ToString() == values[1].ToString() ? 1 : 0) != 0;
        }

        public object[] ConvertBack(
            Object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
