/*
 * A WPF login window that checks the entered e-mail format, then calls LibraryAccess to create an
 * account, log in or request a new password. On success it closes and passes the username to
 * ShowMainWindow. Closing it any other way calls CloseDialog. The username lives in application
 * settings. The saved password fills the password box on load and is cleared from settings the
 * first time it is read.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using BeldeVia.Training.GUI.Properties;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        private bool successfullLogging;

        public Login()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this window, so Username reads and writes the
            // settings directly.
            DataContext = this;
            Loaded += (e, o) =>
            {
                // PasswordBox.Password is not a dependency property, so it is filled in code once
                // the visual tree is loaded.
                PwdPassword.Password = Settings.Default.Password;
            };
            Closing += (e, a) => 
            {
                // The success handlers set the flag before calling Close, so a completed login
                // skips CloseDialog.
                if(!successfullLogging && CloseDialog != null)
                    CloseDialog();
            };
        }

        public Remote.ZMQ.LibraryAccess LibraryAccess { get; set; }
        public Action<string> ShowMainWindow { get; set; }
        public Action CloseDialog { get; set; }

        public string Username
        {
            get { return Settings.Default.Username; }
            set { Settings.Default.Username = value; }
        }

        /// <summary>
        /// Reading Pass blanks the stored password. The box still holds the typed value, so
        /// repeated reads return the same text.
        /// </summary>
        public string Pass { get { Settings.Default.Password = string.Empty;
                return PwdPassword.Password; } }

        private void LkCreate_Click(object sender, RoutedEventArgs e)
        {
            if(!IsValidMailAddress(Username))
            {
                MessageBox.Show(this, GUI.Properties.Resources.TheEmailAddressDoesNotHaveTheCorrectFormat, GUI.Properties.Resources.LoginError);
                return;
            }
            try
            {
                LibraryAccess.CreateUser(Username, Pass);
                // Creating an account also logs it in. Either call can throw, and then the window
                // stays open.
                LibraryAccess.Login(Username, Pass);
                successfullLogging = true;
                Close();
                ShowMainWindow(Username);
            }
            catch (BeldeVia.Exception ex)
            {
                MessageBox.Show(this, GUI.Properties.Resources.UnableToCreateThisUser + ex.Message, GUI.Properties.Resources.UserCreationError);
            }
        }

        private static bool IsValidMailAddress(string mailAddress)
        {
            return Regex.IsMatch(mailAddress, @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$") || mailAddress == "sudo";
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (!IsValidMailAddress(Username))
            {
                MessageBox.Show(this, GUI.Properties.Resources.TheEmailAddressDoesNotHaveTheCorrectFormat, GUI.Properties.Resources.LoginError);
                return;
            }
            try
            {
                LibraryAccess.Login(Username, Pass);
                successfullLogging = true;
                Close();
                ShowMainWindow(Username);
            }
            catch (BeldeVia.Exception ex)
            {
                MessageBox.Show(this, GUI.Properties.Resources.UnableToLogin + ex.Message, GUI.Properties.Resources.LoginError);
            }
        }

        private void LkForgot_Click(object sender, RoutedEventArgs e)
        {
            if (!IsValidMailAddress(Username))
            {
                MessageBox.Show(this, GUI.Properties.Resources.TheEmailAddressDoesNotHaveTheCorrectFormat, GUI.Properties.Resources.LoginError);
                return;
            }
            try
            {
                LibraryAccess.ForgotPassword(Username);
                // The confirmation is shown only if ForgotPassword returns without throwing.
                MessageBox.Show(this, GUI.Properties.Resources.ANewPasswordWasSentToYourEmailAddress);
            }
            catch (BeldeVia.Exception ex)
            {
                MessageBox.Show(this, GUI.Properties.Resources.UnableToSendPassword + ex.Message, GUI.Properties.Resources.RetrievePasswordError);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(this, GUI.Properties.Resources.UnableToSendPassword + ex.Message, GUI.Properties.Resources.RetrievePasswordError);
            }
        }
    }
}
