/*
 * Carries out the editor view's operations on the tab control, the assembly list and the console
 * box. Tab operations work on the currently selected tab. Its header is a Panel whose first child
 * is the title TextBlock, and its Tag holds the file path. These operations expect a tab to be
 * selected.
 */
using System.Windows;
using System.Windows.Controls;
using BeldeVia.Training.GUI.Plugins.ScriptEditor.Models;
using System.Threading;


namespace BeldeVia.Training.GUI.Plugins.ScriptEditor.Views
{
    /// <summary>
    /// Interaction logic for ScriptEditorView.xaml
    /// </summary>
    public partial class ScriptEditorView : UserControl, IScriptEditorView
    {
        public ScriptEditorView()
        {
            InitializeComponent();
        }

        public void TabItemAdd(TabItem tab)
        {
            EditorTab.Items.Add(tab);
        }

        public string TabItemGetHeader()
        {
            TabItem tab = EditorTab.SelectedItem as TabItem;
            // The title is read through TabItemGetHeaderBlock, so it depends on the header's panel
            // layout.
            TextBlock header = TabItemGetHeaderBlock(tab);
            return header.Text;
        }

        public void TabItemSetHeader(string header)
        {
            TabItem tab = EditorTab.SelectedItem as TabItem;
            TextBlock textBlock = TabItemGetHeaderBlock(tab);
            textBlock.Text = header;
        }

        public string TabItemGetPath()
        {
            TabItem tab = EditorTab.SelectedItem as TabItem;
            // The cast gives null for a tab whose Tag was never set by TabItemSetPath.
            return (string)tab.Tag;
        }

        public void TabItemSetPath(string path)
        {
            TabItem tab = EditorTab.SelectedItem as TabItem;
            TextBlock textBlock = TabItemGetHeaderBlock(tab);

            // The path is kept twice: as the title's tooltip for display, and in Tag for
            // TabItemGetPath.
            textBlock.ToolTip = path;
            tab.Tag = path;
        }

        private TextBlock TabItemGetHeaderBlock(TabItem tab)
        {
            // These casts throw if a tab's header is not a Panel whose first child is a TextBlock.
            Panel panel = (Panel)tab.Header;
            return (TextBlock)panel.Children[0];
        }

        public object TabItemGetContent()
        {
            TabItem tab = EditorTab.SelectedItem as TabItem;
            return tab.Content;
        }

        public void TabItemSetContent(object content)
        {
            TabItem tab = EditorTab.SelectedItem as TabItem;
            tab.Content = (content);
        }

        public void AssemblyListAdd(string assemblyName)
        {
            ComboBoxItem item = new ComboBoxItem();
            item.Content = assemblyName;
            // The entries can't be hit-tested, so the list only shows names and clicks can't
            // select them.
            item.IsHitTestVisible = false;

            AssemblyList.Items.Add(item);
        }

        public string[] AssemblyListGet()
        {
            // Names are rebuilt from each item's Content in list order, so after two
            // AssemblyListAdd calls this returns a two-element array in the order they were added.
            string[] assemblies = new string[AssemblyList.Items.Count];
            for (int i = 0; i < AssemblyList.Items.Count; i++)
            {
                ComboBoxItem boxItem = (ComboBoxItem)AssemblyList.Items[i];
                assemblies[i] = boxItem.Content.ToString();
            }

            return assemblies;
        }

        public void ConsoleBoxClear()
        {
            ConsoleWindow.Clear();
        }

        public void ConsoleBoxScrollToEnd()
        {
            ConsoleWindow.ScrollToEnd();
        }

        public void ConsoleBoxAppendText(string text)
        {
            ConsoleWindow.AppendText(text);
        }

        public void ConsoleBoxSetOut(CancellationTokenSource cts)
        {
            //Changes Console Out to ControlWriter which outputs to the ConsoleWindow box
            System.Console.SetOut(new ControlWriter(ConsoleWindow, cts.Token));
        }
    }
}
