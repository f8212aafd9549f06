/*
 * Exposes the red-style anomaly detection settings as typed properties over string entries that
 * the inherited indexer keeps under slash-separated keys. Flags are stored as "true"/"false",
 * enums as lowercase member names and integers as invariant-culture text. Setters that change
 * sampling or training (network model, centering, capacity) follow one order: store the value,
 * call ClearViews, call UpdateLabels with UpdateAsync and UpdateCurrentView, call
 * SignalChanged(null, true), then raise Status on the tool. Threshold and filter setters call
 * Database.Update and start a Processing watchdog instead. The remaining settings only store their
 * value and raise their own change event.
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
	internal class AnomalyDetectionParameters : ToolParameters, IAnomalyDetectionParameters, IRedParameters
	{
		internal AnomalyDetectionParameters(Tool tool) : base(tool)
		{
		}

		/// <summary>
		/// Hides the inherited property so that a model change also resets views and labels. The
		/// property's own change event is raised before the reset, and SupportsLowPrecision is
		/// raised after it.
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
			// Only the exact lowercase text "true" reads as true; any other stored text, including
			// "True", reads as false.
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

		[ParameterType(1, "", "")]
		public RedCapacity Capacity
		{
			// Parses ignoring case, so the lowercase name written by the setter reads back; text
			// that names no RedCapacity member throws.
			get { return (RedCapacity)Enum.Parse(typeof(RedCapacity), this["training/red/capacity"], true); }
			set
			{
				this["training/red/capacity"] = value.ToString().ToLower();

				tool.Database.ClearViews();
				tool.Database.UpdateLabels(UpdateAsync, UpdateCurrentView);

				RaisePropertyChanged("Capacity");
				tool.Database.SignalChanged(null, true);
				tool.RaisePropertyChanged("Status");
			}
		}

		/// <summary>
		/// Read-only here, and parsed with the same case-insensitive rule as Capacity.
		/// </summary>
		public RedMode Mode => (RedMode)Enum.Parse(typeof(RedMode), this["training/mode"], true);

		[ParameterType(1, "", "[1,3]")]
		public int TrainingPasses
		{
			// Text that is not an integer throws FormatException.
			get { return int.Parse(this["training/red/training_passes"]); }
			set
			{
				this["training/red/training_passes"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("TrainingPasses");
			}
		}
		/// <summary>
		/// Reading can write. When the stored JSON parses to an empty map, the getter stores a
		/// default of one region, "deviation" at 0.5, and calls Database.Update. It then returns
		/// the map re-parsed from the stored text, so later reads find the default already saved.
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

				var regions = new Dictionary<string, double> { { "deviation", 0.5 } };

				this["post_processing/red/region_thresholds"] = Converter.ToJson(regions);
				tool.Database.Update("", true, true);

				return Converter.ToReadOnlyDictionaryStringDouble(this["post_processing/red/region_thresholds"]);
			}
			set
			{
				this["post_processing/red/region_thresholds"] = Converter.ToJson(value);
				// A manual region threshold switches auto thresholding off; going through the
				// AutoThresholdOn setter also raises that property's change event.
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

				// Signals every key returned by Database.List, cast to ViewKey, instead of null,
				// and does not clear views or relabel.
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
				// The flag becomes "true" only when the tool status is ready at the moment of the
				// call; a request for true at any other time stores "false". On the ready path,
				// the change event is raised inside a task started by Task.Factory.StartNew after
				// tool.Wait() returns, so listeners hear of it after that wait, not during the
				// setter.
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
				// Stored as the lowercase member name; the getter parses it back ignoring case.
				this["post_processing/red/auto_threshold_mode"] = value.ToString().ToLower();
				RaisePropertyChanged("AutoThresholdMode");
			}
		}

		[ParameterType(1, "", "[0, 1]")]
		public bool AutoThresholdOn
		{
			// The RegionThresholds setter also writes this flag, forcing it to false.
			get { return this["post_processing/red/auto_threshold_on"] == "true"; }
			set
			{
				this["post_processing/red/auto_threshold_on"] = value ? "true" : "false";
				RaisePropertyChanged("AutoThresholdOn");
			}
		}
	}
}
