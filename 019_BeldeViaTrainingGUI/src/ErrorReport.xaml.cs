using System.Windows;
using System.Diagnostics;
using System.Windows.Documents;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// Interaction logic for ErrorReport.xaml
    /// </summary>
    public partial class ErrorReport : Window
    {
        public ErrorReport()
        {
            InitializeComponent();
        }

        void MailToSupport(object sender, RoutedEventArgs e)
        {
            // The sender must be a Hyperlink; its target opens in the default handler.
            Process.Start((sender as Hyperlink).NavigateUri.ToString());
        }

        void CloseReport(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void CopyToClipboard(object sender, RoutedEventArgs e)
        {
            // The copied text is whatever the data context's ToString returns.
            Clipboard.SetText(DataContext.ToString());
        }
    }
}
