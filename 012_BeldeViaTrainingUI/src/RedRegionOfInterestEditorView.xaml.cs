/*
 * Code-behind that commits a text box's bound value when Return is pressed, without waiting for
 * focus to leave.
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

        void UpdateTextBoxSource(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true; // event sink (take ownership of message)
                (sender as TextBox).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }
    }
}
