using System.Windows.Controls;

namespace BeldeVia.UI
{
    /// <summary>
    /// Interaction logic for RedViewControl.xaml
    /// </summary>
    public partial class RedViewControl : UserControl
    {
        /// <summary>
        /// Loads the XAML-defined layout for the red view.
        /// </summary>
        public RedViewControl()
        {
            InitializeComponent();
        }
    }
}
