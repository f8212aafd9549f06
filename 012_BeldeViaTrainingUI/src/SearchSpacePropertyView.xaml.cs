/*
 * User control whose code-behind only loads its XAML content through InitializeComponent.
 */
namespace BeldeVia.Training.UI
{
    using System.Windows.Controls;

    public partial class SearchSpacePropertyView : UserControl
    {
        public SearchSpacePropertyView()
        {
            InitializeComponent();
        }
    }
}
