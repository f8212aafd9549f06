using System.Windows.Controls;

namespace BeldeVia.UI
{
    /// <summary>
    /// Interaction logic for GreenViewControl.xaml
    /// </summary>
    public partial class GreenViewControl : UserControl
    {
        /// <summary>
        /// Loads the XAML-defined layout for the green view.
        /// </summary>
        public GreenViewControl()
        {
            InitializeComponent();
        }
    }
}
