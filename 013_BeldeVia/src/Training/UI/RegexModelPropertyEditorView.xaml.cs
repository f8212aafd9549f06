/*
 * Code-behind that only loads the view's XAML markup and adds no logic of its own.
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
