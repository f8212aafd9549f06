/*
 * Binds the blue tool's parameters to the training UI and keeps a snapshot of them so changes can
 * be detected and rolled back. OnParameterCacheUpdated writes current values into a cache,
 * OnToolModified compares live values against that cache to report Dirty or Synced, and
 * OnPropertyRefreshed writes differing cached values back. All three handle Overlap and
 * OverlapMetric by fixed key, then walk by reflection the properties of Parameters that carry
 * ParameterType, skipping FeatureSize and MaskingMode, so the cache must be filled before the
 * other two read it. Setters route into Parameters, clamping numeric input and asking for
 * confirmation before some flags are changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using static BeldeVia.Training.UI.ToolParameters;
using Size = BeldeVia.Size;

namespace BeldeVia.Training.UI.ViewModels
{
    public class BlueToolParametersViewModel : ToolParametersViewModel
    {
        public BlueToolParametersViewModel(IBlueTool tool)
            : base(tool)
        {
        }

        /// <summary>
        /// Returns Synced when there is no snapshot or no parameters object, otherwise Dirty at the
        /// first value that differs from the cache. It expects the Overlap and OverlapMetric
        /// entries written by OnParameterCacheUpdated, since their out values are cast straight to
        /// double and FeatureOverlapMetric.
        /// </summary>
        public override RefreshStatus OnToolModified(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            if (paramCaches.Count == 0 || Parameters == null)
                return RefreshStatus.Synced;

            paramCaches.TryGetValue("Overlap", out var overlapParam);
            paramCaches.TryGetValue("OverlapMetric", out var metricParam);
            // The epsilon test passes only for exactly equal values, so 0.5 against a cached 0.5
            // is in sync while 0.5 against 0.50001 marks the tool Dirty.
            if ((Math.Abs(Overlap - (double)overlapParam) > double.Epsilon || OverlapMetric != (FeatureOverlapMetric)metricParam))
            {
                return RefreshStatus.Dirty;
            }

            // Reflection runs over the runtime type of Parameters, so any property on it marked
            // with ParameterType joins the comparison without being listed here.
            var properties = Parameters.GetType().GetProperties().ToList();
            foreach (var parameter in properties)
            {
                // These two names are left out of the snapshot, so changing them does not make
                // this check report Dirty.
                if (parameter.Name.Equals("FeatureSize") || parameter.Name.Equals("MaskingMode"))
                    continue;

                var att = parameter.GetCustomAttribute(typeof(ParameterType));
                if (att != null)
                {
                    paramCaches.TryGetValue(parameter.Name, out var value);
                    // List<T>.ToString returns the type name, so Rotation needs its own test;
                    // every other property is compared by its ToString text, e.g. a cached 3 and a
                    // current 3 match.
                    if (parameter.Name.Equals("Rotation"))
                    {
                        //Compare Rotation if there is any different setting
                        var viewParam = value as List<Interval>;
                        var paramField = (parameter.GetValue(Parameters) as List<Interval>);
                        // Only the first interval of each Rotation list is compared with IsSame,
                        // so both lists need at least one element and later intervals do not
                        // affect the result.
                        if (!viewParam[0].IsSame(paramField[0]))
                            return RefreshStatus.Dirty;
                    }
                    else if (parameter.GetValue(Parameters).ToString() != value.ToString())
                    {
                        return RefreshStatus.Dirty;
                    }
                }
            }

            return RefreshStatus.Synced;
        }

        /// <summary>
        /// Blue tool does not react to database changes.
        /// </summary>
        protected override void OnDatabaseChangedAsync(ICollection<ViewKey> viewKeys)
        {
        }

        /// <summary>
        /// Fills the caller's dictionary with the values the other two methods read back.
        /// Dictionary.Add throws when a key is already present, so the dictionary passed in is
        /// expected to start empty.
        /// </summary>
        public override void OnParameterCacheUpdated(ITool tool, Dictionary<object, object> paramCache)
        {
            if (Parameters == null)
                return;

            // Overlap and OverlapMetric come from this view model's string-backed properties
            // rather than the reflection walk, so they are stored first under fixed keys.
            paramCache.Add("Overlap", Overlap);
            paramCache.Add("OverlapMetric", OverlapMetric);
            var properties = Parameters.GetType().GetProperties().ToList();
            properties.ForEach(element =>
            {
	            if (element.Name.Equals("FeatureSize") || element.Name.Equals("MaskingMode"))
		            return;


				var att = element.GetCustomAttribute(typeof(ParameterType));
                if (att == null)
                    return;
	            // The value is whatever the getter returns, keyed by property name, the same key
	            // the comparison and restore look up.
	            paramCache.Add(element.Name, element.GetValue(Parameters));
			});
        }

        /// <summary>
        /// Restores the snapshot: each cached value that differs from the live one is written back,
        /// using the same skip list and comparison rules as OnToolModified.
        /// </summary>
        public override void OnPropertyRefreshed(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            if (paramCaches.Count == 0 || Parameters == null)
                return;

			paramCaches.TryGetValue("Overlap", out var overlapParam);
			paramCaches.TryGetValue("OverlapMetric", out var metricParam);
			if ((Math.Abs(Overlap - (double)overlapParam) > double.Epsilon || OverlapMetric != (FeatureOverlapMetric)metricParam))
			{
				// Assigning through the view-model setters rather than the indexer also pushes the
				// value to the database and raises change notifications.
				Overlap = (double)overlapParam;
				OverlapMetric = (FeatureOverlapMetric)metricParam;
			}
			var properties = Parameters.GetType().GetProperties().ToList();
            properties.ForEach(element =>
            {
	            if (element.Name.Equals("FeatureSize") || element.Name.Equals("MaskingMode"))
		            return;

				var att = element.GetCustomAttribute(typeof(ParameterType));
                if (att == null)
                    return;
                paramCaches.TryGetValue(element.Name, out var value);
	            if (element.Name.Equals("Rotation"))
	            {
		            //Compare Rotation if there is any different setting
		            var viewParam = value as List<Interval>;
		            var paramField = (element.GetValue(Parameters) as List<Interval>);
		            // When first intervals differ, the whole cached Rotation list replaces the
		            // current one.
		            if (!viewParam[0].IsSame(paramField[0]))
		               element.SetValue(Parameters, viewParam);
	            }
	            else if (element.GetValue(Parameters).ToString() != value.ToString())
	            {
		            // SetValue writes the cached object as is, so it must be assignable to the
		            // property's type.
		            element.SetValue(Parameters, value);
	            }
			});
        }

        #region Properties

        /// <summary>
        /// Hides the base Tool with the blue interface; the as cast yields null if the base tool is
        /// not an IBlueTool.
        /// </summary>
        public new IBlueTool Tool => base.Tool as IBlueTool ;

        public IBlueToolParameters Parameters => Tool.Parameters;

        public bool OrientedFeatures
        {
            get => Parameters.OrientedFeatures;
            set
            {
                // When the status check fails the new value is dropped and no notification is
                // raised.
                if (!CheckToolStatusBeforeRaiseProperty(
                    "OrientedFeatures"))
                    return;

                // Confirmation is asked only while the flag is currently on; answering No leaves
                // it unchanged.
                if (Parameters.OrientedFeatures)
                {
                    if (MessageBox.Show(BeldeVia.UI.Properties.Resources.BlueParameter_OrientedWarning,
                            BeldeVia.UI.Properties.Resources.Generic_Confirm,
                            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        return;
                }

                Parameters.OrientedFeatures = value;
                RaisePropertyChanged(nameof(OrientedFeatures));
            }
        }

        public bool ScaledFeatures
        {
            get => Parameters.ScaledFeatures;
            set
            {
                if (!CheckToolStatusBeforeRaiseProperty(
                    "ScaledFeatures"))
                    return;

                if (Parameters.ScaledFeatures && View.ShowMessageBox(BeldeVia.UI.Properties.Resources.BlueParameter_ScaledWarning,
                        BeldeVia.UI.Properties.Resources.Generic_Confirm,
                        MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;

                Parameters.ScaledFeatures = value;
                RaisePropertyChanged(nameof(ScaledFeatures));
                // Turning scaling off also clears non-uniform scaling and refreshes its binding.
                if (value != false) 
                    return;
                Parameters.NonUniformlyScaledFeatures = false;
                RaisePropertyChanged(nameof(NonUniformlyScaledFeatures));
            }
        }

        public bool NonUniformlyScaledFeatures
        {
            get => Parameters.NonUniformlyScaledFeatures;
            set
            {
                // A No answer to the warning shown while the flag is on keeps the current value.
                if (Parameters.NonUniformlyScaledFeatures)
                {
                    if (View.ShowMessageBox(BeldeVia.UI.Properties.Resources.BlueParameter_NonUniformScaledWarning,
                            BeldeVia.UI.Properties.Resources.Generic_Confirm,
                            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        return;
                }

                Parameters.NonUniformlyScaledFeatures = value;
                RaisePropertyChanged(nameof(NonUniformlyScaledFeatures));
            }
        }

        public double Threshold
        {
            get => Parameters.Threshold;
            // Input passes through Clamp with bounds 0 and 1 before it is stored.
            set => Parameters.Threshold = Clamp(value, 0, 1);
        }

        [ParameterType(1d, "", "")]
        public FeatureOverlapMetric OverlapMetric
        {
            // The metric is stored as lowercase text under the post-processing key; parsing
            // ignores case, so the lowercased enum name written by the setter reads back as the
            // same member.
            get => (FeatureOverlapMetric) Enum.Parse(typeof(FeatureOverlapMetric),
                Parameters["post_processing/blue/feature_overlap_metric"], true);
            set
            {
                Parameters["post_processing/blue/feature_overlap_metric"] = value.ToString().ToLower();
                Tool.Database.Update("", true, true); //Push parameter to view without retraining
                RaisePropertyChanged(nameof(OverlapMetric));
            }
        }

        [ParameterType(1d, "", "")]
        public double Overlap
        {
            // Invariant culture on both read and write fixes the decimal point, so 0.25 is stored
            // as 0.25 whatever the UI locale.
            get => double.Parse(Parameters["post_processing/blue/feature_overlap_threshold"],
                CultureInfo.InvariantCulture);
            set
            {
                Parameters["post_processing/blue/feature_overlap_threshold"] = value.ToString(CultureInfo.InvariantCulture);
                Tool.Database.Update("", true, true); //Push parameter to view without retraining
                RaisePropertyChanged(nameof(Overlap));
            }
        }

        public double Precision
        {
            get => Parameters.Precision;
            // Input passes through Clamp with bounds 0.0001 and 1 before it is stored.
            set => Parameters.Precision = Clamp(value, 0.0001, 1);
        }

        /// <summary>
        /// An empty dictionary is built on every access, so TrainingModesTranslator yields no
        /// entries for this tool.
        /// </summary>
        protected new static Dictionary<string, string> _TrainingModesTranslator => new Dictionary<string, string>();

        protected override IDictionary<string, string> TrainingModesTranslator => _TrainingModesTranslator;

		public Size FeatureSize
		{
			get => Parameters.FeatureSize;
			set
			{
				if (!CheckToolStatusBeforeRaiseProperty(
					"FeatureSize"))
					return;
				var w = value.Width;
				var h = value.Height;
				// Width and height are clamped to 2..10000 independently and stored as a new Size.
				Parameters.FeatureSize = new Size(Clamp(w, 2, 10000), Clamp(h, 2, 10000));
			}
		}
		public double FeatureDetail
		{
			get => Parameters.FeatureDetail;
			set
			{
				// FeatureDetail and LegacyMode are stored only if the tool status check passes.
				if (CheckToolStatusBeforeRaiseProperty(
	              "FeatureDetail"))
					Parameters.FeatureDetail = value;
			}
		}


		public bool LegacyMode
		{
			get => Parameters.LegacyMode;
			set
			{
				if (CheckToolStatusBeforeRaiseProperty(
					  "LegacyMode"))
					Parameters.LegacyMode = value;
			}
		}

		#endregion
	}
}
