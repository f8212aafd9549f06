/*
 * Code-behind that only loads the control's XAML layout, adding no logic.
 */
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    public partial class RegexModelPropertyEditorView : UserControl
    {
        public RegexModelPropertyEditorView()
        {
            InitializeComponent();
        }
    }
}
