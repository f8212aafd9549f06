/*
 * Defines an IsExpertMode dependency property that defaults to false. It is bound to the running
 * application's IsExpertMode property only when the application type declares one.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{
    public partial class NodeSelectionPropertyView : UserControl
    {
        public NodeSelectionPropertyView()
        {
            InitializeComponent();

            // The reflection check avoids binding to a property the application object does not
            // have. Without such a property, IsExpertMode stays false unless it is set directly.
            if (Application.Current.GetType().GetProperty(nameof(IsExpertMode)) != null)
            {
                SetBinding(IsExpertModeProperty,
                    new Binding(nameof(IsExpertMode)) {Source = Application.Current});
            }
        }

        public bool IsExpertMode
        {
            get => (bool) GetValue(IsExpertModeProperty);
            set => SetValue(IsExpertModeProperty, value);
        }

        // Using a DependencyProperty as the backing store for IsExpertMode.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsExpertModeProperty =
            DependencyProperty.Register(nameof(IsExpertMode), typeof(bool), typeof(NodeSelectionPropertyView),
                new PropertyMetadata(false));
    }
}
