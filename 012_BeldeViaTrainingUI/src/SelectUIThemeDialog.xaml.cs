/*
 * Theme dialog that checks the new or the default radio button according to the constructor
 * argument. Apply stores whether the new button is checked in _isSelectUI and closes, while Close
 * keeps the value that was passed in.
 */
namespace BeldeVia.Training.UI
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class SelectUIThemeDialog : Window
    {
        public bool _isSelectUI = false;

        public SelectUIThemeDialog(bool isSelectUI)
        {
            InitializeComponent();
            _isSelectUI = isSelectUI;
            if (_isSelectUI)
            {
                rbtNew.IsChecked = true;
                return;
            }

            rbtDefault.IsChecked = true;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so comparing it with true treats an unset state as false.
            _isSelectUI = rbtNew.IsChecked == true;
            Close();
        }
    }
}
