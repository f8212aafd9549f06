/*
 * Registers the migration tool as a plugin menu entry and runs it on click. Initialize keeps the
 * host context and adds a menu item under the host's "PluginsMenu", and DeInitialize removes that
 * item again, so it needs Initialize to have run first. Clicking the item calls RunPlugin, which
 * shows a waiting dialog and asks MigrationService for the project path and version. When the
 * version passes CheckVersion, it opens MainView as a modal window bound to MainViewModel.
 */
using PluginResources.RalbeLor;
using RalbeLor.Service;
using RalbeLor.View;
using RalbeLor.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.Spinner;
using BeldeVia.UI;
using GalaSoft.MvvmLight.Threading;


namespace RalbeLor
{
    public class StartUp : IPlugin
    {
        private IPluginContext _context;
        private MenuItem _ralbeLorMenuItem;
        public string Name
        {
            get { return ResourcesRalbeLor.Plugin_Name; }
        }

        public string Description
        {
            get { return ResourcesRalbeLor.Description; }
        }

        public int Version
        {
            get
            { return 1; }
        }

        /// <summary>
        /// Detaches the entry from whichever MenuItem holds it, which is the plugins menu when
        /// Initialize added it.
        /// </summary>
        public void DeInitialize()
        {
            var talmevoMenu = _ralbeLorMenuItem.Parent as MenuItem;
            talmevoMenu.Items.Remove(_ralbeLorMenuItem);
        }

        public void Initialize(IPluginContext contextArg)
        {
            _context = contextArg;

            // Add the menu item under the "Plugins" menu in the main menu bar.
            var pluginMenu = contextArg.MainWindow.MainMenu.Items.OfType<MenuItem>().First(i => i.Name == "PluginsMenu");
            // First throws when the main menu has no MenuItem named "PluginsMenu".
            _ralbeLorMenuItem = new MenuItem
            {
                Header = Name,
                ToolTip = ResourcesRalbeLor.Description
            };
            pluginMenu.Items.Add(_ralbeLorMenuItem);

            // Attach an event handler to the new menu item.
            _ralbeLorMenuItem.Click += (o, a) =>
            {
                RunPlugin();
            };
        }

        /// <summary>
        /// Each exit path hides the waiting dialog through the dispatcher. An empty project path
        /// closes silently, while a missing or rejected version, or any exception, shows the
        /// version alert.
        /// </summary>
        private void RunPlugin()
        {
            WaitingDialog waitingDialog = null;
            try
            {
                waitingDialog = new WaitingDialog();
                DispatcherHelper.CheckBeginInvokeOnUI(() => { waitingDialog.Show(); }); //Thread로 생성한 Dialog라서 UI thread에서 띄워준다.

                var migrationService = new MigrationService();
                var projectFullPath = migrationService.GetProjectFullPath();
                if (string.IsNullOrWhiteSpace(projectFullPath))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() => { waitingDialog.Hide();});
                    return;
                }
                var version = migrationService.GetVersion(projectFullPath);
                MainView mainView = new MainView();
                if (string.IsNullOrWhiteSpace(version) || !migrationService.CheckVersion(version))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() => { waitingDialog.Hide(); WindowService.ShowMessageBox(ResourcesRalbeLor.VersionAlert_Message, ResourcesRalbeLor.VersionAlert_Caption, MessageBoxButton.OK, MessageBoxImage.Hand); });
                    return;
                }
                mainView.Title = string.Format(ResourcesRalbeLor.Plugin_Title, migrationService.ProjectType, migrationService.ProjectName);
                mainView.Owner = Application.Current.MainWindow;
                var mainViewModel = new MainViewModel(_context, migrationService);
                // InitData runs before the view is shown, so its exceptions reach the catch below
                // and surface as the version alert.
                mainViewModel.InitData();
                // Lets the view model close the window, which ends the ShowDialog call below.
                mainViewModel.RequestClose += mainView.Close;
                mainView.DataContext = mainViewModel;
                DispatcherHelper.CheckBeginInvokeOnUI(() => { waitingDialog.Hide(); }); //Thread로 생성한 Dialog라서 UI thread에서 띄워준다.
                // Blocks until the window closes; the window's owner is the host's main window.
                mainView.ShowDialog();
            }
            catch (Exception e)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => { if (waitingDialog != null) { waitingDialog.Hide(); } WindowService.ShowMessageBox(ResourcesRalbeLor.VersionAlert_Message, ResourcesRalbeLor.VersionAlert_Caption, MessageBoxButton.OK, MessageBoxImage.Hand); });//Thread로 생성한 Dialog라서 UI thread에서 띄워준다.
            }
        }
    }
}
