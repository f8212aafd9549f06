/*
 * Code-behind for a WPF user control whose constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    public partial class RegionSelectionPropertyView : UserControl
    {
        public RegionSelectionPropertyView()
        {
            InitializeComponent();
        }
    }
}
