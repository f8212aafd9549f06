using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for ClassWeightSetView.xaml
    /// </summary>
    public partial class ClassWeightSetView : UserControl
    {
        /// <summary>
        /// The view is only the empty XAML shell.
        /// </summary>
        public ClassWeightSetView()
        {
            InitializeComponent();
        }
    }
}
