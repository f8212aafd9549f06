/*
 * Code-behind for a user control defined in XAML; the constructor only loads that markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for SelectTrainingSetView.xaml
    /// </summary>
    public partial class SelectTrainingSetView : UserControl
    {
        public SelectTrainingSetView()
        {
            InitializeComponent();
        }
    }
}
