/*
 * User control whose DataContext is exposed as a typed ViewModel. Changes to it are announced
 * through INotifyPropertyChanged. Its cancel button hides the control by setting the view model's
 * IsVisible to false.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for NewToolSelect.xaml
    /// </summary>
    public partial class NewToolSelect : UserControl,INotifyPropertyChanged
    {
        public NewToolSelect()
        {
            InitializeComponent();
            
            cancelButton.Click += (o,e) => { ViewModel.IsVisible = false; };
        }

        public INewToolSelectViewModel ViewModel
        {
            // The cast throws if DataContext holds an object that does not implement
            // INewToolSelectViewModel. A null DataContext yields null.
            get => (INewToolSelectViewModel)DataContext;
            set
            {
                // This compares references, so assigning the same view model again raises no
                // PropertyChanged event.
                if (DataContext != value)
                {
                    DataContext = value;
                    RaisePropertyChanged(nameof(ViewModel));
                }
            }
        }

        private void RaisePropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
