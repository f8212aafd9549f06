using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for ChannelFormatSelector.xaml
    /// </summary>
    public partial class ChannelFormatSelector : UserControl
    {
        /// <summary>
        /// The view is only the combobox declared in the XAML.
        /// </summary>
        public ChannelFormatSelector()
        {
            InitializeComponent();
        }
    }
}
