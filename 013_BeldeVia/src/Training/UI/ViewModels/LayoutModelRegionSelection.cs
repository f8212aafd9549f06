/*
 * Edits the layout regions in a selection. Name, extents and feature filter apply only when one
 * region is selected, while units and occurrence counts apply to every selected region. A unit
 * change rescales each region's origin and size against ViewInfo. Targets is built once from
 * KnownFeatures and ticked by parsing FeatureFilter. Each target gets OnTargetDataChanged as its
 * callback, which writes a new filter back through FeatureFilter.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using BeldeVia.Logging;

namespace BeldeVia.Training.UI.ViewModels
{
  public class LayoutModelRegionSelection : ModelItemSelection<ILayoutModelRegion>
  {
    private bool _IsAdvancedMode = false;
    private List<string> _KnownFeatures = null;
    private ObservableCollection<Target> _Targets = null;

    /// <summary>
    /// The name argument is ignored; notifications are re-raised for name, units, extents and
    /// filter.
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
      get => IsSingle ? ModelItems.Single().Name : null;
      set { if (IsSingle) ModelItems.Single().Name = value; }
    }

    public UnitsMode? Units
    {
      get
      {
        // With several items, Pixel or Scaled is returned only when every item agrees, so one
        // Pixel item and one Scaled item give null.
        if (IsSingle)
          return ModelItems.Single().Units;
        else if (ModelItems.Count(i => i.Units == UnitsMode.Pixel) == ModelItems.Count)
          return UnitsMode.Pixel;
        else if (ModelItems.Count(i => i.Units == UnitsMode.Scaled) == ModelItems.Count)
          return UnitsMode.Scaled;
        else
          return null;
      }
      set
      {
        // Null, or a value equal to the common units, changes nothing. With mixed units the getter
        // gives null, so any value proceeds and only the items that differ are converted.
        if (value.HasValue && value.Value != Units)
        {
          using (DeferChangedSignal?.Invoke())
          {
            foreach (var modelItem in ModelItems)
            {
              if (value.Value != modelItem.Units)
              {
                // Origin and size are read before Units changes, because the conversion below
                // picks its direction from the new units.
                var origin = modelItem.Origin;
                var size = modelItem.Size;
                modelItem.Units = value.Value;
                // Switching to Scaled divides by the view size and switching to Pixel multiplies
                // by it; with a 640-wide view, X 0.5 becomes 320 and back again. A zero view size
                // gives infinity or NaN when converting to Scaled.
                modelItem.Origin = modelItem.Units == UnitsMode.Scaled ? new Point(origin.X / ViewInfo.Width, origin.Y / ViewInfo.Height) : new Point(origin.X * ViewInfo.Width, origin.Y * ViewInfo.Height);
                modelItem.Size = modelItem.Units == UnitsMode.Scaled ? new Size(size.Width / ViewInfo.Width, size.Height / ViewInfo.Height) : new Size(size.Width * ViewInfo.Width, size.Height * ViewInfo.Height);
              }
            }
          }

          // These notifications are raised after the using block has disposed what
          // DeferChangedSignal returned.
          RaisePropertyChanged(nameof(Units));
          RaisePropertyChanged(nameof(ExtentX));
          RaisePropertyChanged(nameof(ExtentY));
        }
      }
    }

    [ParameterType(100.0, "%", "")]
    public Interval? ExtentX
    {
      // Spans from origin to origin plus width, so origin X 10 with width 30 gives [10, 40].
      get => IsSingle ? new Interval(ModelItems.Single().Origin.X, ModelItems.Single().Origin.X + ModelItems.Single().Size.Width) : null as Interval?;
      set
      {
        if (IsSingle && value.HasValue)
        {
          var origSize = ModelItems.Single().Size;
          // The current lower Y and the height are kept, and the width becomes Upper minus Lower.
          ModelItems.Single().Origin = new Point(value.Value.Lower, ExtentY.Value.Lower);
          ModelItems.Single().Size = new Size(value.Value.Upper - value.Value.Lower, origSize.Height);
        }
      }
    }

    [ParameterType(100.0, "%", "")]
    public Interval? ExtentY
    {
      get => IsSingle ? new Interval(ModelItems.Single().Origin.Y, ModelItems.Single().Origin.Y + ModelItems.Single().Size.Height) : null as Interval?;
      set
      {
        if (IsSingle && value.HasValue)
        {
          var origSize = ModelItems.Single().Size;
          ModelItems.Single().Origin = new Point(ExtentX.Value.Lower, value.Value.Lower);
          ModelItems.Single().Size = new Size(origSize.Width, value.Value.Upper - value.Value.Lower);
        }
      }
    }

    public string FeatureFilter
    {
      get => IsSingle ? ModelItems.Single().FeatureFilter : null;
      set
      {
        // Notifications are raised even when several items are selected and nothing was written.
        if (IsSingle) ModelItems.Single().FeatureFilter = value;

        RaisePropertyChanged(nameof(FeatureFilter));
        RaisePropertyChanged(nameof(RegionOccurrencesOverride));
      }
    }

    /// <summary>
    /// False when the filter is null or lacks the text count.
    /// </summary>
    public bool RegionOccurrencesOverride => FeatureFilter?.Contains("count") == true;

    public int? Occurrences
    {
      get => IsSingle ? ModelItems.Single().Occurrences : null as int?;
      set
      {
        using (DeferChangedSignal?.Invoke())
        {
          foreach (var modelItems in ModelItems)
          {
            // Writes the same count into every selected item; value must be non-null, because
            // .Value is read.
            modelItems.Occurrences = value.Value;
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
        // Set returns true only on a real change, so Targets is notified only then.
        if (Set(ref _KnownFeatures, value))
          RaisePropertyChanged(nameof(Targets));
      }
    }

    public ObservableCollection<Target> Targets
    {
      get
      {
        // Built once and cached, so later reads return the same collection even after
        // KnownFeatures or FeatureFilter change.
        if (_Targets == null && KnownFeatures != null)
        {
          Func<IEnumerable<string>, ObservableCollection<Target>> makeCollectionHelper = (ids) =>
          {
            // Every term must match id='...' with a non-space first character; otherwise the throw
            // below hands control to the catch.
            var areAllIdsEquals = ids.Count(id => new Regex(@"^(id='\S.*')$").Match(id).Success) == ids.Count();
            if (areAllIdsEquals)
            {
              foreach (var target in _Targets)
              {
                // A target is ticked when exactly one term contains its name as a substring.
                target.IsSelected = ids.Count(id => id.Contains(target.Name)) == 1;
              }
              return _Targets;
            }
            else
            {
              throw new InvalidOperationException("");
            }
          };

          // All targets start unticked, so an empty filter returns them with none selected.
          _Targets = new ObservableCollection<Target>(KnownFeatures.Select(f => new Target(f, false, OnTargetDataChanged)));
          var filter = FeatureFilter;

          if (filter == "")
          {
            return _Targets;
          }

          try
          {
            var match = new Regex(@"^(.+)$").Match(filter);

            // Strips outer parentheses and spaces, then splits on " or ", so (id='a' or id='b')
            // gives id='a' and id='b'.
            var list = match.Groups[1].Value.TrimStart('(', ' ').TrimEnd(')', ' ').Split(new[] { " or " }, StringSplitOptions.None).Select(i => i.Trim());
            _Targets = makeCollectionHelper(list);
          }
          catch (Exception e)
          {
            // On a parse failure the error is logged, advanced mode is turned on, and the filter
            // is reassigned, which re-raises FeatureFilter and RegionOccurrencesOverride.
            var logger = RalteFenLogManager.GetLogger(GetType());
            logger.Error(e, "Could not parse the filter string into the Targets list");

            IsAdvancedMode = true;
            FeatureFilter = filter;
          }
        }

        return _Targets;
      }
    }

    /// <summary>
    /// Rebuilds the filter from the ticked targets and ignores propertyName; ticking a and b gives
    /// id='a' or id='b', and ticking none gives an empty string.
    /// </summary>
    private void OnTargetDataChanged(string propertyName)
    {
      var result = "";
      var selected = Targets.Where(t => t.IsSelected);
      foreach (var target in selected)
      {
        result += $"\\id='{target.Name}'\\";
      }
      // For a and b, the text trims to id='a'\\id='b', and the inner double backslash then becomes
      // " or ".
      result = result.Trim('\\').Replace(@"\\", " or ");

      FeatureFilter = result;
    }
  }
}
