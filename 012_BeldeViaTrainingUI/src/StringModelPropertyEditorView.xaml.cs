/*
 * User control with no logic beyond loading its XAML through InitializeComponent.
 */
namespace BeldeVia.Training.UI
{
   using System.Windows.Controls;

   public partial class StringModelPropertyEditorView : UserControl
    {
        public StringModelPropertyEditorView()
        {
            InitializeComponent();
        }
    }
}
