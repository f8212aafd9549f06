using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for ROCGraph.xaml
    /// </summary>
    public partial class RocGraph : UserControl
    {
        /// <summary>
        /// All behavior comes from the XAML and its DataContext.
        /// </summary>
        public RocGraph()
        {
            InitializeComponent();
        }
    }
}
