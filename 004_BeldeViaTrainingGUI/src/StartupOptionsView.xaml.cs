/*
 * Window that edits startup options through a StartupOptionsViewModel, whose Apply and Cancel
 * commands call back into it. Closing, cancelling and a successful apply all hide the window
 * rather than destroy it, so it can be shown again.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BeldeVia.UI;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// Interaction logic for StartupOptionsView.xaml
    /// </summary>
    public partial class StartupOptionsView : Window
    {
        public StartupOptionsViewModel ViewModel
        {
            get => DataContext as StartupOptionsViewModel;
            set => DataContext = value;
        }

        public StartupOptionsView(StartupOptionsViewModel viewModel)
        {
            ViewModel = viewModel;
            // Assigned before InitializeComponent so the XAML bindings find the commands on load.
            ViewModel.ApplyButtonClick = new RelayCommand(OnApply);
            ViewModel.CancelButtonClick = new RelayCommand(OnCancel);

            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            OnCancel();
            // Closing is cancelled after reverting, so the window only hides.
            e.Cancel = true;
        }

        void OnCancel()
        {
            ViewModel.RevertSettings();
            this.Hide();
        }

        void OnApply()
        {
            // A failed apply keeps the window open.
            var succeeded = ViewModel.ApplySettings(true);
            if (succeeded)
            {
                this.Hide();
            }
        }
    }
}
