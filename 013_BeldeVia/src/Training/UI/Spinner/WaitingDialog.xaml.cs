/*
 * A non-closable waiting window whose Message property raises change notifications for bindings;
 * it is kept out of the taskbar.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace BeldeVia.Training.UI.Spinner
{
    public partial class WaitingDialog : Window, INotifyPropertyChanged
    {
        private string _message;

        public WaitingDialog()
        {
            InitializeComponent();

            ShowInTaskbar = false;
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                // Raises on every set, even when the text is unchanged.
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void WaitingDialog_OnClosing(object sender, CancelEventArgs e)
        {
            // Cancels each close request this handler receives, so the window stays open for any
            // close it handles.
            e.Cancel = true;
        }
    }
}
