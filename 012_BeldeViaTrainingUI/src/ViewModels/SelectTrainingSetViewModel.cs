/*
 * A dialog view model for choosing the training set: a filter over named sets plus a fraction of
 * matching views. The constructor reads the database summary XML for the current filter, the
 * fraction and the set names. Targets turns the set names into checkable items and ticks those
 * named in the filter. Each tick change rebuilds Filter from the ticked items. Apply sends the
 * filter, or an empty one when filtering is off, together with Percent to the database, then
 * re-reads the trained count to decide whether the dialog may close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using System.Windows;

using NLog;

using BeldeVia.Logging;
using BeldeVia.Training.UI.Interfaces;
using BeldeVia.UI;
using BeldeVia.UI.Interfaces;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Lets user to choose a training set
    /// </summary>
    public class SelectTrainingSetViewModel : DialogViewModel
    {
        private string _Filter;
        private List<string> _KnownSets;
        private ObservableCollection<Target> _Targets;
        private double _percent;
        private bool? _FilteredTrainingSet;

        /// <summary>
        /// Creates a dialog
        /// </summary>
        public static Dialog CreateDialog(IToolDatabase database)
        {
            return new Dialog
            {
                Title = BeldeVia.UI.Properties.Resources.DatabaseCommands_SelectTrainingSet,
                DataContext = new SelectTrainingSetViewModel(database)
            };
        }

        /// <summary>
        /// Creates the view model from the database summary.
        /// </summary>
        public SelectTrainingSetViewModel(IToolDatabase database)
        {
            Database = database;

            // The empty argument is passed to every Summary call in this class; the XPath queries
            // below expect a database_summary root element.
            XmlDocument summary = Database.Summary("");

            XmlElement trainingSet = summary.SelectSingleNode("/database_summary/training_set") as XmlElement;
            Filter = trainingSet.GetAttribute("filter");
            // The stored fraction is parsed with the invariant culture so a decimal point reads
            // the same on any locale. It is written to the field directly, so it is not clamped
            // the way the Percent setter clamps.
            _percent = double.Parse(trainingSet.GetAttribute("count"), CultureInfo.InvariantCulture);

            KnownSets = summary
                .SelectNodes("/database_summary/counts/set/@name")
                .Cast<XmlAttribute>().Select(a => a.Value)
                .ToList();

            // The training set is applied first and the trained count is read afterwards, so the
            // count reflects the new selection.
            Apply = new RelayCommand(() =>
            {
                try
                {
                    Database.SelectTrainingSet(FilteredTrainingSet ? Filter : "", Percent);

                    // A zero count becomes an exception so that it reaches the general catch
                    // below, which shows the message and leaves the dialog open.
                    if (TrainingSetCount == 0)
                    {
                        throw new InvalidArgumentException(BeldeVia.UI.Properties.Resources.TrainingSetHasZeroViews);
                    }

                    // Setting DialogResult to true closes the dialog, and this happens only when
                    // the selection succeeded and produced at least one view.
                    Window.DialogResult = true;
                }
                catch (FilterParseError ex)
                {
                    // Adds the parser's expected token and the text before and after the failure
                    // point to the message, for example: expected X after "sets='A'" but got "Y"
                    // instead.
                    string message = ex.Message + ":\n\nexpected " + ex.Expected + " after \"" + ex.Before + "\"\nbut got \"" + ex.After + "\" instead";
                    WindowService.ShowMessageBox(message, BeldeVia.UI.Properties.Resources.DatabaseCommands_SelectTrainingSet, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    WindowService.ShowMessageBox(ex.Message, BeldeVia.UI.Properties.Resources.DatabaseCommands_SelectTrainingSet, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            );
        }

        /// <summary>
        /// Remembers the database
        /// </summary>
        public IToolDatabase Database { get; }

        /// <summary>
        /// Gets the number of trained views.
        /// </summary>
        public int TrainingSetCount
        {
            get
            {
                // Queries the database again on every read instead of caching, so the value stays
                // current after SelectTrainingSet.
                return int.Parse(Database.Summary("").SelectSingleNode("/database_summary/counts/@trained").Value);
            }
        }

        /// <summary>
        /// Distinguishes trainingset = sample or image
        /// </summary>
        public string ImageOrSampleText
        {
            get
            {
                // The image text is shown only when the sample-name pattern is exactly "(.*)"; any
                // other pattern shows the sample text.
                return Database.Stream.SampleNameRegex == "(.*)" ? BeldeVia.UI.Properties.Resources.Generic_Image : BeldeVia.UI.Properties.Resources.Generic_Sample;
            }
        }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>The filter.</value>
        public string Filter
        {
            get
            {
                return _Filter;
            }

            set
            {
                if (Set(ref _Filter, value))
                {
                    RaisePropertyChanged("Filter");
                }
            }
        }

        /// <summary>
        /// List of known sets.
        /// </summary>
        public List<string> KnownSets
        {
            get
            {
                return _KnownSets;
            }

            set
            {
                if (Set(ref _KnownSets, value))
                {
                    // Notifies Targets, not KnownSets, because Targets is built from this list.
                    RaisePropertyChanged("Targets");
                }
            }
        }

        /// <summary>
        /// List of targets.
        /// </summary>
        public ObservableCollection<Target> Targets
        {
            get
            {
                // The items are built on the first read once KnownSets exists; later reads return
                // the cached collection.
                if (_Targets == null && KnownSets != null)
                {
                    // Each filter piece must have the form sets='name'. Otherwise the lambda
                    // throws and the catch below keeps every item unticked. An item is ticked when
                    // exactly one piece contains sets='itsName'.
                    Func<IEnumerable<string>, ObservableCollection<Target>> action = (sets) =>
                    {
                        //might be a valid filter string for this dialog?
                        if (sets.Count(set => new Regex("^(sets='.+')$").Match(set).Success) == sets.Count())
                        {
                            foreach (Target target in _Targets)
                            {
                                target.IsSelected = sets.Count(set => set.Contains("sets='" + target.Name + "'")) == 1;
                            }

                            return _Targets;
                        }
                        else
                        {
                            //No valid filter string?
                            throw new InvalidOperationException("");
                        }
                    };

                    // Every item starts unticked and calls OnTargetDataChanged when its data
                    // changes.
                    _Targets = new ObservableCollection<Target>(KnownSets.Select(f => new Target(f, false, OnTargetDataChanged)));

                    string filter = Filter;

                    //if the filter is an empty string, we don't need to try parsing
                    if (filter == "")
                    {
                        return _Targets;
                    }

                    try
                    {
                        Match match = new Regex("^(.+)$").Match(filter);
                        // Splits on " or " and trims each piece, so "sets='A' or sets='B'" yields
                        // "sets='A'" and "sets='B'".
                        var filterString = match.Groups[1].Value.Split(new[] { " or " }, StringSplitOptions.None).Select(i => i.Trim());

                        _Targets = action(filterString);
                    }
                    catch (Exception ex)
                    {
                        ILogger logger = RalteFenLogManager.GetLogger(GetType());
                        logger.Error(ex, "Could not parse the filter string into the Targets list");
                        Filter = filter;
                    }
                }

                return _Targets;
            }
        }

        private void OnTargetDataChanged(string propertyName)
        {
            string theFilter = "";
            // Rebuilds the whole filter from the ticked items rather than editing it. Ticking A
            // and B produces \sets='A'\\sets='B'\, trimming removes the outer backslashes, and the
            // double backslash becomes " or ", giving sets='A' or sets='B'. One ticked item gives
            // sets='A'; none gives an empty string.
            foreach (Target t in Targets.Where(t => t.IsSelected == true))
            {
                theFilter += @"\sets='" + t.Name + @"'\";             
            }
            theFilter = theFilter.Trim('\\').Replace(@"\\", " or ");
            this.Filter = theFilter;
        }

        /// <summary>
        /// Percentage to use of current training set.
        /// </summary>
        public double Percent
        {
            get
            {
                return _percent;
            }

            set
            {
                // Clamps the value to the range 0 to 1, so 1.5 becomes 1.0 and -0.2 becomes 0.0.
                _percent = Math.Min(1.0, Math.Max(0.0, value));

                RaisePropertyChanged("Percent");
            }
        }

        /// <summary>
        /// True if this training set is filtered, else false.
        /// </summary>
        public bool FilteredTrainingSet
        {
            get
            {
                // On the first read the flag defaults to true exactly when a filter exists. Once
                // set, it no longer follows later changes to Filter.
                if (!_FilteredTrainingSet.HasValue)
                {
                    _FilteredTrainingSet = !string.IsNullOrEmpty(Filter);
                }

                return _FilteredTrainingSet.Value;
            }

            set
            {
                Set(ref _FilteredTrainingSet, value);
            }
        }

        /// <summary>
        /// Gets the apply button text.
        /// </summary>
        public override string ApplyText
        {
            get
            {
                return BeldeVia.UI.Properties.Resources.SelectTrainingSetView_OkAndRandomize;
            }
        }
    }
}
