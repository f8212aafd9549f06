using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BeldeVia.Data;
using BeldeVia.Local;

namespace BeldeVia.Training
{
	/// <summary>
	/// Used for red inspection tool
	/// </summary>
	internal class RedStandardParameters : ToolParametersStandard, IRedStandardParameters, IRedHighDetailParameters
	{
		public RedStandardParameters(Tool tool) : base(tool)
		{
		}

		/// <summary>
		/// Gets or sets the patch size
		/// </summary>
		[ParameterType(1, "", "")]
		public string PatchSize
		{
			get { return this["training_parameters/patch_size"]; }
			// A null value is ignored. The stored patch size keeps its previous value and no
			// change is raised.
			set { if (value == null) return; this["training_parameters/patch_size"] = value; RaisePropertyChanged("PatchSize"); }
		}

		[ParameterType(1, "%", "[1,100]")]
		public int Stride
		{
			get { return int.Parse(this["training_parameters/stride_ratio"]); }
			set { this["training_parameters/stride_ratio"] = value.ToString(CultureInfo.InvariantCulture); RaisePropertyChanged("Stride"); }
		}

		/// <summary>
		/// The tool is reset before the write; the training-set markings are cleared and the labels updated after it.
		/// </summary>
		public string NetworkType
		{
			get { return this["training_parameters/network_type"]; }
			set { tool.Reset(); this["training_parameters/network_type"] = value; RaisePropertyChanged("NetworkType"); tool.Database.ClearViews("", ClearViewMode.Marking); tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView); tool.Database.SignalChanged(); }
		}

		/// <summary>
		/// A threshold set by hand switches auto threshold off.
		/// </summary>
		[ParameterType(1, "", "")]
		public Interval Threshold
		{
			get { return Interval.Parse(this["post_process_parameters/red/threshold"], CultureInfo.InvariantCulture); }
			set { this["post_process_parameters/red/threshold"] = value.ToString(CultureInfo.InvariantCulture); AutoThresholdOn = false; tool.Database.Update("", true, true); RaisePropertyChanged("Threshold"); }
		}

		[ParameterType(1, "", "")]
		public int MaxDownSamplingSize
		{
			get { return int.Parse(this["runtime_parameters/max_downsampling_size"], CultureInfo.InvariantCulture); }
			set { this["runtime_parameters/max_downsampling_size"] = value.ToString(CultureInfo.InvariantCulture); RaisePropertyChanged("MaxDownSamplingSize"); }
		}

		/// <summary>
		/// adaptive downsampling [0 - 1]
		/// </summary>
		[ParameterType(100, "%", "[0,1]")]
		public double AdaptiveDownsampling
		{
			// The value is stored as invariant-culture text such as "0.25", so parsing does not
			// depend on the machine's locale.
			get { return double.Parse(this["training_parameters/adaptive_downsampling"], CultureInfo.InvariantCulture); }
			set { this["training_parameters/adaptive_downsampling"] = value.ToString(CultureInfo.InvariantCulture); RaisePropertyChanged("AdaptiveDownsampling"); }
		}

		/// <summary>
		/// adaptive downsampling mode
		/// </summary>
		public AdaptiveDownsamplingMode AdaptiveDownsamplingMode
		{
			// Only the exact values 0 and 1 map to Off and On. Anything else, such as 0.3, reads
			// as Auto.
			get
			{
				if (AdaptiveDownsampling == 0) return AdaptiveDownsamplingMode.None;
				else if (AdaptiveDownsampling == 1) return AdaptiveDownsamplingMode.Manual;
				else return AdaptiveDownsamplingMode.Auto;
			}
			// Setting Auto writes nothing and keeps the current fraction. It reads back as Auto
			// only if that fraction is already strictly between 0 and 1.
			set
			{
				if (value == AdaptiveDownsamplingMode.None) AdaptiveDownsampling = 0.0;
				else if (value == AdaptiveDownsamplingMode.Manual) AdaptiveDownsampling = 1.0;
			}
		}

