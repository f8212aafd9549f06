/*
 * Exposes an IsExpertMode dependency property that defaults to false. When the running Application
 * subclass declares its own IsExpertMode property, found by reflection, the control binds to it;
 * otherwise the value stays at its default unless set directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BeldeVia.Training.UI {

    public partial class NodeSelectionPropertyView : UserControl {

        public static readonly DependencyProperty IsExpertModeProperty = DependencyProperty.Register(nameof(IsExpertMode), typeof(bool), typeof(NodeSelectionPropertyView), new PropertyMetadata(false));

        public NodeSelectionPropertyView() {
            InitializeComponent();

            // The check keeps the binding from pointing at a property the application does not
            // have.
            if (Application.Current.GetType().GetProperty(nameof(IsExpertMode)) != null) {
                this.SetBinding(IsExpertModeProperty, new Binding(nameof(IsExpertMode)) { Source = Application.Current });
            }
        }

        public bool IsExpertMode {
            get { return (bool)GetValue(IsExpertModeProperty); }
            set { SetValue(IsExpertModeProperty, value); }
        }
    }
}
