/*
 * Adds an entry to the host's plugins menu that toggles a single script editor window, which is
 * built on first use. On teardown it removes that entry and deletes the view model's temporary
 * script file, if one was named. Initialize must run before DeInitialize, which removes the menu
 * item that Initialize created.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;

using BeldeVia.Training.UI;

using BeldeVia.Training.GUI.Plugins.ScriptEditor.Models;
using BeldeVia.Training.GUI.Plugins.ScriptEditor.Views;
using BeldeVia.Training.GUI.Plugins.ScriptEditor.ViewModels;

using BeldeVia.Training.GUI.Plugins.ScriptEditor.Properties;

namespace BeldeVia.Training.GUI.Plugins.ScriptEditor
{

    public class ScriptEditor : IPlugin, IScriptEditorPlugin
    {
        ScriptEditorWindow window;
        ScriptEditorViewModel viewmodel;
        MenuItem scriptingMenuItem;

        /// <summary>
        /// Initialize sets this field, and selectedTool reads the host's current tool through it,
        /// so selectedTool fails before Initialize has run.
        /// </summary>
        public IPluginContext context;

        public ITool selectedTool
        {
            get { return context.MainWindow.ToolChainViewModel.Tool; }
        }
   
        string IPlugin.Name
        {
            get { return Resources.ScriptEditor; }
        }

        string IPlugin.Description
        {
            get { return Resources.CreateAndExecuteCustomCSharpScripts; }
        }

        int IPlugin.Version
        {
            get { return 1; }
        }
        
        void IPlugin.Initialize(IPluginContext contextArg)
        {
            context = contextArg;

            // First throws if the main menu has no MenuItem named PluginsMenu, so initialization
            // fails instead of adding the entry somewhere else.
            MenuItem mainmenu = context.MainWindow.MainMenu.Items.OfType<MenuItem>().First(i => i.Name == "PluginsMenu");
            scriptingMenuItem = new MenuItem() { Header = ((IPlugin)this).Name, ToolTip = ((IPlugin)this).Description };
            mainmenu.Items.Add(scriptingMenuItem);

            // The handler ignores its arguments, and each click toggles the window through
            // RunPlugin.
            scriptingMenuItem.Click += (object o, RoutedEventArgs a) => { RunPlugin(); };
        }

        void IPlugin.DeInitialize()
        {
            (scriptingMenuItem.Parent as MenuItem).Items.Remove(scriptingMenuItem);

            // Deletes temporary file used at script execution
            if (viewmodel?.tempFileName != null)
            {
                File.Delete(viewmodel.tempFileName);
            }
        }

        private void RunPlugin()
        {
            // The window and view model are built together on the first click only, and the view
            // model is given the window's script view and this plugin.
            if (window == null)
            {
                window = new ScriptEditorWindow();
                viewmodel = new ScriptEditorViewModel();
                viewmodel.ScriptEditorView = window.ScriptView;
                viewmodel.ScriptEditorPlugin = this;
                window.DataContext = viewmodel;
            }

            // The window's Closing handler hides it instead of closing it, so this same instance
            // is reused; a click while it is visible hides it.
            if(window.IsVisible)
            {
                window.Hide();
            }
            else
            {
                window.Show();
            }
        }
    }
}
