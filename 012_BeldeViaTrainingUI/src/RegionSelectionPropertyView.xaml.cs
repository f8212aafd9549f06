/*
 * Code-behind that only loads the region selection view's XAML layout; it has no logic of its own.
 */
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for RegionSelectionPropertyView.xaml
    /// </summary>
    public partial class RegionSelectionPropertyView : UserControl
    {
        public RegionSelectionPropertyView()
        {
            InitializeComponent();
        }
    }
}
