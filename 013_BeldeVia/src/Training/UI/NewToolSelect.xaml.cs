/*
 * Code-behind for a control whose ViewModel property is its DataContext cast to
 * INewToolSelectViewModel. Setting ViewModel raises PropertyChanged so bindings to it refresh, and
 * the cancel button hides the panel by setting the view model's IsVisible to false.
 */
using System.ComponentModel;
using System.Windows.Controls;

using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for NewToolSelect.xaml
    /// </summary>
    public partial class NewToolSelect : UserControl, INotifyPropertyChanged
    {
        public NewToolSelect()
        {
            InitializeComponent();

            // The handler reads ViewModel at click time, so a DataContext implementing
            // INewToolSelectViewModel must be set by then.
            cancelButton.Click += (o, e) =>
            {
                ViewModel.IsVisible = false;
            };
        }

        public INewToolSelectViewModel ViewModel
        {
            get => (INewToolSelectViewModel)DataContext;
            set
            {
                // Skipping an unchanged value avoids a redundant change notification.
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
