/*
 * Code-behind for a window whose text-input handler keeps a TextBox to digits. Any typed text that
 * contains a non-digit character is marked handled and never reaches the box.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BeldeVia.UI
{
    /// <summary>
    /// Interaction logic for ComputeDeviceWindow.xaml
    /// </summary>
    public partial class ComputeDeviceWindow : Window
    {
        public ComputeDeviceWindow()
        {
            InitializeComponent();
        }

        private void TextBox_PreventNonDigits(object sender, TextCompositionEventArgs e)
        {
            if (e.Text is null || !e.Text.All(char.IsDigit))
            {
                e.Handled = true; //remove forbidden input from textbox.
            }
        }
    }
}
