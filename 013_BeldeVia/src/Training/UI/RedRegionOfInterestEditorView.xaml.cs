/*
 * Code-behind for an editor view whose key handler pushes a text box's Text binding to its source
 * when Return is pressed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for RedRegionOfInterestEditorView.xaml
    /// </summary>
    public partial class RedRegionOfInterestEditorView : UserControl
    {
        public RedRegionOfInterestEditorView()
        {
            InitializeComponent();
        }

        private void UpdateTextBoxSource(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marking Return handled stops it from reaching other handlers, and the explicit
                // UpdateSource commits the typed text at that moment, whatever the binding's own
                // trigger.
                e.Handled = true;
                (sender as TextBox).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }
    }
}
