/*
 * Code-behind for the multi-import control, which only loads its XAML layout.
 */
using System.Windows.Controls;

namespace RalbeLor.View
{
    public partial class MultiImportView : UserControl
    {
        public MultiImportView()
        {
            InitializeComponent();
        }
    }
}
