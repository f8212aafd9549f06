/*
 * Two dialog view models let the user pick a set name, then add or remove the samples matched by a
 * filter string fixed at construction. Each constructor fills Choices from the set names in the
 * database summary. Apply is enabled only while Name holds non-whitespace text. On Apply, the
 * database call runs with the stored filter and the dialog is marked accepted.
 */
using System;
using System.Linq;

using BeldeVia;
using BeldeVia.Training;

using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class AddSamplesToSetViewModel : QueryNameDataWithChoice
    {
        #region Properties
        IDatabase Database { get; }

        // assigned in constructor
        string Filter { get; }
        #endregion Properties

        #region Constructor
        public AddSamplesToSetViewModel(IDatabase database, string filter)
        {
            Database = database;
            // data
            Filter = filter;
            Name = "";
            // client
            Editable = true;
            // Choices holds every name attribute under /database_summary/counts/set in the summary
            // fetched with an empty argument, so the list starts with only the sets that summary
            // already reports.
            Choices = Database.Summary("").SelectNodes("/database_summary/counts/set/@name").Cast<System.Xml.XmlAttribute>().Select(e => e.Value).ToList();
            Apply = new RelayCommand(ApplyExecute, () => (!String.IsNullOrWhiteSpace(Name)));
        }
        #endregion Constructor

        #region Commands
        void ApplyExecute()
        {
            Database.AddSamplesToSet(Filter, Name);
            // This line runs only after the database call returns; if that call throws, the dialog
            // is not marked accepted.
            Window.DialogResult = true;
        }
        #endregion Commands
    }

    public class RemoveSamplesFromSetViewModel : QueryNameDataWithChoice
    {
        #region Properties
        IDatabase Database { get; }

        // assigned in constructor
        string Filter { get; }
        #endregion Properties

        #region Constructor
        public RemoveSamplesFromSetViewModel(IDatabase database, string filter)
        {
            Database = database;
            // data
            Filter = filter;
            Name = "";
            // client
            Editable = false;
            Choices = Database.Summary("").SelectNodes("/database_summary/counts/set/@name").Cast<System.Xml.XmlAttribute>().Select(e => e.Value).ToList();
            // The same whitespace rule applies as in the add dialog, so an empty initial Name
            // keeps Apply disabled until a choice is made.
            Apply = new RelayCommand(ApplyExecute, () => (!String.IsNullOrWhiteSpace(Name)));
        }
        #endregion Constructor

        #region Commands
        void ApplyExecute()
        {
            Database.RemoveSamplesFromSet(Filter, Name);
            // As with adding, acceptance is set only after RemoveSamplesFromSet returns.
            Window.DialogResult = true;
        }
        #endregion Commands
    }
}
