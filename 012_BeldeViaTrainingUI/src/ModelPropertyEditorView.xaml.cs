using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    public partial class ModelPropertyEditorView : UserControl
    {
        public ModelPropertyEditorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to false. As a dependency property it can be bound or styled from XAML.
        /// </summary>
        public bool IsExpertMode {
            get { return (bool)GetValue(IsExpertModeProperty); }
            set { SetValue(IsExpertModeProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsExpertMode.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsExpertModeProperty =
            DependencyProperty.Register("IsExpertMode", typeof(bool), typeof(ModelPropertyEditorView), new PropertyMetadata(false));
    }
}
