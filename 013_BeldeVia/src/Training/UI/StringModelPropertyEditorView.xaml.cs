/*
 * Code-behind for a user control whose content lives in its XAML; the constructor only loads that
 * markup through InitializeComponent.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for StringModelPropertyEditorView.xaml
    /// </summary>
    public partial class StringModelPropertyEditorView : UserControl
    {
        public StringModelPropertyEditorView()
        {
            InitializeComponent();
        }

    }
}
