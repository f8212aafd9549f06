/*
 * View model for a blue region of interest: it turns the stored feature or match filter text into
 * a list of selectable targets and writes selections back as filter text. The target list is built
 * lazily and parsed from FilterString. Each Target calls OnTargetDataChanged when its selection
 * changes, and that rebuilds FilterString. The FilterString setter writes to the parameter that
 * TargetMode picks. Text that cannot be parsed switches to advanced mode and is kept as typed.
 * Changing TargetMode or leaving advanced mode rebuilds the targets and clears the filter.
 */
namespace BeldeVia.Training.UI.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Collections.ObjectModel;

    using BeldeVia.UI.ViewModels;
    using BeldeVia.Training;
    using BeldeVia.Logging;
    using BeldeVia.UI.Properties;

    public class BlueRegionOfInterestViewModel : RegionOfInterestViewModel {
        #region FIELDS
        private ObservableCollection<Target> _Targets = null;
        private string _FilterString = null;
        private bool _MatchedOnly = false;
        private bool _IsAdvancedMode = false;
        #endregion

        /// <summary>
        /// Falls back to an empty string when the resource is missing, so DisplayFilterString never
        /// concatenates null.
        /// </summary>
        private static string AllTargetsDisplayString { get { return Resources.All ?? ""; } }

        public BlueRegionOfInterestViewModel(ITool tool) : base(tool) { }

        public BlueRegionOfInterestViewModel(IToolViewerViewModel toolViewerViewModel) : base(toolViewerViewModel) { }

        #region PROPERTIES
        #region DATA: REGION OF INTEREST PARAMETERS
        public IBlueRegionOfInterestParameters RegionOfInterestParameters => ((IBlueRegionOfInterest)Tool.RegionOfInterest).Parameters;
        #endregion

        #region CONTROL
        #region DISPLAYED TARGETS
        public ObservableCollection<Target> Targets {
            get {
                if(_Targets == null) {
                    // Selects targets from a list of `key='value'` terms. If any term fails the
                    // pattern, it throws, and the catch below switches to advanced mode. A target
                    // is selected when exactly one term equals `IdString='Name'`.
                    Func<IEnumerable<string>, ObservableCollection<Target>> IdsAreNamesLambda = new Func<IEnumerable<string>, ObservableCollection<Target>>((ids) => {
                        // In Features mode, IdString is "id", so the pattern is `^(id='\S.*')$`.
                        // For example, "id='A'" passes, while "id=''" and "name='A'" fail.
                        if(ids.Count(id => new Regex("^(" + IdString + "='\\S.*')$").Match(id).Success) == ids.Count()) {
                            foreach(Target target in _Targets)
                                target.IsSelected = ids.Count(id => id == IdString + "='" + target.Name + "'") == 1;
                            return _Targets;
                        }
                        else throw new BeldeVia.InvalidOperationException(BeldeVia.UI.Properties.Resources.Exception_CouldNotParseFilterString ?? "");
                    });

                    // The targets are stored through the setter before parsing, so _Targets is
                    // non-null here. Any OnTargetDataChanged call made during parsing reads this
                    // list and does not re-enter the lazy build.
                    InitializeTargets();

                    string toParse = FilterString;
                    if(toParse == "") return _Targets;

                    try {
                        switch(TargetMode) {
                            case BlueRegionOfInterestTargetMode.Features:
                                // For "(id='A' or id='B') and matched", group 1 is "(id='A' or
                                // id='B')". Setting MatchedOnly rewrites FilterString, but parsing
                                // continues from the local toParse. Each selection made afterwards
                                // rebuilds the filter to the same text.
                                Match matchedOnlyMatch = new Regex(@"^(\(.+\))(\s+and\s+matched\s*)$").Match(toParse);
                                if(!matchedOnlyMatch.Success) matchedOnlyMatch = new Regex(@"^(matched)$").Match(toParse);
                                if(matchedOnlyMatch.Success) MatchedOnly = true;
                                else matchedOnlyMatch = new Regex(@"^(.+)$").Match(toParse);

                                // The trims strip every leading "(" or space and every trailing
                                // ")" or space. Splitting on " or " then gives ["id='A'",
                                // "id='B'"].
                                IEnumerable<string> values = matchedOnlyMatch.Groups[1].Value.TrimStart('(', ' ').TrimEnd(')', ' ').Split(new string[] { " or " }, StringSplitOptions.None).Select(i => i.Trim());
                                // The bare filter "matched" leaves values as ["matched"], so only
                                // MatchedOnly is set and no target is selected.
                                if(values.First() != "matched")
                                    return IdsAreNamesLambda(values);

                                break;
                            case BlueRegionOfInterestTargetMode.Matches:
                            case BlueRegionOfInterestTargetMode.MatchItems:
                                // Match modes have no "matched" suffix. "name='X' or name='Y'"
                                // splits into two terms checked against the "name" pattern.
                                IEnumerable<string> names = toParse.Split(new string[] { " or " }, StringSplitOptions.None).Select(i => i.Trim());
                                return IdsAreNamesLambda(names);
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    } catch(Exception ex) {
                        // Any parse failure lands here. MatchedOnly=false can rebuild FilterString
                        // from the selections, so the original text is assigned back last to keep
                        // what was stored.
                        var Logger = RalteFenLogManager.GetLogger(GetType());
                        Logger.Error(ex, "Could not parse the filter string into the Targets list");
                        IsAdvancedMode = true;
                        MatchedOnly = false;
                        FilterString = toParse;
                    }
                }
                return _Targets;
            }
            set {
                if(_Targets != value) {
                    // Replaced targets are cleaned up, which drops their callbacks so old lists
                    // stop writing the filter.
                    if(_Targets != null) foreach(Target target in _Targets) target.Cleanup();
                    _Targets = value;
                    RaisePropertyChanged("Targets");
                }
            }
        }

        /// <summary>
        /// Rebuilds the filter text from the selected targets. This is the inverse of the parsing
        /// in the Targets getter.
        /// </summary>
        private void OnTargetDataChanged(string propertyName) {
            if(Targets.Count(f => f.IsSelected) == 0) {
                // With nothing selected, the filter becomes "matched" or empty, depending on
                // MatchedOnly.
                FilterString = MatchedOnly ? "matched" : "";
                return;
            }

            string filterString = "";
            // Each name is wrapped in backslashes, for example `\id='A'\\id='B'\`. The trim
            // removes the outer ones, and the doubled pair between entries becomes " or ", giving
            // "id='A' or id='B'".
            foreach(Target target in Targets.Where(t => t.IsSelected)) filterString += "\\" + IdString + "='" + target.Name + "'\\";

            filterString = filterString.Trim('\\').Replace("\\\\", " or ");
            // With MatchedOnly on, the result becomes "(id='A' or id='B') and matched", which the
            // Features parser accepts.
            if(MatchedOnly) {
                filterString = filterString.Insert(0, "(");
                filterString = filterString.Insert(filterString.Length, ") and matched");
            }

            FilterString = filterString;
        }
        #endregion

        #region DISPLAYED FILTER STRINGS
        /// <summary>
        /// An empty filter shows the "all" text only outside advanced mode. In advanced mode, the
        /// empty string is shown as it is.
        /// </summary>
        public string DisplayFilterString => Resources.Target + ": " + ((FilterString == "" && !IsAdvancedMode) ? AllTargetsDisplayString : FilterString);
        #endregion
        #endregion
        #region USER EDITABLE
        #region FILTER STRING
        public string FilterString {
            get {
                // The value is loaded once from the parameter for the current mode. TargetMode's
                // setter assigns "" afterwards, so the cache does not keep the old mode's text.
                if(_FilterString == null)
                    switch(TargetMode) {
                        case BlueRegionOfInterestTargetMode.Features:
                            _FilterString = RegionOfInterestParameters.FeatureFilter;
                            break;
                        case BlueRegionOfInterestTargetMode.Matches:
                        case BlueRegionOfInterestTargetMode.MatchItems:
                            _FilterString = RegionOfInterestParameters.MatchFilter;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                return _FilterString;
            }
            set {
                _FilterString = value;
                RaisePropertyChanged("FilterString");
                RaisePropertyChanged("DisplayFilterString");
                // The setter writes through to FeatureFilter or MatchFilter, chosen by the current
                // TargetMode.
                switch(TargetMode) {
                    case BlueRegionOfInterestTargetMode.Features:
                        RegionOfInterestParameters.FeatureFilter = _FilterString;
                        break;
                    case BlueRegionOfInterestTargetMode.Matches:
                    case BlueRegionOfInterestTargetMode.MatchItems:
                        RegionOfInterestParameters.MatchFilter = _FilterString;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        #endregion

        #region MATCHED ONLY
        public bool MatchedOnly {
            get => _MatchedOnly;
            set => OnPropertyEquals(ref _MatchedOnly, value, () => {
                RaisePropertyChanged("MatchedOnly");
                OnTargetDataChanged(null);
            }, () => { });
        }
        #endregion

        #region IS ADVANCED MODE
        public bool IsAdvancedMode {
            get => _IsAdvancedMode;
            set => OnPropertyEquals(ref _IsAdvancedMode, value, () => {
                RaisePropertyChanged("IsAdvancedMode");
                // Leaving advanced mode starts again from unselected targets and an empty filter.
                // Targets are rebuilt first, so the OnTargetDataChanged run by MatchedOnly reads
                // the fresh list.
                if(!_IsAdvancedMode) {
                    InitializeTargets();
                    FilterString = "";
                    MatchedOnly = false;
                }
            }, () => { });
        }
        #endregion

        #region TARGET MODE
        private string IdString {
            get {
                switch(TargetMode) {
                    case BlueRegionOfInterestTargetMode.Features:
                        return "id";
                    case BlueRegionOfInterestTargetMode.Matches:
                    case BlueRegionOfInterestTargetMode.MatchItems:
                        return "name";
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void InitializeTargets() {
            switch(TargetMode) {
                case BlueRegionOfInterestTargetMode.Features:
                    Targets = new ObservableCollection<Target>(((IBlueTool)Tool.Parent).KnownFeatures.Select((f) => { return new Target(f, false, OnTargetDataChanged); }));
                    break;
                case BlueRegionOfInterestTargetMode.Matches:
                case BlueRegionOfInterestTargetMode.MatchItems:
                    Targets = new ObservableCollection<Target>(((IBlueTool)Tool.Parent).Models.Select(m => { return new Target(m.Name, false, OnTargetDataChanged); }));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A new dictionary is built on every read, mapping each mode to its resource label.
        /// </summary>
        public static Dictionary<BlueRegionOfInterestTargetMode, string> TargetModeDisplayStrings { get { return new Dictionary<BlueRegionOfInterestTargetMode, string>() { { BlueRegionOfInterestTargetMode.Features, Resources.Feature }, { BlueRegionOfInterestTargetMode.Matches, Resources.Generic_Match }, { BlueRegionOfInterestTargetMode.MatchItems, Resources.NodesRegions } }; } }

        /// <summary>
        /// On a real change, this stores the mode, rebuilds targets for it, leaves advanced mode
        /// and clears MatchedOnly. Assigning FilterString="" last replaces whatever those steps
        /// wrote.
        /// </summary>
        public BlueRegionOfInterestTargetMode TargetMode { get => RegionOfInterestParameters.TargetMode; set { if(RegionOfInterestParameters.TargetMode != value) { RegionOfInterestParameters.TargetMode = value; RaisePropertyChanged("TargetMode"); InitializeTargets(); IsAdvancedMode = false; MatchedOnly = false; FilterString = ""; } } }
        #endregion

        #region MATCH ITEMS
        /// <summary>
        /// Stored as a list of ints and shown space-separated. "3  7" becomes [3, 7], empty text
        /// gives an empty list, and a non-numeric token makes int.Parse throw.
        /// </summary>
        public string MatchItems { get => string.Join(" ", RegionOfInterestParameters.MatchItems); set => RegionOfInterestParameters.MatchItems = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(i => int.Parse(i)).ToList(); }
        #endregion

        #region MATCH ITEMS COMPLETE
        /// <summary>
        /// Maps the match-items mode to a tri-state value: Any is true, Matched is false, and any
        /// other mode is null. Setting null stores Unmatched.
        /// </summary>
        public bool? MatchItemsComplete {
            get {
                switch(RegionOfInterestParameters.MatchItemsMode) {
                    case BlueRegionOfInterestMatchItemsMode.Any:
                        return true;
                    case BlueRegionOfInterestMatchItemsMode.Matched:
                        return false;
                    default:
                        return null;
                }
            }
            set => RegionOfInterestParameters.MatchItemsMode = value.HasValue ? (value == true ? BlueRegionOfInterestMatchItemsMode.Any : BlueRegionOfInterestMatchItemsMode.Matched) : BlueRegionOfInterestMatchItemsMode.Unmatched;
        }
        #endregion

        #region SCALE
        public double BlueScale { get => RegionOfInterestParameters.Scale; set { RegionOfInterestParameters.Scale = value; RaisePropertyChanged("BlueScale"); } }
        #endregion
        #endregion
        #endregion
    }
}
