/*
 * Manages plugins loaded from assemblies and lists them in a window. Settings.Plugins holds one
 * assembly-qualified type name per plugin; InitializePlugins recreates each one from that list,
 * drops entries that fail to load and initializes the rest with a shared PluginContext. The Add
 * command loads a chosen .dll, instantiates each exported IPlugin type, initializes it and records
 * its name; Remove deinitializes the selected plugin and drops it from the context and the
 * settings. Closing only hides the window, so the instance and its Context live on until
 * DeInitializePlugins tears the plugins down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

using BeldeVia.Training.UI;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// A helper class to store ICommands.
    /// </summary>
    public static class PluginManagerCommands
    {
        /// <summary>
        /// RoutedUICommand takes display text, name and owner type; the window binds both commands
        /// in its constructor.
        /// </summary>
        public static readonly RoutedUICommand Add = new RoutedUICommand(Properties.Resources.Generic_Add, Properties.Resources.PluginManagerAddPlugin, typeof(PluginManagerCommands));

        public static readonly RoutedUICommand Remove = new RoutedUICommand(Properties.Resources.Generic_Remove, Properties.Resources.PluginManager_RemovePlugin, typeof(PluginManagerCommands));
    }


    /// <summary>
    /// Interaction logic for PluginManager.xaml
    /// </summary>
    public partial class PluginManager : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// The Remove command can run only while this is non-null, as its CanExecute handler
        /// checks.
        /// </summary>
        public IPlugin SelectedPlugin { get; set; }
        /// <summary>
        /// Handed to each plugin through Initialize, giving plugins the main window and the list of
        /// loaded plugins.
        /// </summary>
        public PluginContext Context { get; set; }

        public PluginManager(MainWindow window)
        {
            InitializeComponent();

            DataContext = this;

            Context = new PluginContext { MainWindow = window, Plugins = new List<IPlugin>() };

            // Cancelling the close and hiding instead keeps this window and its loaded plugins
            // alive, so it can be shown again.
            Closing += delegate(object o, CancelEventArgs a)
            {
                a.Cancel = true;

                Hide();
            };

            closeButton.Click += delegate(object o, RoutedEventArgs e)
            {
                Hide();
            };


            #region commands

            CommandBindings.Add(
                new CommandBinding(
                    PluginManagerCommands.Add,
                    delegate(object o, ExecutedRoutedEventArgs e)
                    {
                        var oF = new Microsoft.Win32.OpenFileDialog()
                        {
                            Title = Properties.Resources.PluginManagerAddPlugin,
                            Filter = Properties.Resources.RalteFenPlugindllAllFiles,
                            RestoreDirectory = false
                        };

                        oF.InitialDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins");

                        if (oF.ShowDialog() == true)
                        {
                            try
                            {
                                // Check if that plugin is not allread loaded before
                                foreach (var s in Properties.Settings.Default.Plugins)
                                {
                                    // Compares by substring: a stored name that contains the
                                    // chosen file's name without extension counts as already
                                    // loaded, e.g. choosing Foo.dll matches any entry containing
                                    // Foo.
                                    if (s.Contains(Path.GetFileNameWithoutExtension(oF.FileName)))
                                    {
                                        MessageBox.Show(this, Properties.Resources.Error_PluginAlreadyLoaded, Properties.Resources.PluginManagerAddPlugin, MessageBoxButton.OK, MessageBoxImage.Error);
                                        return;
                                    }
                                }

                                // LoadFrom throws BadImageFormatException for files that are not
                                // .NET assemblies, which the catch below reports with its own
                                // warning.
                                var assembly = Assembly.LoadFrom(oF.FileName);
                                var assemblyName = assembly.FullName;
                                var found = false;

                                // Iterrate all types on the assembly to find the types that implements IPlugin
                                foreach (var t in assembly.ExportedTypes)
                                {
                                    // Create an assemblyQualifiedName that can always be used to create the plugin
                                    var assemblyQualifiedName =
                                        t.FullName + ", " + assemblyName;

                                    // An exported interface or abstract class deriving from
                                    // IPlugin also passes this check and then fails in
                                    // CreateInstance, which the inner catch reports.
                                    var type = assembly.GetType(t.FullName);

                                    if (typeof(IPlugin).IsAssignableFrom(type))
                                    {
                                        try
                                        {
                                            // Needs a public parameterless constructor; a failure
                                            // is shown for this type, and the loop goes on with
                                            // the next type.
                                            var plugin = (IPlugin)Activator.CreateInstance(type);
                                            
                                            if (plugin != null)
                                            {
                                                found = true;
                                                // Initialize runs before the plugin is added to
                                                // Context and its name stored, so a plugin whose
                                                // Initialize throws is neither listed nor saved.
                                                plugin.Initialize(Context);
                                                Context.Plugins.Add(plugin);
                                                // The stored string is the type's full name plus the
                                                // assembly's full name, the form Type.GetType
                                                // resolves in InitializePlugins.
                                                Properties.Settings.Default.Plugins.Add(assemblyQualifiedName);
                                            }
                                        }
                                        catch(System.Exception ex)
                                        {
                                            MessageBox.Show(ex.Message, Properties.Resources.PluginManagerAddPlugin, MessageBoxButton.OK, MessageBoxImage.Error);
                                        }
                                    }
                                }

                                if (found)
                                {
                                    // Setting ItemsSource to null first makes the ListView rebuild
                                    // its items from the same list object after it was changed.
                                    PluginsListView.ItemsSource = null;
                                    PluginsListView.ItemsSource = Context.Plugins;
                                }
                                else
                                {
                                    MessageBox.Show(this, Properties.Resources.Error_PluginNotFoundInAssembly, Properties.Resources.PluginManagerAddPlugin, MessageBoxButton.OK, MessageBoxImage.Warning);
                                }
                            }
                            catch (BadImageFormatException)
                            {
                                MessageBox.Show(this, Properties.Resources.Error_PluginNotNetAssembly, Properties.Resources.PluginManagerAddPlugin, MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            catch (System.Exception ex)
                            {
                                MessageBox.Show(this, ex.InnerException != null ? ex.InnerException.Message : ex.Message, Properties.Resources.PluginManagerAddPlugin, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    },
                    delegate (object o, CanExecuteRoutedEventArgs e)
                    {
                        e.CanExecute = true;
                    }
                )
            );

            CommandBindings.Add(
                new CommandBinding(
                    PluginManagerCommands.Remove,
                    delegate(object o, ExecutedRoutedEventArgs e)
                    {
                        if (MessageBox.Show(this, string.Format(Properties.Resources.PluginManager_RemovePluginConfirm, SelectedPlugin.Name), Properties.Resources.PluginManager_RemovePlugin, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
                        
                        try
                        {
                            // A failing DeInitialize only warns; the plugin is still removed from
                            // the list and from the settings below.
                            SelectedPlugin.DeInitialize();
                        }
                        catch(System.Exception ex)
                        {
                            MessageBox.Show(string.Format(Properties.Resources.Warning_RemovePlugin, SelectedPlugin.Name, ex.Message), Properties.Resources.PluginManager_RemovePlugin, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        

                        string assemblyQualifiedNameToRemove = null;
                        // Finds the stored entry whose text contains the selected plugin's full
                        // type name; if several match, the last one is taken and only that one is
                        // removed.
                        foreach(var j in Properties.Settings.Default.Plugins)
                        {
                            if (j.Contains(SelectedPlugin.GetType().FullName))
                            {
                                assemblyQualifiedNameToRemove = j;
                            }
                        }

                        Properties.Settings.Default.Plugins.Remove(assemblyQualifiedNameToRemove);
                        // Settings are changed in memory here and in the Add command; nothing in
                        // this class calls Save.
                        Context.Plugins.Remove(SelectedPlugin);
                        PluginsListView.ItemsSource = null;
                        PluginsListView.ItemsSource = Context.Plugins;

                        RaisePropertyChanged("Plugins");
                    },
                    delegate(object o, CanExecuteRoutedEventArgs e)
                    {
                        e.CanExecute = SelectedPlugin != null;
                    }
                )
            );

            #endregion
        }
        
        /// <summary>
        /// Works in two passes: every stored type is created first, then each is initialized, so a
        /// plugin's Initialize already sees all loaded plugins in Context.Plugins.
        /// </summary>
        public void InitializePlugins()
        {
            List<string> removeThose = new List<string>();

            foreach (var s in Properties.Settings.Default.Plugins)
            {
                try
                {
                    // Type.GetType returns null for a name it cannot resolve, and CreateInstance
                    // then throws, so missing plugins end up in the catch.
                    var plugin = (IPlugin)Activator.CreateInstance(System.Type.GetType(s));

                    Context.Plugins.Add(plugin);
                }
                catch (System.Exception)
                {
                    // Failed entries are collected and removed after the loop because the settings
                    // collection cannot be changed while it is being enumerated.
                    removeThose.Add(s);
                }
            }

            foreach (var s in removeThose)
            {
                Properties.Settings.Default.Plugins.Remove(s);
            }

            foreach (var plugin in Context.Plugins)
            {
                try
                {
                    plugin.Initialize(Context);
                }
                catch (System.Exception e)
                {
                    // An initialization failure only shows a message; the plugin stays in
                    // Context.Plugins and in the list.
                    MessageBox.Show(e.Message, string.Format(Properties.Resources.Error_PluginInitalizing, plugin.Name));
                }
            }

            PluginsListView.ItemsSource = null;
            PluginsListView.ItemsSource = Context.Plugins;

            RaisePropertyChanged("Plugins");
        }

        /// <summary>
        /// A BeldeVia.Exception from one plugin is ignored so the remaining plugins are still
        /// deinitialized.
        /// </summary>
        public void DeInitializePlugins()
        {
            // Only BeldeVia.Exception is swallowed; any other exception leaves this method, so
            // plugins after the one that threw are not deinitialized.
            foreach (var plugin in Context.Plugins) 
            {
                try
                {
                    plugin.DeInitialize();
                }
                catch (BeldeVia.Exception)
                {
                }
            }
        }



        void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(prop)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Context handed to every plugin; since Plugins is the same list this window adds to and
        /// removes from, plugins see the current set of loaded plugins.
        /// </summary>
        public class PluginContext : IPluginContext
        {
            public ICollection<IPlugin> Plugins { get; set; }

            public IMainWindow MainWindow { get; set; }
        }
    }
}
