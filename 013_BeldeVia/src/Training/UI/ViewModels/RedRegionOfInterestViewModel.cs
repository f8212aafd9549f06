/*
 * Edits the region filter of a red region of interest as a chain of name='class' terms joined by '
 * or '. The chain is edited either through selectable targets taken from the parent tool's known
 * classes or as raw text in advanced mode. Targets are rebuilt from the filter whenever the cached
 * list is empty, and selection changes write a new chain back through RegionFilterString. Advanced
 * mode is forced whenever the filter is not such a chain.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// An editor for red regions of interest.
  /// </summary>
  public class RedRegionOfInterestViewModel : RegionOfInterestViewModel
  {
    #region Fields

    /// <summary>
    /// The user's own advanced-mode choice; IsAdvancedMode can still report true when this is
    /// false.
    /// </summary>
    private bool isAdvancedMode = false;      
    #endregion

    private ObservableCollection<Target> _Targets = new ObservableCollection<Target>();

    #region Construction

    public RedRegionOfInterestViewModel(IToolViewerViewModel toolViewerViewModel) : base(toolViewerViewModel)
    {
    }

    #endregion

    #region Properties: Model Tool RegionOfInterest Red

    public IRedRegionOfInterest RegionOfInterest {
      get { return Tool.RegionOfInterest as IRedRegionOfInterest; }
    }

    public string RegionFilterString {
      get {
        return RegionOfInterest.RegionFilter;
      }
      set {
        RegionOfInterest.RegionFilter = value;
        // In advanced mode the list is emptied so the next read of Targets parses the new text
        // again.
        if (IsAdvancedMode) {
          _Targets.Clear();
          RaisePropertyChanged("Targets");
        }
        RaisePropertyChanged("RegionFilterString");
        RaisePropertyChanged("DisplayFilterString");
        // Raised as well because IsAdvancedMode is computed from the filter.
        RaisePropertyChanged("IsAdvancedMode");
      }
    }

    public bool IsAdvancedMode {
      get {
        // if the region filter is not the "OR chain" we support in the simple UI
        // we force the user to turn on advanced mode
        var regexGroup = new Regex(@"(name\s*=\s*'([^']+)'\s+or\s+)*name\s*=\s*'\s*([^']+)'");
        var m = regexGroup.Match(RegionFilterString.Trim());        
        return (m.Value != RegionFilterString.Trim()) || isAdvancedMode;
      }
      set {
        isAdvancedMode = value;
        if (!value)
          _Targets.Clear();
        RaisePropertyChanged("Targets");
        RaisePropertyChanged("IsAdvancedMode");
      }
    }

    public string DisplayFilterString
    {
      get
      {
        return Properties.Resources.Target + " : " + RegionFilterString;
      }
    }

    public ObservableCollection<Target> Targets {
      get {
        // An empty list triggers a rebuild, so clearing it forces a new parse; with no known
        // classes this happens on every read.
        if (_Targets.Count == 0) {
          // reinitialize if empty
          InitializeTargets();
          var filter = RegionOfInterest.RegionFilter;
          if (!String.IsNullOrEmpty(filter)) {
            filter = filter.Trim();
            var regexGroup = new Regex(@"(name\s*=\s*'([^']+)'\s+or\s+)*name\s*=\s*'\s*([^']+)'");
            var m = regexGroup.Match(filter);
            if (m.Value == filter) {
              // Each quoted value has its quotes trimmed and selects the target with that name; a
              // class the tool does not know switches to advanced mode.
              var regexFilter = new Regex(@"'([^']+)'");
              var matchCollection = regexFilter.Matches(filter);
              foreach (Match match in matchCollection) {
                Target target = _Targets.FirstOrDefault((t) => t.Name == match.Value.Trim('\''));
                if (target != null)
                  target.IsSelected = true;
                else {
                  // the class that is used in the filter is not present in the model
                  // go into advanced mode
                  IsAdvancedMode = true;
                }
              }
            }
          }
        }
        // Targets are created without a callback and get OnTargetDataChanged only here, after the
        // selection has been restored from the filter.
        AddTargetsCallback();

        return _Targets;
      }
    }

    private void InitializeTargets() {
      _Targets = new ObservableCollection<Target>();
      foreach (string nodeName in ((Tool.Parent as IRedTool) as IRedTool).KnownClasses)
      {
        _Targets.Add(new Target(name: nodeName, isSelected: false, propertyChangedCallback: default(System.Action<string>)));
      }
    }

    private void AddTargetsCallback()
    {
      foreach (Target t in _Targets) {
        t.PropertyChangedCallback = OnTargetDataChanged;
      }
    }

    /// <summary>
    /// Joins the selected names as name='x' with ' or ', the form the parse in Targets accepts; no
    /// selection gives an empty filter.
    /// </summary>
    private void OnTargetDataChanged(string propertyName) {
      var filter = string.Empty;
      var filterCollection = new List<string>();
      foreach (var target in _Targets.Where(x => x.IsSelected))
      {        
        filterCollection.Add("name='" + target.Name + "'");
      }
      if (filterCollection.Count != 0)
      {
        filter = string.Join(" or ", filterCollection);        
      }
      RegionFilterString = filter;
    }
    #endregion
  }
}
