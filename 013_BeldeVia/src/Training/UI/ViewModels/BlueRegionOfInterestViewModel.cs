/*
 * Edits the target filter of a blue region of interest through a list of selectable targets or, in
 * advanced mode, as raw text. The filter text lives in the model's FeatureFilter or MatchFilter,
 * depending on TargetMode, and FilterString caches it and writes it back. Targets are built lazily
 * from the parent tool's known features or model names and selected by parsing the filter. Ticking
 * a target calls OnTargetDataChanged, which rebuilds the filter text from the selection. A filter
 * that cannot be parsed switches to advanced mode, and leaving advanced mode or changing
 * TargetMode rebuilds the targets and clears the filter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using System.Collections.Generic;
using BeldeVia.Logging;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// An editor for blue regions of interest.
  /// </summary>
  public class BlueRegionOfInterestViewModel : RegionOfInterestViewModel
  {
    #region Fields

    /// <summary>
    /// Null until the first read of Targets; InitializeTargets replaces it through the Targets
    /// setter, which cleans up the previous items.
    /// </summary>
    ObservableCollection<Target> _Targets;
    /// <summary>
    /// Null means the filter has not yet been loaded from the region of interest; FilterString
    /// fills it on first read.
    /// </summary>
    string _FilterString = null;
    bool _MatchedOnly;
    bool _IsAdvancedMode;

    static string AllTargetsDisplayString
    {
      get { return Properties.Resources.All ?? string.Empty; }
    }
    #endregion

    #region Construction

    public BlueRegionOfInterestViewModel(ITool tool) : base(tool)
    {
    }

    public BlueRegionOfInterestViewModel(IToolViewerViewModel toolViewerViewModel) : base(toolViewerViewModel)
    {
    }

    #endregion

    #region Properties: Model Tool RegionOfInterest Blue

    public IBlueRegionOfInterest RegionOfInterest
    {
      get { return Tool.RegionOfInterest as IBlueRegionOfInterest; }
    }

    public ObservableCollection<Target> Targets
    {
      get
      {
        // The list is built and parsed from the filter only once; later reads return the cached
        // collection until InitializeTargets replaces it.
        if (_Targets == null)
        {
          // Accepts the ids only if every one has the form idString='name' with a non-space first
          // character, e.g. id='a'; otherwise it throws before changing any selection.
          var parse = new Func<IEnumerable<string>, ObservableCollection<Target>>(ids =>
          {
            if (ids.Count(id => new Regex(@"^(" + IdString + @"='\S.*')$").Match(id).Success) != ids.Count())
            {
              throw new InvalidOperationException(Properties.Resources.Exception_CouldNotParseFilterString ?? string.Empty);
            }

            foreach (var target in _Targets)
            {
              // A target is selected only if some id equals id='name' or name='name' for its
              // name.
              target.IsSelected = ids.Any(id => id == IdString + "='" + target.Name + "'");
            }

            return _Targets;
          });

          // Targets start unselected; the parse below selects the ones named in the filter.
          InitializeTargets();

          var filter = FilterString;
          // An empty filter leaves every target unselected.
          if (filter == string.Empty) { return _Targets; }
          try
          {
            switch (TargetMode)
            {
              case BlueRegionOfInterestTargetMode.Feature:
              {
                // Feature filters may end with 'and matched': for "(id='a' or id='b') and matched"
                // group 1 is "(id='a' or id='b')", and a bare "matched" is also accepted.
                var match = new Regex(@"^(\(.+\))(\s+and\s+matched\s*)$").Match(filter);
                if (!match.Success) { match = new Regex(@"^(matched)$").Match(filter); }
                if (match.Success)
                {
                  // This also runs OnTargetDataChanged, which rewrites FilterString from the still
                  // empty selection; the local filter keeps the original text for the parse.
                  MatchedOnly = true;
                }
                else
                {
                  match = new Regex(@"^(.+)$").Match(filter);
                }

                // Strips the outer parentheses and splits on ' or ', so the example above yields
                // id='a' and id='b'.
                var ids = match.Groups[1].Value.TrimStart('(', ' ').TrimEnd(')', ' ').Split(new[] { " or " }, StringSplitOptions.None).Select(i => i.Trim());
                // A bare "matched" names no targets; break leaves the switch and the list is
                // returned unselected.
                if (ids.First() == "matched") { break; }
                return parse(ids);
              }
              case BlueRegionOfInterestTargetMode.Match:
              case BlueRegionOfInterestTargetMode.NodeFilter:
              {
                // Match and NodeFilter filters have no 'matched' suffix and are split directly,
                // e.g. "name='m1' or name='m2'".
                var ids = filter.Split(new[] { " or " }, StringSplitOptions.None).Select(i => i.Trim());
                return parse(ids);
              }
              default:
                throw new ArgumentOutOfRangeException();
            }
          }
          catch (System.Exception e)
          {
            var logger = RalteFenLogManager.GetLogger(GetType());
            logger.Error(e, "Could not parse the filter string into the Targets list");
            // On any parse failure the raw text is kept for manual editing: clearing MatchedOnly
            // may rewrite FilterString through OnTargetDataChanged, so the original filter is
            // written back last.
            IsAdvancedMode = true;
            MatchedOnly = false;
            FilterString = filter;
          }
        }

        return _Targets;
      }
      set
      {
        // Replacing the list cleans up each old target before the change is raised.
        if (_Targets != value)
        {
          if (_Targets != null)
          {
            foreach (var groupViewModel in _Targets)
            {
              groupViewModel.Cleanup();
            }
          }
          _Targets = value;
          RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// Rebuilds the filter text from the selected targets, the inverse of the parse in Targets:
    /// each name is wrapped in backslashes, the outer ones trimmed and each inner pair replaced by
    /// ' or ', so a and b in Feature mode give id='a' or id='b', and with MatchedOnly (id='a' or
    /// id='b') and matched.
    /// </summary>
    private void OnTargetDataChanged(string propertyName)
    {
      var count = Targets.Count(f => f.IsSelected);
      if (count == 0)
      {
        // With nothing selected the filter is empty, or just "matched" when MatchedOnly is set.
        FilterString = MatchedOnly ? "matched" : string.Empty;
        return;
      }

      var filter = string.Empty;
      foreach (var target in Targets.Where(t => t.IsSelected))
      {
        filter += @"\" + IdString + @"='" + target.Name + @"'\";
      }

      filter = filter.Trim('\\').Replace(@"\\", " or ");
      if (MatchedOnly)
      {
        filter = filter.Insert(0, "(");
        filter = filter.Insert(filter.Length, ") and matched");
      }

      FilterString = filter;
    }

    public string DisplayFilterString
    {
      get
      {
        // An empty filter outside advanced mode shows the resource text for all targets instead of
        // a blank.
        var filter = FilterString == string.Empty && !IsAdvancedMode ? AllTargetsDisplayString : FilterString;
        return Properties.Resources.Target + ": " + filter;
      }
    }

    public string FilterString
    {
      get
      {
        // Loaded from whichever model property the current TargetMode uses; a null model value
        // leaves the cache unset, so it is read again next time.
        if (_FilterString == null)
        {
          switch (TargetMode)
          {
            case BlueRegionOfInterestTargetMode.Feature:
              _FilterString = RegionOfInterest.FeatureFilter;
              break;
            case BlueRegionOfInterestTargetMode.Match:
            case BlueRegionOfInterestTargetMode.NodeFilter:
              _FilterString = RegionOfInterest.MatchFilter;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        return _FilterString;
      }
      set
      {
        _FilterString = value;
        RaisePropertyChanged("FilterString");
        RaisePropertyChanged("DisplayFilterString");

        // Each write goes straight to the model property of the current mode, so the mode must
        // already be set when the filter for it is written.
        switch (TargetMode)
        {
          case BlueRegionOfInterestTargetMode.Feature:
            RegionOfInterest.FeatureFilter = _FilterString;
            break;
          case BlueRegionOfInterestTargetMode.Match:
          case BlueRegionOfInterestTargetMode.NodeFilter:
            RegionOfInterest.MatchFilter = _FilterString;
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    public bool MatchedOnly
    {
      get { return _MatchedOnly; }
      set
      {
        // Only a real change rebuilds the filter, adding or removing the 'and matched' part.
        if (_MatchedOnly != value)
        {
          _MatchedOnly = value;
          RaisePropertyChanged();
          OnTargetDataChanged(null);
        }
      }
    }

    public bool IsAdvancedMode
    {
      get { return _IsAdvancedMode; }
      set
      {
        if (_IsAdvancedMode != value)
        {
          _IsAdvancedMode = value;
          RaisePropertyChanged();

          // Only leaving advanced mode resets anything; entering it keeps the targets and the
          // filter text.
          if (!_IsAdvancedMode)
          {
            // user finished manual input, back to simple mode, update Targets
            InitializeTargets();

            // reset filter/matchedOnly
            FilterString = string.Empty;
            MatchedOnly = false;
          }
        }
      }
    }

    /// <summary>
    /// 'id' in Feature mode and 'name' otherwise; both the parse and OnTargetDataChanged use it, so
    /// the text they read and write has the same form.
    /// </summary>
    private string IdString
    {
      get
      {
        switch (TargetMode)
        {
          case BlueRegionOfInterestTargetMode.Feature:
            return "id";

          case BlueRegionOfInterestTargetMode.Match:
          case BlueRegionOfInterestTargetMode.NodeFilter:
            return "name";

          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    /// <summary>
    /// Feature mode lists the parent blue tool's known features, the other modes its model names;
    /// each target starts unselected and reports changes to OnTargetDataChanged. An unknown mode
    /// throws, and the call in Targets is outside its catch.
    /// </summary>
    private void InitializeTargets()
    {
      switch (TargetMode)
      {
        case BlueRegionOfInterestTargetMode.Feature:
          Targets = new ObservableCollection<Target>((Tool.Parent as IBlueTool).KnownFeatures.Select(f => new Target(f, false, OnTargetDataChanged)));
          break;
        case BlueRegionOfInterestTargetMode.Match:
        case BlueRegionOfInterestTargetMode.NodeFilter:
          Targets = new ObservableCollection<Target>((Tool.Parent as IBlueTool).Models.Select(m => new Target(m.Name, false, OnTargetDataChanged)));
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// A new dictionary is built on each read.
    /// </summary>
    public static System.Collections.Generic.Dictionary<BlueRegionOfInterestTargetMode, string> TargetModeDisplayStrings
    {
      get
      {
        return new System.Collections.Generic.Dictionary<BlueRegionOfInterestTargetMode, string>()
        {
          { BlueRegionOfInterestTargetMode.Feature, Properties.Resources.Feature },
          { BlueRegionOfInterestTargetMode.Match, Properties.Resources.Generic_Match },
          { BlueRegionOfInterestTargetMode.NodeFilter, Properties.Resources.NodesRegions },
        };
      }
    }

    public BlueRegionOfInterestTargetMode TargetMode
    {
      get { return RegionOfInterest.TargetMode; }
      set
      {
        if (RegionOfInterest.TargetMode != value)
        {
          // The model's mode is changed first so the resets below write to the new mode's filter
          // property, which ends up cleared with its targets rebuilt.
          RegionOfInterest.TargetMode = value;
          RaisePropertyChanged();

          InitializeTargets();
          IsAdvancedMode = false;
          MatchedOnly = false;
          FilterString = string.Empty;
        }
      }
    }
    #endregion

    #region Properties: Model Tool RegionOfInterest Blue Locating

    public string MatchItems
    {
      get { return String.Join(" ", RegionOfInterest.MatchItems); }
      // Splits on spaces, dropping empty entries, and parses each token as an integer: "1  2 3"
      // gives 1, 2, 3, and a non-integer token makes Int32.Parse throw.
      set { RegionOfInterest.MatchItems = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(i => Int32.Parse(i)).ToList(); }
    }

    /// <summary>
    /// Maps the match-items mode to three states: true for CompleteMatchSet, false for Indices and
    /// null for any other mode; the setter maps null back to MatchingLocations.
    /// </summary>
    public bool? MatchItemsComplete
    {
      get
      {
        switch (RegionOfInterest.MatchItemsMode)
        {
          case BlueRegionOfInterestMatchItemsMode.CompleteMatchSet:
            return true;
          case BlueRegionOfInterestMatchItemsMode.Indices:
            return false;
          default:
            return null;
        }
      }
      set { RegionOfInterest.MatchItemsMode = value == null ? BlueRegionOfInterestMatchItemsMode.MatchingLocations : value == true ? BlueRegionOfInterestMatchItemsMode.CompleteMatchSet : BlueRegionOfInterestMatchItemsMode.Indices; }
    }

    #endregion
  }
}