		/// <summary>
		/// trained adaptive downsampling [0 - 1]
		/// </summary>
		public double TrainedAdaptiveDownsampling
		{
			// This is read from runtime_parameters rather than training_parameters, and it has no
			// setter.
			get { return double.Parse(this["runtime_parameters/adaptive_downsampling"], CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// region threshold dictionary for defects
		/// </summary>
		public IReadOnlyDictionary<string, double> RegionThresholds
		{
			get
			{
				// An empty stored map is replaced by the default {defect: 0.5}, which is written
				// and saved before it is returned. So this getter can persist data and signal a
				// change.
				var result = Converter.ToReadOnlyDictionaryStringDouble(this["post_process_parameters/red/region_thresholds"]);
				if (result.Count > 0) return result;
				else
				{
					var thresholds = new Dictionary<string, double>
					{
						{ "defect", 0.5 }
					};
					this["post_process_parameters/red/region_thresholds"] = Converter.ToJson(thresholds);
					tool.Database.Update();
					return Converter.ToReadOnlyDictionaryStringDouble(this["post_process_parameters/red/region_thresholds"]);
				}
			}
			set
			{
				// The old thresholds are snapshotted before the write. The cast expects the getter
				// to hand back a ReadOnlyDictionary.
				var regionThresholdsDictionaryCopy = new Dictionary<string, double>(RegionThresholds as System.Collections.ObjectModel.ReadOnlyDictionary<string, double>);

				this["post_process_parameters/red/region_thresholds"] = Converter.ToJson(value);

				// turn off AutoThreshold on manually changing Threshold values
				bool contentChanged = false;
				// Only keys present both before and after are compared. For example, {defect: 0.5}
				// to {defect: 0.6} turns auto threshold off, but only adding or removing a key
				// does not.
				foreach (var kvp in regionThresholdsDictionaryCopy)
				{
					if (RegionThresholds.ContainsKey(kvp.Key))
					{
						if (RegionThresholds.FirstOrDefault(r => r.Key == kvp.Key).Value != kvp.Value)
						{
							contentChanged = true;
							break;
						}
					}
				}
				if (contentChanged)
				{
					AutoThresholdOn = false;
				}

				tool.Database.Update();
				RaisePropertyChanged("RegionThresholds");
			}
		}

		/// <summary>
		/// set defect colors
		/// </summary>
		public IReadOnlyDictionary<string, string> ClassColors
		{
			get { return Converter.ToReadOnlyDictionaryStringString(this["post_process_parameters/red/region_colors"]); }
			set { this["post_process_parameters/red/region_colors"] = Converter.ToJson(value); RaisePropertyChanged("ClassColors"); }
		}

		/// <summary>
		/// region filter
		/// </summary>
		[ParameterType(1, "", "")]
		public string RegionFilter
		{
			get { return this["post_process_parameters/red/region_filter"]; }
			// Unlike most setters here, this one saves to the database immediately.
			set { this["post_process_parameters/red/region_filter"] = value; tool.Database.Update(); RaisePropertyChanged("RegionFilter"); }
		}

		/// <summary>
		/// Add very simple features to break down the complexity of defects when showing them in visionpro.
		/// </summary>
		[ParameterType(1, "", "[0,1]")]
		public bool SimpleRegions
		{
			// Only the exact lowercase text "true" reads as set.
			get { return this["post_process_parameters/red/simple_regions"] == "true"; }
			set { this["post_process_parameters/red/simple_regions"] = value ? "true" : "false"; RaisePropertyChanged("SimpleRegions"); }
		}

		/// <summary>
		/// Optimizes processing for large numbers of images per cycle.
		/// </summary>
		[ParameterType(1, "", "[0,1]")]
		public bool OptimizedBatchSizeOn
		{
			// Only a batch size of exactly 8192 reads as on. Switching off always writes 32,
			// whatever size was stored before.
			get { if (int.Parse(this["runtime_parameters/max_batch_size"], CultureInfo.InvariantCulture) == 8192) return true; else return false; }
			set { this["runtime_parameters/max_batch_size"] = value ? "8192" : "32"; RaisePropertyChanged("OptimizedBatchSizeOn"); }
		}

		/// <summary>
		/// Checks if Region Smoothing is applied.
		/// Editing/calling it must be done before training.
		/// </summary>
		[ParameterType(1, "", "[0,1]")]
		public bool RegionSmoothing
		{
			get { return this["post_process_parameters/red/region_smoothing"] == "true"; }
			set { this["post_process_parameters/red/region_smoothing"] = value ? "true" : "false"; RaisePropertyChanged("RegionSmoothing"); }
		}

		/// <summary>
		/// Choose between strict and tolerant mode
		/// </summary>
		[ParameterType(1, "", "")]
		public AutoThresholdMode AutoThresholdMode
		{
			// Parsing ignores case, and the setter always stores the lowercase name.
			get { return (AutoThresholdMode)System.Enum.Parse(typeof(AutoThresholdMode), this["post_process_parameters/red/auto_threshold_mode"], true); }
			set { this["post_process_parameters/red/auto_threshold_mode"] = value.ToString().ToLower(); RaisePropertyChanged("AutoThresholdMode"); }
		}

		/// <summary>
		/// Use automatic calculation of regionThresholds
		/// </summary>
		[ParameterType(1, "", "[0,1]")]
		public bool AutoThresholdOn
		{
			get { return this["post_process_parameters/red/auto_threshold_on"] == "true"; }
			set { this["post_process_parameters/red/auto_threshold_on"] = value ? "true" : "false"; RaisePropertyChanged("AutoThresholdOn"); }
		}
	}
}
