/*
 * Tags every view matching Filter in the database with Value. Apply is enabled only when Value is
 * not blank, and success sets DialogResult so the dialog closes.
 */
using BeldeVia.Training;
using BeldeVia.Training.UI.Properties;
using BeldeVia.UI.ViewModels;
using Ex = BeldeVia.Exception;
using SR = System.Windows;

namespace BeldeVia.Training.UI
{
    internal class GreenTagViewModel : DialogViewModel
    {
        private string _Value;

        private IGreenDatabase Database { get; }
        private string Filter { get; }

        public GreenTagViewModel(IGreenDatabase database, string filter)
        {
            Database = database;
            Filter = filter;

            Apply = new RelayCommand(ApplyExecute, () => !string.IsNullOrWhiteSpace(Value));
        }

        private void ApplyExecute()
        {
            try
            {
                // Any nonzero Mode passes true as the third argument.
                Database.Tag(Filter, Value, Mode != 0);
                Window.DialogResult = true;
            }
            catch (Ex e)
            {
                // A BeldeVia exception is shown in a message box and the dialog stays open; any
                // other exception propagates.
                SR.MessageBox.Show(e.Message, Resources.DatabaseCommands_LabelViews, SR.MessageBoxButton.OK, SR.MessageBoxImage.Hand);
            }
        }

        public int Mode { get; set; }

        public string Value
        {
            get => _Value;
            set => Set(ref _Value, value);
        }
    }
}
