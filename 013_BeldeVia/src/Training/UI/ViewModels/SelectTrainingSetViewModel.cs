/*
 * Lets the user choose a training set from a tool database. The constructor reads the current
 * filter, the percentage and the known set names from the database summary XML, and Apply sends
 * the filter and percentage back through SelectTrainingSet. Each known set name becomes a Target,
 * and its selection stays in step with the filter text both ways: Targets parses an existing
 * filter into selections on first read, and each later selection change rebuilds Filter through
 * OnTargetDataChanged. The dialog closes with a true result only when the database then reports a
 * non-zero trained count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml;
using BeldeVia.Logging;
using NLog;
using BeldeVia.Training.UI.Properties;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// Wraps one set name with a selection flag. The optional callback lets the owner react when the
  /// selection changes.
  /// </summary>
  public class Target : ViewModelBase, ITarget
  {
    public Target(string name, bool isSelected = false, Action<string> propertyChangedCallback = null) : base(false)
    {
      Name = name;
      IsSelected = isSelected;
      PropertyChangedCallback = propertyChangedCallback;
    }

    public string Name { get; set; }

    private bool _IsSelected;
    public bool IsSelected
    {
      get => _IsSelected;
      set
      {
        if (_IsSelected != value)
        {
          _IsSelected = value;
          RaisePropertyChanged(nameof(IsSelected));
          // The callback runs only on a real change, after the normal property notification.
          PropertyChangedCallback?.Invoke(nameof(IsSelected));
        }
      }
    }

    public Action<string> PropertyChangedCallback { get; set; }

    public override void Cleanup()
    {
      PropertyChangedCallback = null;
      base.Cleanup();
    }

    public ITarget Clone()
    {
      // The copy has no callback, so changing its selection does not reach the owner.
      return new Target(Name, IsSelected, null);
    }
  }

  public class SelectTrainingSetViewModel : DialogViewModel
  {
    public static Dialog CreateDialog(IToolDatabase database)
    {
      return new Training.UI.Dialog {Title = Resources.DatabaseCommands_SelectTrainingSet, DataContext = new SelectTrainingSetViewModel(database)};
    }

    public SelectTrainingSetViewModel(IToolDatabase database)
    {
      Database = database;

      XmlDocument xml = Database.Summary();
      var setElem = xml.SelectSingleNode("/database_summary/training_set") as XmlElement;
      Filter = setElem.GetAttribute("filter");
      // This value is written to the field directly, so it does not pass through the 0 to 1 clamp
      // in the Percent setter.
      _percent = Double.Parse(setElem.GetAttribute("count"), CultureInfo.InvariantCulture);
      KnownSets = xml.SelectNodes("/database_summary/counts/set/@name").Cast<XmlAttribute>().Select(a => a.Value).ToList();

      Apply = new RelayCommand(() =>
      {
        try
        {
          // An unfiltered selection sends an empty filter but still sends Percent.
          Database.SelectTrainingSet(FilteredTrainingSet ? Filter : "", Percent);

          // The count comes from a fresh summary. A zero count throws into the general catch
          // below, so the message box is shown and the dialog stays open.
          if (TrainingSetCount == 0)
          {
            throw new InvalidArgumentException(Resources.TrainingSetHasZeroViews);
          }

          Window.DialogResult = true;
        }
        catch (FilterParseError e)
        {
          var message = $"{e.Message}:\n\nexpected {e.Expected} after \"{e.Before}\"\nbut got \"{e.After}\" instead";
          WindowService.ShowMessageBox(message, Resources.DatabaseCommands_SelectTrainingSet, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        catch (Exception exception)
        {
          WindowService.ShowMessageBox(exception.Message, Resources.DatabaseCommands_SelectTrainingSet, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
      });
    }

    public IToolDatabase Database { get; }

    public int TrainingSetCount => int.Parse(Database.Summary().SelectSingleNode("/database_summary/counts/@trained").Value);

    public string ImageOrSampleText => Database.Stream.SampleNameRegex == "(.*)" ? Resources.Generic_Image : Resources.Generic_Sample;

    private string _Filter;
    public string Filter
    {
      get => _Filter;

      set
      {
        if (Set(ref _Filter, value))
        {
          RaisePropertyChanged(nameof(Filter));
        }
      }
    }

    private List<string> _KnownSets;

    public List<string> KnownSets
    {
      get => _KnownSets;

      set
      {
        if (Set(ref _KnownSets, value))
        {
          RaisePropertyChanged(nameof(Targets));
        }
      }
    }

    private ObservableCollection<Target> _Targets;

    public ObservableCollection<Target> Targets
    {
      get
      {
        // The list is built once, on the first read after KnownSets is set, and later reads return
        // the cached list.
        if (_Targets == null && KnownSets != null)
        {
          Func<IEnumerable<string>, ObservableCollection<Target>> ExtractTargets = delegate(IEnumerable<string> sets)
          {
            // Every part must have the form sets='...'. If any part does not, nothing is selected
            // and the throw sends control to the catch below.
            if (sets.Count(set => new Regex(@"^(sets='.+')$").Match(set).Success) == sets.Count())
            {
              foreach (var target in _Targets)
              {
                // A target is selected only when exactly one part names it, so a set listed twice
                // stays unselected. Each change calls OnTargetDataChanged, which rewrites Filter
                // from the selections made so far.
                target.IsSelected = sets.Count(set => set.Contains("sets='" + target.Name + "'")) == 1;
              }
              return _Targets;
            }
            else
            {
              throw new InvalidOperationException(string.Empty);
            }
          };
          _Targets = new ObservableCollection<Target>(KnownSets.Select(f => new Target(f, false, OnTargetDataChanged)));

          // The original text is kept here because selecting targets below rewrites Filter. For
          // example, sets='A' or sets='X' with no known set X ends up as sets='A'.
          var filter = Filter;
          if (filter == string.Empty)
          {
            return _Targets;
          }

          try
          {
            var m = new Regex(@"^(.+)$").Match(filter);
            var sets = m.Groups[1].Value.Split(new[] { " or " }, StringSplitOptions.None).Select(i => i.Trim());
            _Targets = ExtractTargets(sets);
          }
          catch (Exception e)
          {
            var logger = RalteFenLogManager.GetLogger(GetType());
            logger.Error(e, "Could not parse the filter string into the Targets list");
            // Puts back the text that partial selections may have replaced.
            Filter = filter;
          }
        }

        return _Targets;
      }
    }

    private void OnTargetDataChanged(string propertyName)
    {
      var temporaryFilter = string.Empty;
      foreach (var ta in Targets.Where(t => t.IsSelected))
      {
        // For example, selected targets A and B give \sets='A'\\sets='B'\, which the trim and
        // replace below turn into sets='A' or sets='B'. With no selection the filter is empty.
        temporaryFilter += "\\sets='" + ta.Name + "'\\";
      }

      temporaryFilter = temporaryFilter.Trim('\\').Replace("\\\\", " or ");

      Filter = temporaryFilter;
    }

    private double _percent;

    public double Percent
    {
      get => _percent;

      set
      {
        // The value is clamped to the range 0 to 1, so 1.5 becomes 1.0 and -0.2 becomes 0.0.
        _percent = Math.Min(1.0, Math.Max(0.0, value));
        RaisePropertyChanged(nameof(Percent));
      }
    }

    private bool? _FilteredTrainingSet;

    public bool FilteredTrainingSet
    {
      // The first read fixes the value from whether Filter was non-empty at that moment. Later
      // edits to Filter do not change it unless the setter is used.
      get => _FilteredTrainingSet == null ? (bool)(_FilteredTrainingSet = !String.IsNullOrEmpty(Filter)) : (bool)_FilteredTrainingSet;
      set => Set(ref _FilteredTrainingSet, value);
    }

    public override string ApplyText => Resources.SelectTrainingSetView_OkAndRandomize;
  }
}
