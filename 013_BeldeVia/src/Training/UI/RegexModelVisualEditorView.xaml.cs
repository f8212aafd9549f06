/*
 * Code-behind for a WPF user control; the constructor only builds the content declared in its
 * XAML, and the control has no other logic here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for RegexModelVisualEditorView.xaml
    /// </summary>
    public partial class RegexModelVisualEditorView : UserControl
    {
        public RegexModelVisualEditorView()
        {
            this.InitializeComponent();
        }
    }
}
