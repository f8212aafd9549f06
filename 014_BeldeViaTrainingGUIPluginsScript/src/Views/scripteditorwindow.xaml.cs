/*
 * The Closing handler cancels every close and hides the window instead, so the same window object
 * survives and can be shown again.
 */
using System.Windows;
using System.ComponentModel;

namespace BeldeVia.Training.GUI.Plugins.ScriptEditor.Views
{
    /// <summary>
    /// Interaction logic for ScriptEditorWindow.xaml
    /// </summary>
    public partial class ScriptEditorWindow : Window
    {
        public ScriptEditorWindow() {
            InitializeComponent();
            Closing += (object o, CancelEventArgs e) =>
            {
                e.Cancel = true;
                Hide();
            };
        }
    }
}
