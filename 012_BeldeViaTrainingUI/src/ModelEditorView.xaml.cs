using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    public partial class ModelEditorView : Window, IModelEditorView
    {
        public ModelEditorView()
        {
            InitializeComponent();

            // as we are now managing the model editor instances, this will allow us to set model editor to always on top
            WindowService.SetOwnerToApplication(this);
        }

        /// <summary>
        /// Gets or sets the model editor view model.
        /// </summary>
        /// <value>The model editor view model.</value>
        public IToolModelsViewModel ViewModel
        {
            // Returns null when DataContext is not an IToolModelsViewModel.
            get => DataContext as IToolModelsViewModel;
            set => DataContext = value;
        }

        // IModelEditorView
        void IModelEditorView.Show()
        {
            // Activate after Show, so a window that was already open also comes to the front.
            Show();
            Activate();
        }

        private void renameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The box is hidden whenever focus leaves it, including when focus goes to another
            // window.
            modelRenameBox.Visibility = Visibility.Collapsed;
        }

        private void renameModel(object sender, RoutedEventArgs e)
        {
            // Make it visible before focusing, because a collapsed element cannot take focus.
            // SelectAll lets typing replace the whole current name.
            modelRenameBox.Visibility = Visibility.Visible;
            modelRenameBox.SelectAll();
            modelRenameBox.Focus();
        }

        private void modelRenameBox_Error(object sender, ValidationErrorEventArgs e)
        {
            // The event also fires when an error is removed. Only an added error shows the message
            // box.
            if (e.Action == ValidationErrorEventAction.Added)
            {
                WindowService.ShowMessageBox(e.Error.Exception.Message, BeldeVia.UI.Properties.Resources.RenamingModel,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void modelRenameBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Push the text to the source before hiding, so validation runs on the typed name.
                modelRenameBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                modelRenameBox.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Owner may be null, in which case no window is activated.
        /// </summary>
        private void ReturnToParentWindow(object sender, CancelEventArgs e)
        {
            // If dialogwindow is closing give the focus back to it's parent window.
            Owner?.Activate();
        }

        void IModelEditorView.Close()
        {
            Close();
        }
    }
}
