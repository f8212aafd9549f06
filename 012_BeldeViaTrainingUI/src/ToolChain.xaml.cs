/*
 * Links this view to its IToolChainViewModel data context and handles inline renaming of a stream.
 * Whenever a non-null data context arrives, the control registers itself as the model's View.
 * FocusStreamTextBox shows the rename box and remembers the old name. Leaving the box commits or
 * reverts the edit, hides the box and logs the rename.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for ToolChain.xaml
    /// </summary>
    public partial class ToolChain : UserControl, INotifyPropertyChanged, IToolChainView
    {
        public ToolChain()
        {
            DataContextChanged += OnDataContextChanged;

            InitializeComponent();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null data context is skipped. Any other value must implement IToolChainViewModel,
            // or the cast throws.
            if (DataContext != null)
                ((IToolChainViewModel)DataContext).View = this;
        }

        public IToolChainViewModel ViewModel
        {
            get { return (IToolChainViewModel)DataContext; }
            set
            {
                // Only a different model triggers anything. The old one is cleaned up first, and
                // the null-conditional call skips a null old context. Assigning DataContext then
                // raises OnDataContextChanged, which sets the new model's View.
                if ((IToolChainViewModel)DataContext != value)
                {
                    ((BeldeVia.UI.ViewModels.IViewModelBase)(IToolChainViewModel)DataContext)?.Cleanup();
                    DataContext = value;
                    RaisePropertyChanged("ViewModel");
                }
            }
        }

        public void FocusStreamTextBox()
        {
            streamRenameBox.Visibility = Visibility.Visible;
            streamRenameBox.SelectAll();
            streamRenameBox.Focus();
            // Captured before editing so streamRenameBox_LostFocus can log the name the stream had
            // before the rename.
            currentStreamName = streamRenameBox.Text;
        }

        private string currentStreamName = string.Empty;

        private void streamRenameBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // NOTE: we want to update the source on lost focus to avoid the annoying validation popup while typing
            var be = streamRenameBox.GetBindingExpression(TextBox.TextProperty);
            // On a validation error, UpdateTarget reloads the source value and discards the
            // invalid text. Otherwise UpdateSource pushes the edited text to the source.
            if (be.HasValidationError)
            {
                be.UpdateTarget();
            }
            else
            {
                be.UpdateSource();
            }
            
            streamRenameBox.Visibility = Visibility.Hidden;

            // This runs on every focus loss, whether the edit was committed or reverted, and
            // passes the name captured in FocusStreamTextBox.
            GUI_Log.UILogManager.ActionStreamLog(ViewModel.Stream, GUI_Log.UILogManager.ActionMode.StreamRename, currentStreamName);
        }


        private void streamRenameBox_Error(object sender, ValidationErrorEventArgs e)
        {
            // Only newly added errors show a message box. Removed errors are ignored.
            if (e.Action == ValidationErrorEventAction.Added)
            {
                // An error raised by an exception shows the exception message. Otherwise the
                // rule's ErrorContent is shown.
                var message = e.Error.Exception == null
                    ? e.Error.ErrorContent.ToString()
                    : e.Error.Exception.Message;

                WindowService.ShowMessageBox(
                    message,
                    BeldeVia.UI.Properties.Resources.StreamCommands_Rename,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error
                    );
            }

        }

        private void streamRenameBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Moving focus raises LostFocus, so pressing Enter commits or reverts the rename
                // in the same way as clicking away.
                streamRenameBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
