using System.Windows.Controls;

namespace BeldeVia.UI
{
    /// <summary>
    /// Draws the features of a blue view overlay, each at its position; the selection follows the
    /// features' IsSelected.
    /// </summary>
    public partial class BlueViewControl : UserControl
    {
        public BlueViewControl()
        {
            InitializeComponent();
        }
    }
}
