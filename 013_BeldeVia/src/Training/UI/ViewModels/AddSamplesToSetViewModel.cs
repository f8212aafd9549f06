/*
 * Dialog model that adds the samples matching a filter to a named set. Choices are the set names
 * found under /database_summary/counts/set/@name in the database summary, Editable is true, Apply
 * stays disabled until Name has non-whitespace text, and a successful apply closes the window with
 * DialogResult true.
 */
using System.Linq;

using System.Windows;

using BeldeVia.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    class AddSamplesToSetViewModel : QueryNameDataWithChoice
    {
        IDatabase Database { get; }
        string Filter { get; }

        public AddSamplesToSetViewModel(IDatabase database, string filter)
        {
            Database = database;
            Filter = filter;
            Name = "";
            Editable = true;
            Choices = Database.Summary("").SelectNodes("/database_summary/counts/set/@name").Cast<System.Xml.XmlAttribute>().Select(e => e.Value).ToList();
            Apply = new RelayCommand(ApplyExecute, () => !string.IsNullOrWhiteSpace(Name));
        }

        void ApplyExecute()
        {
            Database.AddSamplesToSet(Filter, Name);
            Window.DialogResult = true;
        }
    }
}
