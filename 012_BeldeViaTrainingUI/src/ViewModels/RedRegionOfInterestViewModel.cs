/*
 * View model for a red region of interest. It keeps a list of known classes as selectable targets
 * that stay in step with a text filter of the form `name='a' or name='b'`. The target list is
 * rebuilt from the filter whenever it is empty. OnTargetDataChanged turns selections back into
 * filter text. A filter that is not a plain chain of names counts as advanced mode.
 */
namespace BeldeVia.Training.UI.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Collections.ObjectModel;

    using BeldeVia.UI.ViewModels;
    using BeldeVia.Training;
    using BeldeVia.UI.Properties;


    public class RedRegionOfInterestViewModel : RegionOfInterestViewModel {
        #region FIELDS
        private bool isAdvancedMode = false;
        #endregion

        public RedRegionOfInterestViewModel(IToolViewerViewModel toolViewerViewModel) : base(toolViewerViewModel) { }

        #region PROPERTIES
        #region DATA
        private ObservableCollection<Target> _Targets = new ObservableCollection<Target>();
        #endregion

        #region DATA: REGION OF INTEREST PARAMETERS
        public IRedRegionOfInterestParameters RegionOfInterestParameters => ((IRedRegionOfInterest)Tool.RegionOfInterest).Parameters;
        #endregion

        #region USER EDITABLE
        #region REGION FILTER
        /// <summary>
        /// In advanced mode, the target list is cleared so the next Targets read rebuilds it from
        /// the new text. IsAdvancedMode is raised because it depends on this text.
        /// </summary>
        public string RegionFilterString { get => RegionOfInterestParameters.RegionFilter; set { RegionOfInterestParameters.RegionFilter = value; if(IsAdvancedMode) { _Targets.Clear(); RaisePropertyChanged("Targets"); } RaisePropertyChanged("RegionFilterString"); RaisePropertyChanged("DisplayFilterString"); RaisePropertyChanged("IsAdvancedMode"); } }
        #endregion

        #region IS ADVANCED MODE
        /// <summary>
        /// True when the trimmed filter is not entirely a chain of `name='x'` terms joined by "or",
        /// or when the flag is set. "name='a' or name='b'" counts as simple. An empty filter also
        /// counts as simple, since a failed match has an empty Value.
        /// </summary>
        public bool IsAdvancedMode { get => new Regex(@"(name\s*=\s*'([^']+)'\s+or\s+)*name\s*=\s*'\s*([^']+)'").Match(RegionFilterString.Trim()).Value != RegionFilterString.Trim() || isAdvancedMode;
            set {
                isAdvancedMode = value;
                // Turning the flag off empties the list so the next read reparses the filter.
                if(!value) _Targets.Clear();
                RaisePropertyChanged("Targets");
                RaisePropertyChanged("IsAdvancedMode");
            }
        }
        #endregion
        #endregion

        #region CONTROL
        #region DISPLAYED FILTER STRINGS
        public string DisplayFilterString => Resources.Target + " : " + RegionFilterString;
        #endregion

        #region DISPLAYED KNOWN CLASSES
        public ObservableCollection<Target> Targets {
            get {
                // The list is rebuilt only when it is empty. InitializeTargets replaces _Targets
                // without raising a change.
                if(_Targets.Count == 0) {
                    InitializeTargets();

                    string filterString = RegionOfInterestParameters.RegionFilter;
                    if(!string.IsNullOrEmpty(filterString)) {
                        filterString = filterString.Trim();
                        var match = new Regex(@"(name\s*=\s*'([^']+)'\s+or\s+)*name\s*=\s*'\s*([^']+)'").Match(filterString);

                        if(match.Value == filterString) {
                            // Each quoted value, such as 'a', selects the known class of that
                            // name, and an unknown name sets the advanced flag. These targets have
                            // no callback yet, so selecting them here does not rewrite the filter.
                            var classMatches = new Regex("'([^']+)'").Matches(filterString);

                            foreach(Match classMatch in classMatches) {
                                var target = _Targets.FirstOrDefault(t => t.Name == classMatch.Value.Trim('\''));
                                if(target != null) target.IsSelected = true;
                                else IsAdvancedMode = true;
                            }
                        }
                    }
                }

                // Callbacks are attached after parsing, on every read, so both new and existing
                // targets report selection changes.
                AddTargetsCallback();
                return _Targets;
            }
        }

        private void InitializeTargets() {
            _Targets = new ObservableCollection<Target>();

            foreach(string knownClass in ((IRedTool)Tool.Parent).KnownClasses)
                _Targets.Add(new Target(knownClass));
        }


        private void AddTargetsCallback() {
            foreach(Target t in _Targets)
                t.PropertyChangedCallback = OnTargetDataChanged;
        }


        private void OnTargetDataChanged(string propertyName) {
            var filterString = "";
            var matches = new List<string>();
            foreach(Target target in _Targets.Where(x => x.IsSelected))
                matches.Add($"name='{target.Name}'");

            // Selected names join as "name='a' or name='b'". With none selected, the filter
            // becomes empty.
            if(matches.Count != 0) filterString = string.Join(" or ", matches);
            RegionFilterString = filterString;
        }
        #endregion
        #endregion
        #endregion
    }
}
