/*
 * Lets the user choose a library path, either by double-clicking an entry in a list bound to Paths
 * or by browsing for a .dll file; the choice is left in SelectedPath and the window closes, so
 * SelectedPath stays null if nothing was chosen.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
    using OF = Microsoft.Win32.OpenFileDialog;

namespace BeldeVia.Training.GUI
{
    public partial class LibraryResolve
    {

        /// <summary>
        /// KeyValuePair of Path and Version. Setting it resets DataContext so the list reads it again.
        /// </summary>
        public Dictionary<string,string> Paths { get { return paths; } internal set { paths = value; DataContext = null; DataContext = this; } }
        Dictionary<string, string> paths;

        public string SelectedPath;

        public LibraryResolve()
        {
            InitializeComponent();
            DataContext = this;
        }

        void Browse_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OF fileDialog = new OF();
            fileDialog.Multiselect = false;
            fileDialog.Filter = string.Format("{0}|*.dll", "raltefen dll");
            
            if (fileDialog.ShowDialog() == true)
            {
                SelectedPath = fileDialog.FileName;
                Close();
            }
        }

        void Selector_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var idx = Selector.SelectedIndex;
            if (idx >= 0)
            {
                // Maps the list row to a key by position, which relies on the list showing the
                // dictionary keys in their enumeration order.
                SelectedPath = Paths.Keys.ToList()[idx];
                Close();
            }
        }
    }
}
