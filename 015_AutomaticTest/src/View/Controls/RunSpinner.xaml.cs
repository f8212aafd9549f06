using System.Windows;
using System.Windows.Controls;

namespace AutomaticTest.View.Controls
{
    /// <summary>
    /// RunSpinner.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RunSpinner : UserControl
    {
        public RunSpinner()
        {
            InitializeComponent();
        }
    }
}
