// Stand-in for ICSharpCode.CodeCompletion's CodeTextEditor (not served): own code written from this repo's
// callers. A plain WPF TextBox that loads and saves a file and offers completion on Ctrl+Space or after '.'.
using System.IO;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.CodeCompletion
{
    public class CodeTextEditor : TextBox
    {
        private readonly ListBox list = new ListBox { MaxHeight = 200, MinWidth = 150 };
        private readonly Popup popup;
        private int prefixLength;

        public CodeTextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = System.Windows.TextWrapping.NoWrap;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            popup = new Popup { Child = list, PlacementTarget = this, Placement = PlacementMode.RelativePoint, StaysOpen = false };
            list.MouseDoubleClick += (s, e) => Insert();
            list.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter || e.Key == Key.Tab)
                    Insert();
                else if (e.Key == Key.Escape)
                    Close();
                else
                    return;
                e.Handled = true;
            };
        }

        public CSharpCompletion Completion { get; set; }

        /// <summary>
        /// Setting SyntaxHighlighting colours nothing in this stub, unlike AvalonEdit, which
        /// highlights the text with the definition it is given.
        /// </summary>
        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        public void OpenFile(string fileName) => Text = File.ReadAllText(fileName);

        public void Save(string fileName) => File.WriteAllText(fileName, Text);

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Space && Keyboard.Modifiers == ModifierKeys.Control)
            {
                ShowCompletion();
                e.Handled = true;
            }
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (e.Text == ".")
                ShowCompletion();
        }

        private void ShowCompletion()
        {
            if (Completion == null)
                return;
            var items = Completion.GetCompletions(Text, CaretIndex, out prefixLength);
            if (items.Count == 0)
                return;
            var caret = GetRectFromCharacterIndex(CaretIndex);
            list.ItemsSource = items;
            list.SelectedIndex = 0;
            popup.HorizontalOffset = caret.Left;
            popup.VerticalOffset = caret.Bottom;
            popup.IsOpen = true;
            list.Focus();
        }

        private void Insert()
        {
            if (list.SelectedItem is string word)
            {
                int start = CaretIndex - prefixLength;
                Select(start, prefixLength);
                SelectedText = word;
                CaretIndex = start + word.Length;
            }
            Close();
        }

        private void Close()
        {
            popup.IsOpen = false;
            Focus();
        }
    }
}
