/*
 * Dialog model that removes the samples matching a filter from a named set. Choices are the set
 * names read from the database summary XML, Editable is false, unlike the adding dialog, Apply
 * needs a non-blank name, and a successful apply closes the window with DialogResult true.
 */
using System.Linq;

using System.Windows;

using BeldeVia.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    class RemoveSamplesFromSetViewModel : QueryNameDataWithChoice
    {
        IDatabase Database { get; }
        string Filter { get; }

        public RemoveSamplesFromSetViewModel(IDatabase database, string filter)
        {
            Database = database;
            Filter = filter;
            Name = "";
            Editable = false;
            Choices = Database.Summary("").SelectNodes("/database_summary/counts/set/@name").Cast<System.Xml.XmlAttribute>().Select(e => e.Value).ToList();
            Apply = new RelayCommand(ApplyExecute, () => !string.IsNullOrWhiteSpace(Name));
        }

        void ApplyExecute()
        {
            Database.RemoveSamplesFromSet(Filter, Name);
            Window.DialogResult = true;
        }
    }
}
