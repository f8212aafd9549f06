/*
 * Exposes the editable values of a selection of layout regions to a view, reading and writing them
 * through ModelItems. Name, the extents and FeatureFilter act only when exactly one region is
 * selected, while Units and Occurrences apply to every selected item inside a deferred change
 * scope. FeatureFilter is mirrored by Targets, a list built from KnownFeatures. The filter is
 * parsed into selections when that list is first built, and each later selection change rewrites
 * the filter. ViewInfo must hold the view size before Units is changed, since pixel and percent
 * conversion scales by it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class LayoutModelRegionSelection : ModelItemSelection<ILayoutModelRegion>
    {
        // FeatureFilter related properties
        private bool _IsAdvancedMode;

        private List<string> _KnownFeatures;

        /// <summary>
        /// Cache behind Targets; it stays null until Targets is first read while KnownFeatures is
        /// set.
        /// </summary>
        private ObservableCollection<Target> _Targets;

        /// <summary>
        /// The name argument is ignored, so any parameter change re-raises every property derived
        /// from the regions.
        /// </summary>
        public override void ParametersOnChanged(string name)
        {
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(Units));
            RaisePropertyChanged(nameof(ExtentX));
            RaisePropertyChanged(nameof(ExtentY));
            RaisePropertyChanged(nameof(FeatureFilter));
        }

        public Size ViewInfo { get; set; }

        public string Name
        {
            get { return IsSingle ? ModelItems.Single().Name : null; }
            set
            {
                if (IsSingle)
                    ModelItems.Single().Name = value;
            }
        }

        public UnitsMode? Units
        {
            // Returns the unit shared by all selected regions, or null when they mix units.
            get
            {
                if (IsSingle)
                    return ModelItems.Single().Units;
                if (ModelItems.Count(i => i.Units == UnitsMode.Percent) == ModelItems.Count)
                    return UnitsMode.Percent;
                if (ModelItems.Count(i => i.Units == UnitsMode.Pixel) == ModelItems.Count)
                    return UnitsMode.Pixel;
                return null;
            }
            set
            {
                // Null, or the unit the selection already shares, is ignored; a mixed selection
                // still gets converted.
                if (value == null || value == Units)
                    return;

                // Batches the region edits into one deferred scope when DeferChangedSignal is set;
                // when it is null, the using receives null and the body simply runs.
                using (DeferChangedSignal?.Invoke())
                {
                    foreach (var layoutModelRegion in ModelItems)
                    {
                        if (value.Value != layoutModelRegion.Units)
                        {
                            var origin = layoutModelRegion.Origin;
                            var size = layoutModelRegion.Size;

                            // Units is switched first, so the branches below see the new mode:
                            // converting to Percent divides by the view size and converting to
                            // Pixel multiplies. With ViewInfo 800x400, origin (200,100) becomes
                            // (0.25,0.25).
                            layoutModelRegion.Units = value.Value;
                            layoutModelRegion.Origin = layoutModelRegion.Units == UnitsMode.Percent
                                                           ? new Point(origin.X / ViewInfo.Width, origin.Y / ViewInfo.Height)
                                                           : new Point(origin.X * ViewInfo.Width, origin.Y * ViewInfo.Height);
                            layoutModelRegion.Size = layoutModelRegion.Units == UnitsMode.Percent
                                                         ? new Size(size.Width / ViewInfo.Width, size.Height / ViewInfo.Height)
                                                         : new Size(size.Width * ViewInfo.Width, size.Height * ViewInfo.Height);
                        }
                    }
                }

                // Raised after the deferred scope closes, because the extents change together with
                // the units.
                RaisePropertyChanged(nameof(Units));
                RaisePropertyChanged(nameof(ExtentX));
                RaisePropertyChanged(nameof(ExtentY));
            }
        }

        [ParameterType(100, "%", "")]
        public Interval? ExtentX
        {
            // The interval runs from the origin to origin plus size along X, so origin 10 and
            // width 40 give 10 to 50; it is null unless exactly one region is selected.
            get { return IsSingle ? new Interval(ModelItems.Single().Origin.X, ModelItems.Single().Origin.X + ModelItems.Single().Size.Width) : (Interval?) null; }
            set
            {
                if (!IsSingle || !value.HasValue)
                    return;

                // Keeps the Y origin and the height, so Lower 10 and Upper 50 set Origin.X to 10
                // and Width to 40.
                var size = ModelItems.Single().Size;
                ModelItems.Single().Origin = new Point(value.Value.Lower, ExtentY.Value.Lower);
                ModelItems.Single().Size = new Size(value.Value.Upper - value.Value.Lower, size.Height);
            }
        }

        [ParameterType(100, "%", "")]
        public Interval? ExtentY
        {
            get { return IsSingle ? new Interval(ModelItems.Single().Origin.Y, ModelItems.Single().Origin.Y + ModelItems.Single().Size.Height) : (Interval?) null; }
            set
            {
                if (!IsSingle || !value.HasValue)
                    return;

                // Mirrors ExtentX on the Y axis, keeping the X origin and the width.
                var size = ModelItems.Single().Size;
                ModelItems.Single().Origin = new Point(ExtentX.Value.Lower, value.Value.Lower);
                ModelItems.Single().Size = new Size(size.Width, value.Value.Upper - value.Value.Lower);
            }
        }

        public string FeatureFilter
        {
            get { return IsSingle ? ModelItems.Single().FeatureFilter : null; }
            set
            {
                if (IsSingle)
                    ModelItems.Single().FeatureFilter = value;
                // Both notifications are raised even without a single region, because
                // RegionOccurrencesOverride is computed from FeatureFilter.
                RaisePropertyChanged(nameof(FeatureFilter));
                RaisePropertyChanged(nameof(RegionOccurrencesOverride));
            }
        }

        /// <summary>
        /// True only when the filter text contains "count"; a null filter gives false.
        /// </summary>
        public bool RegionOccurrencesOverride => FeatureFilter?.Contains("count") == true;

        public int? Occurrences
        {
            get { return IsSingle ? ModelItems.Single().Occurrences : (int?) null; }
            set
            {
                // Writes the same count to every selected region inside one deferred scope.
                using (DeferChangedSignal?.Invoke())
                {
                    foreach (var layout in ModelItems)
                    {
                        layout.Occurrences = value.Value;
                    }
                }
            }
        }

        public bool IsAdvancedMode
        {
            get { return _IsAdvancedMode; }
            set
            {
                Set(ref _IsAdvancedMode, value, false);
            }
        }

        public List<string> KnownFeatures
        {
            get { return _KnownFeatures; }
            set
            {
                // Targets is announced only when the list reference really changes, so bindings
                // reread it and that first read builds the list.
                if (Set(ref _KnownFeatures, value, false))
                    RaisePropertyChanged(nameof(Targets));
            }
        }

        public ObservableCollection<Target> Targets
        {
            get
            {
                // The list is built on the first read once KnownFeatures is set, and later reads
                // return the cached list.
                if (_Targets == null && KnownFeatures != null)
                {
                    Func<IEnumerable<string>, ObservableCollection<Target>> setTargetSelection = ids =>
                    {
                        // Every part must look like id='name' with a non-space first character;
                        // any other part throws, and the catch below takes over.
                        if (ids.Count(id => new System.Text.RegularExpressions.Regex(@"^(id='\S.*')$").Match(id).Success) == ids.Count())
                        {
                            // A feature is selected when exactly one part is id='name', so a
                            // name given in two parts stays unselected.
                            foreach (var target in _Targets)
                                target.IsSelected = ids.Count(id => id == "id='" + target.Name + "'") == 1;
                            return _Targets;
                        }
                        throw new InvalidOperationException("");
                    };

                    // Each known feature starts unselected and reports its changes to
                    // OnTargetDataChanged.
                    _Targets = new ObservableCollection<Target>(KnownFeatures.Select(f => new Target(f, false, OnTargetDataChanged)));
                    var filter = FeatureFilter;
                    // An empty filter skips parsing and leaves every target unselected.
                    if (filter != "")
                    {
                        try
                        {
                            // Captures the whole filter, strips the outer parentheses and spaces,
                            // and splits on " or ", so "(id='a' or id='b')" gives id='a' and
                            // id='b'.
                            var m = new System.Text.RegularExpressions.Regex(@"^(.+)$").Match(filter);
                            var parts = m.Groups[1].Value.TrimStart(new[] { '(', ' ' }).TrimEnd(new[] { ')', ' ' })
                                         .Split(new[] { " or " }, StringSplitOptions.None).Select(i => i.Trim());
                            _Targets = setTargetSelection(parts);
                        }
                        catch (Exception e)
                        {
                            // When parsing fails, the unselected list stays in place, the view
                            // switches to advanced mode, and reassigning the filter raises its
                            // change notifications.
                            var logger = Logging.RalteFenLogManager.GetLogger(GetType());
                            logger.Error(e, "Could not parse the filter string into the Targets list");

                            IsAdvancedMode = true;
                            FeatureFilter = filter;
                        }
                    }
                }
                return _Targets;
            }
        }

        private void OnTargetDataChanged(string propertyName)
        {
            // Wraps each selected name in backslashes, trims the outer ones and turns each doubled
            // backslash between names into " or ". Selecting a and b gives \id='a'\\id='b'\ and
            // then id='a' or id='b'; no selection gives an empty filter.
            var value = "";
            foreach (var target in Targets.Where(t => t.IsSelected))
                value += @"\id='" + target.Name + @"'\";
            value = value.Trim(new[] { '\\' }).Replace(@"\\", " or ");
            FeatureFilter = value;
        }
    }
}
