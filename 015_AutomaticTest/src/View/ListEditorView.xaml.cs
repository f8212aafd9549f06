/*
 * Code-behind for a modal dialog whose two buttons close it: Button_Click with DialogResult true
 * and Button_Click_1 with false, which becomes the value the caller's ShowDialog returns.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutomaticTest.View
{
    /// <summary>
    /// ScenarioListEditorView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ScenarioListEditorView : Window
    {
        #region Constructor
        public ScenarioListEditorView()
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
