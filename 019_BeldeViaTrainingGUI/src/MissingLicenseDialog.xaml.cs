/*
 * Shows a missing-license notice whose hyperlinks open in the system's default handler via
 * Process.Start and whose Quit button closes the window.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// Interaction logic for MissingLicenseDialog.xaml
    /// </summary>
    public partial class MissingLicenseDialog : Window
    {
        public MissingLicenseDialog()
        {
            InitializeComponent();
        }

        void Quit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }
    }
}
