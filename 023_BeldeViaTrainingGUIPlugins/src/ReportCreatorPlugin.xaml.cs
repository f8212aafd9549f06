/*
 * Runs a plugin window that adds a "create report" item to the main window's Database menu, shows
 * itself as a modal dialog when that command runs, and writes an HTML report of the current
 * database. Initialize stores the plugin context that the command's CanExecute handler and
 * CreateReport both read. It also copies this window's command bindings onto the main window, so
 * the menu item resolves there. CreateReport asks for a target file, then builds the report
 * through a ProgressControl placed on the main status bar, and removes it afterwards.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using StatusBarItem = System.Windows.Controls.Primitives.StatusBarItem;

namespace BeldeVia.Training.GUI.Plugins
{
    public partial class ReportCreatorPlugin : Window, IPlugin
    {
        private IPluginContext context;
        private MenuItem menuItem;

        public ReportCreatorPlugin()
        {
            InitializeComponent();
            DataContext = this;
            // Closing is cancelled and the window only hidden, so the same instance can be shown
            // again on later command runs.
            Closing += (o, e) => {
                e.Cancel = true;
                Hide();
            };
            CommandBindings.Add(new SaveCommandBinding(DatabaseCommands.CreateReport,
                (o, e) =>
                {
                    Owner = Application.Current.MainWindow;
                    ShowDialog();
                },
                (o, e) =>
                {
                    // The command is enabled only while the explorer's database is an
                    // IToolDatabase, the type CreateReport casts it to.
                    e.CanExecute = context.MainWindow.DatabaseExplorer.Database is IToolDatabase;
                }));
        }

        string IPlugin.Name => PluginResources.ReportCreator.Resources.ReportCreator;

        string IPlugin.Description => PluginResources.ReportCreator.Resources.CreatesAReportOfTheResultsInTheCurrentDatabaseIt;

        int IPlugin.Version => 1;

        void IPlugin.Initialize(IPluginContext context)
        {
            this.context = context;

            // First throws if no MenuItem named "DatabaseMenu" exists in the main menu.
            MenuItem databaseMenu = context.MainWindow.MainMenu.Items.OfType<MenuItem>().First(i => i.Name == "DatabaseMenu");
            menuItem = new MenuItem() { Command = DatabaseCommands.CreateReport, ToolTip = (this as IPlugin).Description };
            databaseMenu.Items.Add(menuItem);
            (context.MainWindow as Window).CommandBindings.AddRange(CommandBindings);
        }

        void IPlugin.DeInitialize()
        {
            (menuItem.Parent as MenuItem).Items.Remove(menuItem);
            Close();
        }

        private void CreateReport(object sender, RoutedEventArgs e)
        {
            StatusBarItem statusBarItem = new StatusBarItem();
            context.MainWindow.StatusBar.Items.Add(statusBarItem);
            IToolDatabase database = context.MainWindow.DatabaseExplorer.Database as IToolDatabase;
            Filter filter = context.MainWindow.DatabaseExplorer.Filter;
            string displayChannelFormat = context.MainWindow.Viewer.DisplayChannelFormat;
            // An empty viewer format falls back to the tool's own channel format.
            if (String.IsNullOrEmpty(displayChannelFormat))
                displayChannelFormat = database.Tool.Parameters.ChannelFormat;

            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Title = PluginResources.ReportCreator.Resources.CreateDatabaseReport,
                Filter = "HTML|*.html",
                FileName = $"{database.Stream.Workspace.DisplayName} - {database.Tool.Name}"
            };
            // ShowDialog returns a nullable bool, so only an explicit false returns early.
            if (saveFileDialog.ShowDialog() == false) return;

            // The delegate receives the ProgressControl itself as the progress target and a
            // cancellation token for the report run.
            statusBarItem.Content = new ProgressControl((progressControl, token) =>
            {
                try
                {
                    reportCreatorControl.CreateReport(saveFileDialog.FileName, database, filter, displayChannelFormat, token, progressControl);
                    // The finished file opens with its default handler only if the run was not
                    // cancelled.
                    if (!token.IsCancellationRequested)
                        Process.Start(saveFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, PluginResources.ReportCreator.Resources.ReportCreator, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    // The status bar item is removed through the application dispatcher, so the
                    // change happens on the UI thread.
                    Application.Current.Dispatcher.Invoke(() => context.MainWindow.StatusBar.Items.Remove(statusBarItem));
                }
            });
            // The dialog hides at once, and progress is shown in the status bar from then on.
            Hide();
        }

        private void Cancel(object sender, RoutedEventArgs e)
        {
            // Cancel only hides the window, so it can be reused.
            Hide();
        }
    }
}
