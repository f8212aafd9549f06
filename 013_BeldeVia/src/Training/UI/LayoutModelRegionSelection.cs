/*
 * Exposes the selected layout model regions in ModelItems for editing. Name, extents, feature
 * filter and occurrences read only when IsSingle, and the Name, extent and filter setters touch
 * only that one region. Units and Occurrences write to every selected region, and Units converts
 * coordinates between pixel and fraction using ViewInfo. Targets turns KnownFeatures into
 * selectable entries, parses FeatureFilter once to preselect them, and writes a rebuilt filter
 * back when an entry is toggled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

using BeldeVia.Logging;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class LayoutModelRegionSelection : ModelItemSelection<ILayoutModelRegion>
    {
        /// <summary>
        /// Whatever name is passed, these five region-backed properties are re-announced, because
        /// each reads straight from the items.
        /// </summary>
        public override void ParametersOnChanged(string name)
        {
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(Units));
            RaisePropertyChanged(nameof(ExtentX));
            RaisePropertyChanged(nameof(ExtentY));
            RaisePropertyChanged(nameof(FeatureFilter));
        }

        /// <summary>
        /// Pixel size of the view, used as the scale when converting units. A zero Width or Height
        /// makes the fraction conversion yield infinity or NaN instead of throwing.
        /// </summary>
        public Size ViewInfo { get; set; }

        public string Name
        {
            get => IsSingle ? ModelItems.Single().Name : null;
            set
            {
                if (IsSingle)
                {
                    ModelItems.Single().Name = value;
                }
            }
        }

        public UnitsMode? Units
        {
            get
            {
                if (IsSingle) return ModelItems.Single().Units;
                // With several items, the result is the unit they all share, or null when units
                // are mixed.
                if (ModelItems.Count(i => i.Units == UnitsMode.Fraction) == ModelItems.Count) return UnitsMode.Fraction;
                if (ModelItems.Count(i => i.Units == UnitsMode.Pixel) == ModelItems.Count) return UnitsMode.Pixel;
                return null;
            }
            set
            {
                // Ignored for null, or when the value equals the current shared unit; a mixed
                // selection (null) accepts either unit.
                if (value != null && value.Value != Units)
                {
                    // DeferChangedSignal may be null; using then receives null and the loop runs
                    // without deferral.
                    using (DeferChangedSignal?.Invoke())
                    {
                        foreach (var item in ModelItems)
                        {
                            if (value.Value != item.Units)
                            {
                                // Items already in the target unit are skipped, so none is scaled
                                // twice. Example, switching to Pixel with a 640x480 view: origin
                                // (0.5, 0.25) becomes (320, 120) and size (0.1, 0.2) becomes (64,
                                // 96). Switching to Fraction divides back.
                                var origin = item.Origin;
                                var size = item.Size;

                                item.Units = value.Value;
                                item.Origin = item.Units == UnitsMode.Pixel
                                    ? new Point(origin.X * ViewInfo.Width, origin.Y * ViewInfo.Height)
                                    : new Point(origin.X / ViewInfo.Width, origin.Y / ViewInfo.Height);
                                item.Size = item.Units == UnitsMode.Pixel
                                    ? new Size(size.Width * ViewInfo.Width, size.Height * ViewInfo.Height)
                                    : new Size(size.Width / ViewInfo.Width, size.Height / ViewInfo.Height);
                            }
                        }
                    }

                    // Raised after the deferral scope ends, since the extents depend on the new
                    // coordinates.
                    RaisePropertyChanged(nameof(Units));
                    RaisePropertyChanged(nameof(ExtentX));
                    RaisePropertyChanged(nameof(ExtentY));
                }
            }
        }

        [ParameterType(100, "%")]
        public Interval? ExtentX
        {
            get
            {
                return IsSingle
                    ? new Interval(ModelItems.Single().Origin.X, ModelItems.Single().Origin.X + ModelItems.Single().Size.Width)
                    : (Interval?)null;
            }
            set
            {
                if (IsSingle && value != null)
                {
                    var size = ModelItems.Single().Size;
                    // ExtentY is read before either write, so the Y origin is kept. Setting (10,
                    // 50) gives Origin.X 10 and width 40, with the height unchanged.
                    ModelItems.Single().Origin = new Point(value.Value.Lower, ExtentY.Value.Lower);
                    ModelItems.Single().Size = new Size(value.Value.Upper - value.Value.Lower, size.Height);
                }
            }
        }

        [ParameterType(100, "%")]
        public Interval? ExtentY
        {
            get
            {
                return IsSingle
                    ? new Interval(ModelItems.Single().Origin.Y, ModelItems.Single().Origin.Y + ModelItems.Single().Size.Height)
                    : (Interval?)null;
            }
            set
            {
                if (IsSingle && value != null)
                {
                    var size = ModelItems.Single().Size;
                    // Mirror of ExtentX: the X origin and width are kept, and only the Y range
                    // changes.
                    ModelItems.Single().Origin = new Point(ExtentX.Value.Lower, value.Value.Lower);
                    ModelItems.Single().Size = new Size(size.Width, value.Value.Upper - value.Value.Lower);
                }
            }
        }

        public string FeatureFilter
        {
            get => IsSingle ? ModelItems.Single().FeatureFilter : null;
            set
            {
                // Like the other setters this is ignored unless exactly one region is selected.
                if (IsSingle) ModelItems.Single().FeatureFilter = value;
                // Raised even when the value was ignored, so bindings re-read the item's filter.
                RaisePropertyChanged(nameof(FeatureFilter));
                RaisePropertyChanged(nameof(RegionOccurrencesOverride));
            }
        }

        public bool RegionOccurrencesOverride
        {
            get
            {
                // Plain case-sensitive substring test on the filter text.
                return FeatureFilter.Contains("count");
            }
        }

        public int? Occurrences
        {
            get => IsSingle ? (int?)ModelItems.Single().Occurrences : null;
            set
            {
                // The same count is written to every selected item within one deferred-change
                // scope.
                using (DeferChangedSignal?.Invoke())
                {
                    foreach (var item in ModelItems)
                    {
                        item.Occurrences = value.Value;
                    }
                }
            }
        }

        public bool IsAdvancedMode
        {
            get => _IsAdvancedMode;
            set => Set(ref _IsAdvancedMode, value);
        }

        public List<string> KnownFeatures
        {
            get => _KnownFeatures;
            set
            {
                // Targets is re-announced only when the list reference actually changed.
                if (Set(ref _KnownFeatures, value))
                {
                    RaisePropertyChanged(nameof(Targets));
                }
            }
        }

        public ObservableCollection<Target> Targets
        {
            get
            {
                // Built once and then cached; while KnownFeatures is null, the result stays null.
                if (_Targets == default(ObservableCollection<Target>) && KnownFeatures != null)
                {
                    // Accepts the parts only if every one matches id='...' with a non-space first
                    // character. Each target is then selected when exactly one part contains its
                    // name. Otherwise the throw lands in the catch below.
                    Func<IEnumerable<string>, ObservableCollection<Target>> selectTarget = ids =>
                    {
                        if (ids.Count(id => new Regex(@"^(id='\S.*')$").Match(id).Success) == ids.Count())
                        {
                            foreach (var target in _Targets)
                            {
                                target.IsSelected = ids.Count(id => id.Contains(target.Name) == true) == 1;
                            }
                            return _Targets;
                        }
                        throw new InvalidOperationException("");
                    };

                    // Every known feature starts unselected and reports its changes through
                    // OnTargetDataChanged.
                    _Targets = new ObservableCollection<Target>(KnownFeatures.Select(f => new Target(f, false, OnTargetDataChanged)));

                    var filter = FeatureFilter;
                    if (filter == "")
                        return _Targets;
                    try
                    {
                        var m = new Regex(@"^(.+)$").Match(filter);

                        // Example: (id='a' or id='b') loses its outer parentheses and spaces and
                        // splits into id='a' and id='b', so features a and b become selected.
                        var ids = m.Groups[1].Value.TrimStart('(', ' ').TrimEnd(')', ' ').Split(new[] { " or " }, StringSplitOptions.None).Select(i => i.Trim());
                        _Targets = selectTarget(ids);
                    }
                    catch (System.Exception e)
                    {
                        // On a parse failure the unselected list stays cached and the dialog
                        // switches to advanced mode. Rewriting the same filter re-raises its
                        // notifications.
                        var log = RalteFenLogManager.GetLogger(GetType());
                        log.Error(e, "Could not parse the filter string into the Targets list");
                        IsAdvancedMode = true;
                        FeatureFilter = filter;
                    }
                }
                return _Targets;
            }
        }

        /// <summary>
        /// Rebuilds the filter from the selected targets in list order. For a and b, the loop
        /// builds \id='a'\\id='b'\. Trimming gives id='a'\\id='b'; replacing the double backslash
        /// gives id='a' or id='b'. With none selected the filter is empty. Because Targets is
        /// already cached, this write does not re-parse.
        /// </summary>
        private void OnTargetDataChanged(string propertyName)
        {
            string filter = "";
            foreach (var target in Targets.Where(t => t.IsSelected))
            {
                filter += $"\\id='{target.Name}'\\";
            }
            filter = filter.Trim('\\').Replace("\\\\", " or ");
            FeatureFilter = filter;
        }

        private bool _IsAdvancedMode;
        private List<string> _KnownFeatures;
        private ObservableCollection<Target> _Targets;
    }
}
