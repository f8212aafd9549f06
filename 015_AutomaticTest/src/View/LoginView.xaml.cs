/*
 * Confirms or dismisses a modal window: Button_Click closes it with DialogResult true and
 * Button_Click_1 with false, and ShowDialog hands that value back to the caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutomaticTest.View
{
    /// <summary>
    /// LoginView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoginView : Window
    {
        #region Contructor
        public LoginView()
        {
            InitializeComponent();
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
