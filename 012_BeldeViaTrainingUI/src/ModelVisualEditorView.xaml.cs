/*
 * Code-behind that only loads the control's markup and holds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public partial class ModelVisualEditorView : UserControl
    {
        public ModelVisualEditorView()
        {
            InitializeComponent();
        }
    }
}
