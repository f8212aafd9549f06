/*
 * WPF dialog that changes a user's password through LibraryAccess.ChangePassword. The caller must
 * set LibraryAccess and UserName before OK is pressed, because the constructor leaves both unset
 * and OkBtn_Click uses them directly.
 */
using BeldeVia.Training.Remote;
using System.Windows;
using BeldeVia.Training.GUI.Properties;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// ChangePassword.xaml の相互作用ロジック
    /// </summary>
    public partial class ChangePassword : Window
    {
        public BeldeVia.Training.Remote.ZMQ.LibraryAccess LibraryAccess { get; set; }

        public string UserName { get; set; }

        public ChangePassword()
        {
            InitializeComponent();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // The two new-password entries must be equal before any remote call is made. Two empty
            // entries also count as equal and are sent.
            if (newPasswordTxt.Password == newPasswordTxt2.Password)
            {
                try
                {
                    // Only BeldeVia.Exception is caught; the dialog then stays open for a retry,
                    // and any other exception leaves this handler.
                    LibraryAccess.ChangePassword(UserName, oldPasswordTxt.Password, newPasswordTxt.Password);
                    MessageBox.Show(Properties.Resources.PasswordSuccessfullyChanged);
                    // The dialog closes only after a successful change.
                    Close();
                }
                catch (BeldeVia.Exception ex)
                {
                    MessageBox.Show(Properties.Resources.ErrorWhileChangingPassword + ex.Message);
                }
            }
            else
            {
                // A mismatch leaves the dialog open for correction.
                MessageBox.Show(Properties.Resources.PasswordMismatch);
            }

        }
    }
}
