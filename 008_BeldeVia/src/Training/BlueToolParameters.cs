/*
 * Maps the blue-tool feature settings onto string entries of the inherited indexer, with flags as
 * "true"/"false" and doubles and Interval values written and read with
 * CultureInfo.InvariantCulture. Sampling-side settings (legacy mode, oriented, scaled and
 * non-uniformly scaled features, feature detail) run the full sequence. That sequence is
 * ClearViews, then UpdateLabels with UpdateAsync and UpdateCurrentView, then their change events,
 * then SignalChanged(null, true), then a Status notification on the tool. The feature filter calls
 * Database.Update and starts a PostProcessing watchdog. The two display flags start that watchdog
 * only. Threshold, precision and the three ranges just store the value and notify.
 */
using System.Globalization;

using BeldeVia;
using BeldeVia.Data;

namespace BeldeVia.Training
{
	internal class BlueToolParameters : ToolParameters, IBlueToolParameters, BeldeVia.IBlueToolParameters
	{
		internal BlueToolParameters(Tool tool) : base(tool)
		{
		}

		/// <summary>
		/// Also raises NonUniformlyScaledFeatures, so anything bound to that flag re-reads it
		/// whenever legacy mode changes.
		/// </summary>
		[ParameterType(1, "", "[0, 1]")]
		public bool LegacyMode
		{
			get { return this["blue/legacy_mode"] == "true"; }
			set
			{
				this["blue/legacy_mode"] = value ? "true" : "false";

				tool.Database.ClearViews();
				tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

				RaisePropertyChanged("LegacyMode");
				RaisePropertyChanged("NonUniformlyScaledFeatures");

				tool.Database.SignalChanged(null, true);
				tool.RaisePropertyChanged("Status");
			}
		}

		[ParameterType(1, "", "[0, 1]")]
		public bool OrientedFeatures
		{
			get { return this["blue/oriented_features"] == "true"; }
			set
			{
				this["blue/oriented_features"] = value ? "true" : "false";

				tool.Database.ClearViews();
				tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

				RaisePropertyChanged("OrientedFeatures");
				tool.Database.SignalChanged(null, true);
				tool.RaisePropertyChanged("Status");
			}
		}

		/// <summary>
		/// Raises SizeRange as well, so bindings on the size range refresh when scaling is
		/// switched.
		/// </summary>
		[ParameterType(1, "", "[0, 1]")]
		public bool ScaledFeatures
		{
			get { return this["blue/scaled_features"] == "true"; }
			set
			{
				this["blue/scaled_features"] = value ? "true" : "false";

				tool.Database.ClearViews();
				tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

				RaisePropertyChanged("ScaledFeatures");
				RaisePropertyChanged("SizeRange");

				tool.Database.SignalChanged(null, true);
				tool.RaisePropertyChanged("Status");
			}
		}

		[ParameterType(1, "", "[0, 1]")]
		public bool NonUniformlyScaledFeatures
		{
			// Stored under "blue/aspected_features", a key that differs from the property name;
			// the change event uses the property name.
			get { return this["blue/aspected_features"] == "true"; }
			set
			{
				this["blue/aspected_features"] = value ? "true" : "false";

				tool.Database.ClearViews();
				tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

				RaisePropertyChanged("NonUniformlyScaledFeatures");
				tool.Database.SignalChanged(null, true);
				tool.RaisePropertyChanged("Status");
			}
		}

		[ParameterType(1, "", "")]
		public double FeatureDetail
		{
			// Reads with the invariant culture to match the setter, so text written as "0.5" reads
			// back as 0.5 under any locale; malformed text throws FormatException.
			get { return double.Parse(this["sampling/feature_detail"], CultureInfo.InvariantCulture); }
			set
			{
				this["sampling/feature_detail"] = value.ToString(CultureInfo.InvariantCulture);

				tool.Database.ClearViews();
				tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

				RaisePropertyChanged("FeatureDetail");
				tool.Database.SignalChanged(null, true);
				tool.RaisePropertyChanged("Status");
			}
		}

		/// <summary>
		/// The setter stores the double exactly as given; the ParameterType arguments 100, "%" and
		/// "[0,1]" are metadata that this class does not apply.
		/// </summary>
		[ParameterType(100, "%", "[0,1]")]
		public double Threshold
		{
			get { return double.Parse(this["processing/blue/threshold"], CultureInfo.InvariantCulture); }
			set
			{
				this["processing/blue/threshold"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Threshold");
			}
		}

		[ParameterType(100, "%", "[0,1]")]
		public double Precision
		{
			get { return double.Parse(this["processing/blue/precision"], CultureInfo.InvariantCulture); }
			set
			{
				this["processing/blue/precision"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Precision");
			}
		}

		[ParameterType(1, "", "")]
		public Interval AngleRange
		{
			// Interval text is parsed and written with the invariant culture on both sides, so the
			// stored form round-trips between getter and setter.
			get { return Interval.Parse(this["processing/blue/angle_range"], CultureInfo.InvariantCulture); }
			set
			{
				this["processing/blue/angle_range"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("AngleRange");
			}
		}

		[ParameterType(1, "", "")]
		public Interval SizeRange
		{
			get { return Interval.Parse(this["processing/blue/size_range"], CultureInfo.InvariantCulture); }
			set
			{
				this["processing/blue/size_range"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("SizeRange");
			}
		}

		[ParameterType(1, "", "")]
		public Interval AspectRatioRange
		{
			get { return Interval.Parse(this["processing/blue/aspect_ratio_range"], CultureInfo.InvariantCulture); }
			set
			{
				this["processing/blue/aspect_ratio_range"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("AspectRatioRange");
			}
		}

		[ParameterType(1, "", "")]
		public string FeatureFilter
		{
			get { return this["post_processing/blue/feature_filter"]; }
			set
			{
				this["post_processing/blue/feature_filter"] = value;

				// A filter change calls Database.Update and starts the watchdog for
				// ToolTask.PostProcessing, not Processing.
				tool.Database.Update("", true, true);
				tool.StartWatchDog(null, false, ToolTask.PostProcessing);

				RaisePropertyChanged("FeatureFilter");
			}
		}

		[ParameterType(1, "", "[0,1]")]
		public bool ShowFeatureChiclets
		{
			get { return this["post_processing/display/blue/show_feature_chiclets"] == "true"; }
			set
			{
				this["post_processing/display/blue/show_feature_chiclets"] = value ? "true" : "false";
				// The display flags skip Database.Update and only start a PostProcessing watchdog
				// before notifying.
				tool.StartWatchDog(null, false, ToolTask.PostProcessing);
				RaisePropertyChanged("ShowFeatureChiclets");
			}
		}

		[ParameterType(1, "", "[0,1]")]
		public bool ShowRectangularFeatures
		{
			get { return this["post_processing/display/blue/show_rectangular_features"] == "true"; }
			set
			{
				this["post_processing/display/blue/show_rectangular_features"] = value ? "true" : "false";
				tool.StartWatchDog(null, false, ToolTask.PostProcessing);
				RaisePropertyChanged("ShowRectangularFeatures");
			}
		}
	}
}
