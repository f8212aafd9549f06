/*
 * User control whose code-behind only builds its XAML-defined content in InitializeComponent.
 */
namespace BeldeVia.Training.UI
{
    using System.Windows.Controls;

    public partial class SelectTrainingSetView : UserControl
    {
        public SelectTrainingSetView()
        {
            InitializeComponent();
        }
    }
}
