/*
 * Hosts a dialog window that hands itself to each new view model and ties the Apply permission to
 * WPF validation. One error handler keeps a list of elements that reported validation errors and
 * recomputes HasErrors from all of them. It then sets the view model's CanApply to the opposite of
 * HasErrors. The explicit interface members pass dialog result, closing, data context and modal
 * showing through to the Window base.
 */
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using GalaSoft.MvvmLight.Threading;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for Dialog.xaml
    /// </summary>
    public partial class Dialog : IWindow, IOptionsDialogService
    {
        public static readonly DependencyProperty HasErrorsProperty = DependencyProperty.Register(
            "HasErrors", typeof(bool), typeof(Dialog), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Holds elements that reported a validation error and have not yet been seen clean;
        /// entries are matched by reference.
        /// </summary>
        private List<object> errorList = new List<object>();

        internal Dialog()
        {
            this.InitializeComponent();

            WindowService.SetOwnerToApplication(this);

            DataContextChanged += (o, e) =>
            {
                var vm = e.NewValue as IDialogViewModel;
                // Gives the view model this window, so it can set DialogResult or close the dialog
                // through IWindow.
                vm.Window = this;
            };
           
            
            Validation.AddErrorHandler(this, (s, args) =>
            {
                object inputElement = (DependencyObject)args.OriginalSource;
                // The handler runs for each Validation.Error event from any descendant, both when
                // an error is added and when one is removed; at first HasErrors reflects only the
                // element that raised it.
                HasErrors = Validation.GetHasError((DependencyObject)args.OriginalSource);

                if (HasErrors)
                {
                    if (!ErrorList.Contains(inputElement))
                        ErrorList.Add(inputElement);
                }

                if (!HasErrors)
                {                 
                    if (ErrorList.Contains(inputElement))
                        ErrorList.Remove(inputElement);
                }

                // One element can clear its error while another still has one, so whenever any
                // element is still tracked, all of them are rechecked.
                if(ErrorList.Count() > 0)
                {
                    // Example: boxes A and B are both invalid and A is corrected; A's event sets
                    // HasErrors false and removes A, but the recheck finds B still in error, so
                    // HasErrors returns to true and CanApply stays false.
                    bool hasError = false;

                    foreach (var item in ErrorList)
                    {
                        var errorOccurs = Validation.GetHasError((DependencyObject)item);
                        hasError |= errorOccurs;                        
                    }

                    HasErrors = hasError;

                    if (HasErrors == false)
                        ErrorList.Clear();
                }

                ViewModel.CanApply = !HasErrors;
            });
        }

        private IDialogViewModel ViewModel { get { return (IDialogViewModel)this.DataContext; } }
        public List<object> ErrorList
        {
            get
            {
                return this.errorList;
            }

            set
            {
                if (this.errorList == value)
                    return;

                this.errorList = value;
            }
        }

        public bool HasErrors
        {
            get { return (bool)GetValue(HasErrorsProperty); }
            set { SetValue(HasErrorsProperty, value); }
        }

        #region explicit IWindow implementation
        bool? IWindow.DialogResult { get { return this.DialogResult; } set { DialogResult = value; } }
        void IWindow.Close() { base.Close(); }
        #endregion
        #region explicit IOptionsDialogService implementation
        object IOptionsDialogService.DataContext { get { return DataContext; } set { DataContext = value; } }

        bool? IOptionsDialogService.ShowDialog() { return base.ShowDialog(); }
        #endregion

    }
}
