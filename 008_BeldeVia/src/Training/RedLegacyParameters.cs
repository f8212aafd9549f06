/*
 * Exposes the red tool's legacy settings as typed properties over string entries of the inherited
 * indexer. Flags are stored as "true"/"false", enums as lowercase names, numbers and intervals as
 * invariant-culture text, and maps as JSON. The network model and centering setters clear views,
 * relabel through UpdateLabels with UpdateAsync and UpdateCurrentView, call SignalChanged(null,
 * true) and raise Status on the tool. Region-threshold and region-filter changes call
 * Database.Update and start a Processing watchdog. Both the interval Threshold and the region
 * thresholds switch AutoThresholdOn off, while capacity, passes, iterations and the plain flags
 * only store and notify.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using BeldeVia;
using BeldeVia.Data;

namespace BeldeVia.Training
{
	internal class RedLegacyParameters : ToolParameters, IRedToolParameters, IRedParameters
	{
		internal RedLegacyParameters(Tool tool) : base(tool)
		{
		}

		/// <summary>
		/// Hides the inherited property to add the view and label reset. Its own change event is
		/// raised before the reset, and SupportsLowPrecision is raised after it.
		/// </summary>
		[ParameterType(1, "", "")]
		public new string NetworkModel
		{
			get { return base.NetworkModel; }
			set
			{
				base.NetworkModel = value;
				RaisePropertyChanged("NetworkModel");

				tool.Database.ClearViews();
				tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

				tool.Database.SignalChanged(null, true);
				tool.RaisePropertyChanged("Status");

				RaisePropertyChanged("SupportsLowPrecision");
			}
		}

		[ParameterType(1, "", "[0, 1]")]
		public bool Centered
		{
			// Only the exact text "true" reads as true; anything else, such as "True", reads as
			// false.
			get { return this["sampling/red/centered"] == "true"; }
			set
			{
				this["sampling/red/centered"] = value ? "true" : "false";

				tool.Database.ClearViews();
				tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

				RaisePropertyChanged("Centered");
				tool.Database.SignalChanged(null, true);
				tool.RaisePropertyChanged("Status");
			}
		}

		[ParameterType(1, "", "[1,3]")]
		public int TrainingPasses
		{
			// Text that is not an integer throws FormatException; the setter writes
			// invariant-culture digits.
			get { return int.Parse(this["training/red/training_passes"]); }
			set
			{
				this["training/red/training_passes"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("TrainingPasses");
			}
		}

		/// <summary>Read from the library as the runtime side does; unknown text throws.</summary>
		public RedMode Mode => (RedMode)Enum.Parse(typeof(RedMode), this["training/mode"], true);

		public Interval Threshold
		{
			// Reads the same invariant-culture interval text that the setter writes.
			get { return Interval.Parse(this["post_processing/red/threshold"], CultureInfo.InvariantCulture); }
			// A manual threshold turns auto thresholding off, as on the runtime side.
			set { this["post_processing/red/threshold"] = value.ToString(CultureInfo.InvariantCulture); AutoThresholdOn = false; RaisePropertyChanged("Threshold"); }
		}

		/// <summary>
		/// Unlike Centered, a capacity change only stores the lowercase name and notifies, leaving
		/// views and labels untouched; the getter ignores case and throws on unknown names.
		/// </summary>
		public RedCapacity Capacity
		{
			get { return (RedCapacity)Enum.Parse(typeof(RedCapacity), this["training/red/capacity"], true); }
			set { this["training/red/capacity"] = value.ToString().ToLower(); RaisePropertyChanged("Capacity"); }
		}

		/// <summary>
		/// Any non-empty stored map is returned as is. An empty one makes the getter store a
		/// default of one region, "defect" at 0.5, call Database.Update, and return the map
		/// re-parsed from the stored JSON, so the default persists after the first read.
		/// </summary>
		public IReadOnlyDictionary<string, double> RegionThresholds
		{
			get
			{
				var thresholds = Converter.ToReadOnlyDictionaryStringDouble(this["post_processing/red/region_thresholds"]);

				if (thresholds.Count > 0)
				{
					return thresholds;
				}

				var defects = new Dictionary<string, double> { {"defect", 0.5 } };

				this["post_processing/red/region_thresholds"] = Converter.ToJson(defects);
				tool.Database.Update("", true, true);

				return Converter.ToReadOnlyDictionaryStringDouble(this["post_processing/red/region_thresholds"]);
			}
			set
			{
				this["post_processing/red/region_thresholds"] = Converter.ToJson(value);
				// Manual region thresholds switch auto thresholding off through its setter, which
				// also raises the AutoThresholdOn change event.
				AutoThresholdOn = false;

				tool.Database.Update("", true, true);
				tool.StartWatchDog(null, false, ToolTask.Processing);

				RaisePropertyChanged("RegionThresholds");
			}
		}
		public IReadOnlyDictionary<string, string> RegionColors
		{
			get { return Converter.ToReadOnlyDictionaryStringString(this["post_processing/red/region_colors"]); }
			set
			{
				this["post_processing/red/region_colors"] = Converter.ToJson(value);

				// Passes every key from Database.List, cast to ViewKey, rather than null, and
				// neither clears views nor relabels.
				tool.Database.SignalChanged(tool.Database.List().Cast<ViewKey>().ToList(), true);

				RaisePropertyChanged("RegionColors");
			}
		}

		[ParameterType(1, "", "[0, 1]")]
		public bool SimpleRegions
		{
			get { return this["post_processing/red/simple_regions"] == "true"; }
			set
			{
				this["post_processing/red/simple_regions"] = value ? "true" : "false";
				RaisePropertyChanged("SimpleRegions");
			}
		}

		[ParameterType(1, "", "[0, 1]")]
		public bool UseBaseline
		{
			get { return this["processing/red/use_baseline"] == "true"; }
			set
			{
				// The flag becomes "true" only if the tool status is ready when asked; otherwise
				// "false" is written even for a true request. When ready, a baseline measurement
				// and a Processing watchdog with an empty key list start first. The change event
				// then waits on tool.Wait() inside a task from Task.Factory.StartNew, so it fires
				// only after that wait ends.
				if (value == true && tool.Status.IsReady)
				{
					this["processing/red/use_baseline"] = "true";

					tool.Database.RedMeasureBaseline(true);
					tool.StartWatchDog(new List<ViewKey>(), false, ToolTask.Processing);

					Task.Factory.StartNew(() =>
					{
						tool.Wait();
						RaisePropertyChanged("UseBaseline");
					});
				}
				else
				{
					this["processing/red/use_baseline"] = "false";
					RaisePropertyChanged("UseBaseline");
				}
			}
		}

		[ParameterType(1, "", "")]
		public string RegionFilter
		{
			get { return this["post_processing/red/region_filter"]; }
			set
			{
				this["post_processing/red/region_filter"] = value;

				tool.Database.Update("", true, true);
				tool.StartWatchDog(null, false, ToolTask.Processing);

				RaisePropertyChanged("RegionFilter");
			}
		}

		[ParameterType(1, "", "[1,10]")]
		public int SamplingIterations
		{
			get
			{
				return int.Parse(this["processing/red/sampling_iterations"]);
			}
			set
			{
				this["processing/red/sampling_iterations"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("SamplingIterations");
			}
		}

		[ParameterType(1, "", "[1, 4]")]
		public AutoThresholdMode AutoThresholdMode
		{
			get { return (AutoThresholdMode)Enum.Parse(typeof(AutoThresholdMode), this["post_processing/red/auto_threshold_mode"], true); }
			set
			{
				// Writes the lowercase member name; the getter parses it ignoring case and throws
				// on names that match no member.
				this["post_processing/red/auto_threshold_mode"] = value.ToString().ToLower();
				RaisePropertyChanged("AutoThresholdMode");
			}
		}

		[ParameterType(1, "", "[0, 1]")]
		public bool AutoThresholdOn
		{
			// Both threshold setters write this flag as false; any stored text other than "true"
			// reads as false.
			get { return this["post_processing/red/auto_threshold_on"] == "true"; }
			set
			{
				this["post_processing/red/auto_threshold_on"] = value ? "true" : "false";
				RaisePropertyChanged("AutoThresholdOn");
			}
		}
	}
}
