/*
 * Code-behind that only loads the visual editor's XAML layout; it has no logic of its own.
 */
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for RegexModelVisualEditorView.xaml
    /// </summary>
    public partial class RegexModelVisualEditorView : UserControl
    {
        public RegexModelVisualEditorView()
        {
            InitializeComponent();
        }
    }
}
