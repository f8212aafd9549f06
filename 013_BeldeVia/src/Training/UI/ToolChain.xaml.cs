/*
 * Shows the tool chains and binds to an IToolChainViewModel held in DataContext, handing itself to
 * that view model as its View whenever a non-null context arrives. Replacing the view model
 * through ViewModel first cleans up the old one. Renaming uses a hidden text box:
 * FocusStreamTextBox reveals and selects it, and losing focus or pressing Return either commits
 * the text or restores the bound value before hiding it again. Validation errors appear in a
 * message box.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.UI;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// View showing the tool chains.
    /// </summary>
    public partial class ToolChain : UserControl, INotifyPropertyChanged, IToolChainView
    {
        public ToolChain()
        {
            // Subscribed before InitializeComponent so that a DataContext assigned while the XAML
            // loads also reaches the handler.
            DataContextChanged += OnDataContextChanged;

            InitializeComponent();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A cleared context is skipped, since ViewModel would then be null.
            if (DataContext != null)
                ViewModel.View = this;
        }
      
        /// <summary>
        /// The underlying view model.
        /// </summary>
        public IToolChainViewModel ViewModel
        {
            get
            {
                return (IToolChainViewModel)DataContext;
            }
            set
            {
                // Compares by reference; cleanup runs on the outgoing view model before the swap,
                // because afterwards ViewModel returns the new one.
                if ((IToolChainViewModel)this.DataContext != value)
                {
                    ((BeldeVia.UI.IViewModelBase)ViewModel)?.Cleanup();
                    this.DataContext = value;
                    RaisePropertyChanged("ViewModel");
                }
            }
        }
             
        /// <summary>
        /// Focus on the text box for renaming.
        /// </summary>
        public void FocusStreamTextBox()
        {
            streamRenameBox.Visibility = System.Windows.Visibility.Visible;
            streamRenameBox.SelectAll();
            streamRenameBox.Focus();
        }

        // When the textbox to rename an object loses focus or enter is pressed,
        // revert the object to its combo box view.
        private void streamRenameBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var be = streamRenameBox.GetBindingExpression(TextBox.TextProperty);
            // A rejected value never reached the source, so UpdateTarget puts the bound value
            // back; otherwise UpdateSource commits the typed text.
            if (be.HasValidationError)
                be.UpdateTarget();
            else
                be.UpdateSource();
            streamRenameBox.Visibility = System.Windows.Visibility.Hidden;
        }

        private void streamRenameBox_Error(object sender, ValidationErrorEventArgs e)
        {
            // Ignores the removal of an error, so only newly added errors raise a message box.
            if (e.Action == ValidationErrorEventAction.Added)
            {
                // Errors from a ValidationRule carry their text in ErrorContent with no exception;
                // errors raised as exceptions show the exception message instead.
                if (e.Error.Exception == null)
                {
                    WindowService.ShowMessageBox(this, e.Error.ErrorContent.ToString(), Properties.Resources.StreamCommands_Rename, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    WindowService.ShowMessageBox(this, e.Error.Exception.Message, Properties.Resources.StreamCommands_Rename, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void streamRenameBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Same commit-or-revert step as on focus loss.
                var be = streamRenameBox.GetBindingExpression(TextBox.TextProperty);
                if (be.HasValidationError)
                    be.UpdateTarget();
                else
                    be.UpdateSource();
                streamRenameBox.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(prop)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

  
}
