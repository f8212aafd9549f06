/*
 * Code-behind for a user control that initializes its XAML and lets the Return key push a text
 * box's pending text into its bound source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for ManualRegionOfInterestEditorView.xaml
    /// </summary>
    public partial class ManualRegionOfInterestEditorView : UserControl
    {
        public ManualRegionOfInterestEditorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marking Return handled stops further handling of the key; the sender is expected to be a
        /// TextBox whose Text is bound.
        /// </summary>
        private void UpdateTextBoxSource(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                (sender as TextBox)
                    .GetBindingExpression(TextBox.TextProperty)
                    .UpdateSource();
            }
        }
    }
}
