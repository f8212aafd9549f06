/*
 * Builds the window around view models already held by the service locator, initializing the
 * locator first when needed, then wires the named controls, a pipe server for messages from other
 * copies, plug-ins, command bindings and a log poll. Selections travel by events from the
 * workspace browser and tool chain view models, and the handlers push the new workspace or
 * database into the screens. Full screen and production mode live in fields and are announced
 * through PropertyChanged. The engine's log is reread on demand or every five seconds and replaces
 * LogEntries only when its filtered lines differ.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// The program's main window: hosts the workspace browser, tool chain, viewer, database
    /// explorer, overview and tool parameters over the view models of the UI's service locator,
    /// and joins them: the selected workspace goes to the tool chain, the selected tool's database
    /// to the other screens, the view picked in the explorer to the viewer.
    /// </summary>
    public partial class MainWindow : Window, IMainWindow, INotifyPropertyChanged
    {
        /// <summary>Where the support links of the program point.</summary>
        public static readonly Uri SupportUri = new Uri("mailto:support@raltefen.example");

        /// <summary>
        /// Kept as the concrete type; the cast in the constructor throws InvalidCastException if
        /// the locator holds another implementation.
        /// </summary>
        internal readonly WorkspaceBrowserViewModel workspaceBrowser;
        /// <summary>
        /// Started only by PollLogs; each tick rereads the whole log.
        /// </summary>
        readonly DispatcherTimer logTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
        /// <summary>
        /// warningsOnly picks the filter of UpdateLogMessages and stays set until the next ShowLog
        /// call.
        /// </summary>
        bool isFullScreen, isProductionMode, warningsOnly;

        public MainWindow()
        {
            // GetExistingInstance below needs the locator ready; a later window finds it
            // initialized and skips this.
            if (!ServiceLocator.IsInitialized)
                Training.UI.RalteFenSuiteServiceLocator.Initialize();
            workspaceBrowser = (WorkspaceBrowserViewModel)ServiceLocator.Instance.GetExistingInstance<IWorkspaceBrowserViewModel>();
            ToolChainViewModel = ServiceLocator.Instance.GetExistingInstance<IToolChainViewModel>();
            ToolChain = new ToolChainOf(ToolChainViewModel);

            // The named controls used below exist only after InitializeComponent, so adapters and
            // wiring that touch them come after it.
            InitializeComponent();

            // Dispatcher.Invoke runs HandleArgs on the window's thread whatever thread the pipe
            // calls back on; each message is handed over as one argument, so a message naming an
            // existing file imports it.
            PipeServer = new PipeServer(msg => Dispatcher.Invoke(() => HandleArgs(new[] { msg })));
            PluginManager = new PluginManager(this);

            workspaceBrowserView.ViewModel = workspaceBrowser;
            // Both get the status bar's item collection, so each can put its own status items into
            // the same bar.
            workspaceBrowser.StatusItemContainer = statusBar.Items;
            databaseExplorer.StatusItemContainer = statusBar.Items;
            toolChain.ViewModel = ToolChainViewModel;
            Viewer = new ViewerOf(viewer);
            DatabaseExplorer = new DatabaseExplorerOf(databaseExplorer);
            DatabaseOverview = new DatabaseOverviewOf(databaseOverview);
            // Bindings in the window's markup resolve against the window itself, so properties
            // such as IsFullScreen and LogEntries are what they see.
            DataContext = this;

            workspaceBrowser.WorkspaceSelected += OnWorkspaceSelected;
            ToolChainViewModel.ToolSelected += OnToolSelected;
            databaseExplorer.SelectedViewChanged += OnSelectedViewChanged;
            // The view models are shared by the locator: a later main window subscribes afresh.
            Closed += (o, a) =>
            {
                workspaceBrowser.WorkspaceSelected -= OnWorkspaceSelected;
                ToolChainViewModel.ToolSelected -= OnToolSelected;
                LossGraphWindow?.Close();
            };
            // Each tick reads the log again with the current filter.
            logTimer.Tick += (o, a) => UpdateLogMessages();

            Bind(Commands.Exit, p => Close());
            Bind(Commands.ToggleFullScreen, p => IsFullScreen = !IsFullScreen);
            Bind(Commands.ResetZoom, p => viewer.ResetZoom());
            Bind(Commands.ToggleProductionMode, p => IsProductionMode = !IsProductionMode);
            Bind(Commands.ManagePlugins, p => PluginManager.Show());
            Bind(Commands.Documentation, p => ShowDocumentation());
            Bind(Commands.Support, p => Process.Start(SupportUri.ToString()));
            // The command parameter is cast to string, so a Language command must carry the locale
            // text; any other type throws InvalidCastException.
            Bind(Commands.Language, p => SetLanguage((string)p));
            Bind(Commands.LogMessages, p => ShowLog(false));
            Bind(Commands.LogWarnMessages, p => ShowLog(true));
            Bind(Commands.UpdateLogMessages, p => UpdateLogMessages());
            // Shows the file version of the running assembly under the program name.
            Bind(Commands.About, p => MessageBox.Show(this,
                string.Format("{0}\n{1} {2}", Properties.Resources.CognexRalteFenSuite, Properties.Resources.Version,
                    FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion),
                Properties.Resources.About, MessageBoxButton.OK, MessageBoxImage.Information));
        }

        void Bind(ICommand command, Action<object> execute)
        {
            // Each command gets a binding on this window, so it runs when raised from this
            // window's element tree; the command parameter, possibly null, goes to execute.
            CommandBindings.Add(new CommandBinding(command, (o, a) => execute(a.Parameter)));
        }

        #region Used by App

        public PipeServer PipeServer { get; }

        public PluginManager PluginManager { get; }

        /// <summary>
        /// Arguments given at start or handed over by another copy: each existing file is imported
        /// as a workspace archive; options and other text are left alone.
        /// </summary>
        public void HandleArgs(string[] args)
        {
            // Only arguments naming an existing file go on, each imported in order; an empty array
            // does nothing.
            foreach (var file in args.Where(File.Exists))
                workspaceBrowser.ImportWorkspaceFromFile(file);
        }

        public void PollLogs()
        {
            // Refreshes at once instead of waiting out the first five-second interval.
            UpdateLogMessages();
            logTimer.Start();
        }

        public void StopPollingLogs()
        {
            // Stopping leaves LogEntries as last read.
            logTimer.Stop();
        }

        #endregion

        #region IMainWindow

        public IWorkspaceBrowser WorkspaceBrowser => workspaceBrowserView;
        public IToolChain ToolChain { get; }
        public IViewer Viewer { get; }
        public IDatabaseExplorer DatabaseExplorer { get; }
        public IDatabaseOverview DatabaseOverview { get; }
        /// <summary>This window has no sample viewer pane.</summary>
        public ISampleViewer SampleViewer => null;

        public bool IsFullScreen
        {
            get => isFullScreen;
            set
            {
                isFullScreen = value;
                // Leaving full screen always restores a bordered Normal window, even if the window
                // was maximized before it entered full screen.
                WindowStyle = value ? WindowStyle.None : WindowStyle.SingleBorderWindow;
                WindowState = value ? WindowState.Maximized : WindowState.Normal;
                RaisePropertyChanged(nameof(IsFullScreen));
            }
        }

        /// <summary>
        /// Production mode leaves the tool chain and the viewer: the editing panes are hidden.
        /// </summary>
        public bool IsProductionMode
        {
            get => isProductionMode;
            set
            {
                isProductionMode = value;
                // The chained assignment gives all three panes the same visibility in one step.
                workspaceBrowserView.Visibility = databaseExplorer.Visibility = editingPanel.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(nameof(IsProductionMode));
            }
        }

        public Menu MainMenu => mainMenu;
        public StatusBar StatusBar => statusBar;

        public IToolChainViewModel ToolChainViewModel { get; }
        public IWorkspaceBrowserViewModel WorkspaceBrowserViewModel => workspaceBrowser;
        public Window LossGraphWindow { get; set; }

        #endregion

        #region View models of the hosted screens

        /// <summary>
        /// The viewer's view model is replaced on every tool selection, so a caller keeping this
        /// value may hold one already cleaned up.
        /// </summary>
        public IViewerViewModel ViewerViewModel => viewer.ViewModel;
        public IDatabaseExplorerViewModel DatabaseExplorerViewModel => databaseExplorer.ViewModel;
        public IDatabaseOverviewViewModel DatabaseOverviewViewModel => databaseOverview.ViewModel;
        /// <summary>
        /// The as cast gives null when the control's DataContext is not such a view model.
        /// </summary>
        public IToolParametersViewModel ToolParametersViewModel => toolParameters.DataContext as IToolParametersViewModel;

        #endregion

        void OnWorkspaceSelected(IWorkspace workspace)
        {
            // A null workspace is passed on as it is.
            ToolChainViewModel.Workspace = workspace;
        }

        void OnToolSelected(ITool tool)
        {
            // A null tool gives a null database, which goes to every screen below.
            var database = tool?.Database;
            (viewer.ViewModel as BeldeVia.UI.ViewModels.IViewModelBase)?.Cleanup();
            // A new factory is fetched each time and its Create builds the viewer view model for
            // this database, null included.
            viewer.ViewModel = ServiceLocator.Instance.GetNewInstance<IViewerViewModelFactory>().Create(database);
            databaseExplorer.Database = database;
            // Set through the adapter, not the control, so the messenger registration for filter
            // requests follows the new database.
            DatabaseOverview.Database = database;
            toolParameters.Tool = tool;
        }

        void OnSelectedViewChanged(ViewKey viewKey)
        {
            // If the viewer has no view model the key is dropped, not kept for later.
            if (viewer.ViewModel != null)
                viewer.ViewModel.ViewKey = viewKey;
        }

        void ShowDocumentation()
        {
            // The documentation is looked up in a Documentation folder beside the program's base
            // directory; a missing index.html shows an error box instead.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documentation", "index.html");
            if (File.Exists(path))
                Process.Start(path);
            else
                MessageBox.Show(this, Properties.Resources.ErrorDocumentationNotFound, Properties.Resources.Documentation, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Saved as the startup option --set-locale; it takes effect at the next start.
        /// </summary>
        void SetLanguage(string locale)
        {
            // Locale "de" stores "--set-locale=de"; the setting is saved before the question, so
            // answering No still applies it at the next start.
            Properties.Settings.Default.CMD_SetLocale = "--set-locale=" + locale;
            Properties.Settings.Default.Save();
            // Yes only closes this window; nothing here starts the program again.
            if (MessageBox.Show(this, Properties.Resources.RestartToSeeEffects, Properties.Resources.Generic_Language, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                Close();
        }

        #region Log messages

        /// <summary>The engine's log, one line per entry (all, or only warnings and errors).</summary>
        public ObservableCollection<string> LogEntries { get; } = new ObservableCollection<string>();

        void ShowLog(bool warningsAndErrorsOnly)
        {
            // The choice also holds for the later timer refreshes.
            warningsOnly = warningsAndErrorsOnly;
            UpdateLogMessages();
            logExpander.IsExpanded = true;
        }

        void UpdateLogMessages()
        {
            System.Xml.XmlDocument log;
            try
            {
                // A null Control gives a null log and so an empty list below; an IOException
                // leaves the entries as they were.
                log = workspaceBrowser.Control?.LogMessages;
            }
            catch (IOException)
            {
                // No log written yet.
                return;
            }
            // Splitting on '\n' and trimming also drops the '\r' of "\r\n" endings; text "a\r\n
            // WARN x\n\nerror y" gives "a", "WARN x", "error y", and with warningsOnly only the
            // last two, since the match is a case-insensitive substring, so "Warning" matches too.
            var lines = (log?.DocumentElement?.InnerText ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0)
                .Where(l => !warningsOnly || l.IndexOf("warn", StringComparison.OrdinalIgnoreCase) >= 0 || l.IndexOf("error", StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
            // Unchanged lines leave the collection alone, so bound views get no change
            // notification every five seconds.
            if (lines.SequenceEqual(LogEntries))
                return;
            // Clearing and refilling raises one reset and then one add notification per line.
            LogEntries.Clear();
            foreach (var line in lines)
                LogEntries.Add(line);
        }

        #endregion

        void RaisePropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
