/*
 * Code-behind for a user control whose layout and bindings come entirely from its XAML; the
 * constructor only loads that markup.
 */
using BeldeVia.Training;
using BeldeVia.UI;
using System.Windows.Controls;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for SearchSpacePropertyView.xaml
    /// </summary>
    public partial class SearchSpacePropertyView : UserControl
    {
        public SearchSpacePropertyView()
        {
            InitializeComponent();
        }
    }
}
