/*
 * Plugin entry point that adds an Automatic Test item under the host's PluginsMenu and opens a new
 * test window with its view model on each click. DeInitialize removes the item only if Initialize
 * has already added it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System;
using BeldeVia.Training.UI;
using AutomaticTest.View;
using AutomaticTest.ViewModel;

namespace AutomaticTest
{
    public class StartUp : IPlugin
    {
        private MenuItem _autoTestMenu;
        private IPluginContext _context;
        public string Name => "Automatic Test";
        public string Description => "Automatic Test";
        public int Version => 1;
        
        public void DeInitialize()
        {
            if (_autoTestMenu != null)
            {
                (_autoTestMenu.Parent as MenuItem).Items.Remove(_autoTestMenu);
            }
        }

        public void Initialize(IPluginContext contextArg)
        {
            _context = contextArg;
            // First throws if the main menu has no MenuItem named PluginsMenu, so Initialize fails
            // instead of adding the item somewhere else.
            MenuItem pluginsMenu = contextArg.MainWindow.MainMenu.Items.OfType<MenuItem>().First(i => i.Name == "PluginsMenu");
            _autoTestMenu = new MenuItem { Header = Name, ToolTip = "" };
            pluginsMenu.Items.Add(_autoTestMenu);
            _autoTestMenu.Click += (o, a) =>  
            {
                Show();
            };
        }

        private void Show()
        {          
            // Each click builds a new window and view model, so several test windows can be open
            // at once.
            TestWindow testWindow = new TestWindow();
            TestWindowViewModel testWindowViewModel = new TestWindowViewModel() ;
            testWindowViewModel.View = testWindow;
            testWindow.DataContext = testWindowViewModel;
            testWindow.Show();
        }
    }
}
