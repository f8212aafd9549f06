/*
 * Warns about a lost connection: the constructor stores a server address and a close action,
 * Message picks a timeout text or a reconnecting text from IsTimeout, and the button closes the
 * window and then runs that action.
 */
using System;
using System.Windows;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// Interaction logic for ConnectionErrorDialog.xaml
    /// </summary>
    public partial class ConnectionErrorDialog : Window
    {
        bool isTimeout;
        string serverAddress;
        Action close;

        public string ServerAddress { get { return serverAddress; } }

        /// <summary>
        /// Setting DataContext to null and back makes the bindings read Message again after the
        /// flag changes.
        /// </summary>
        public bool IsTimeout { get { return isTimeout; } set { isTimeout = value; DataContext = null; DataContext = this; } }

        public string Message
        {
            get
            {
                if (isTimeout)
                {
                    return Properties.Resources.ConnectionErrorDialog_TimeoutDetected;
                }
                else
                {
                    return Properties.Resources.ConnectionErrorDialog_TryingToReconnect;
                }
            }
        }

        public ConnectionErrorDialog(string serverAdress, Action closeAction)
        {
            DataContext = this;
            this.serverAddress = serverAdress;
            this.close = closeAction;
            InitializeComponent();
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
            close();
        }
    }
}
