/*
 * Defines an error report window and the message type it broadcasts: once loaded, the window sends
 * its DataContext text through the MvvmLight messenger, lets the user copy that text or open the
 * support link, and closes on request.
 */
using System.Windows;
using System.Diagnostics;
using System.Windows.Documents;
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.GUI
{
    public class ErrorReportMessage
    {
        public string ErrorMsg { get; set; }
    }

    /// <summary>
    /// Interaction logic for ErrorReport.xaml
    /// </summary>
    public partial class ErrorReport : Window
    {
        // The close button's original caption.
        public string _originName;

        public ErrorReport()
        {
            InitializeComponent();
            // Holds null if the button's content is not a string.
            _originName = ErrorCloseBtn.Content as string;
            Loaded += (o, a) => Messenger.Default.Send(new ErrorReportMessage { ErrorMsg = DataContext?.ToString() });
        }

        void MailToSupport(object sender, RoutedEventArgs e)
        {
            Process.Start((sender as Hyperlink).NavigateUri.ToString());
        }

        void CloseReport(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void CopyToClipboard(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(DataContext.ToString());
        }
    }
}
