/*
 * Confirmation window showing the ROI alert text from the plugin resources. OK sets DialogResult
 * true and Cancel sets it false, and that value is what a ShowDialog caller receives.
 */
using PluginResources.RalbeLor;
using System.Windows;

namespace RalbeLor.View
{
    /// <summary>
    /// AlertROIView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AlertROIView : Window
    {
        public AlertROIView()
        {
            InitializeComponent();
            note.Text = ResourcesRalbeLor.ROIAlert_Title;
            message.Text=ResourcesRalbeLor.ROIAlert_Message;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
