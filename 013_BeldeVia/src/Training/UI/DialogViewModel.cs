/*
 * Base for the dialog models. By default Apply sets Window.DialogResult to true, so Window must be
 * assigned before Apply runs. Every property change re-evaluates Apply's CanExecute.
 */
using System.ComponentModel;
using System.Windows;
using BeldeVia.Training.UI.Properties;
using BeldeVia.UI.ViewModels;

#pragma warning disable 1591

namespace BeldeVia.Training.UI
{
    public class DialogViewModel : ViewModelBase, IDialogViewModel
    {
        public DialogViewModel() : base(false)
        {
            Apply = new RelayCommand(() => { Window.DialogResult = true; }, false);
            // Subclasses that replace Apply still get this re-check, because the handler reads
            // Apply at call time. Cleanup detaches the handler again.
            PropertyChanged += PropertyChangedHandler;
        }

        public override void Cleanup()
        {
            base.Cleanup();

            PropertyChanged -= PropertyChangedHandler;
        }

        private void PropertyChangedHandler(object o, PropertyChangedEventArgs e)
        {
            Apply.RaiseCanExecuteChanged();
        }

        public Window Window { get; set; }
        public IRelayCommand Apply { get => _Apply; set => Set(ref _Apply, value); }
        public IRelayCommand Cancel { get; set; }

        public virtual string ApplyText => Resources.Generic_Ok;
        public virtual string CancelText => Resources.Generic_Cancel;

        private IRelayCommand _Apply;
    }
}
