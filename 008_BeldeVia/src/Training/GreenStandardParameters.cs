/*
 * Exposes a green tool's training and post-processing settings as typed properties over string
 * values that the base indexer stores under slash-separated keys. Each get parses the stored text,
 * and each set formats with the invariant culture. The per-class threshold, uncertainty and color
 * maps are kept as JSON text, and the high-detail interface reaches the same three maps under
 * other names. ProbabilityThreshold is built on TagThresholds, so writing one threshold also runs
 * the per-class steps: a database update, a watchdog start and a change notice. Only some setters
 * raise a property-changed notice; the others just write the value.
 */
namespace BeldeVia.Training
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using Data;

	/// <summary>
	/// Defines the parameters of a green tool for use with the standard features
	/// </summary>
	class GreenStandardParameters : ToolParametersStandard, IGreenStandardParameters, IGreenHighDetailParameters
	{
		public GreenStandardParameters(Tool tool) : base(tool)
		{
		}

		public float ProbabilityThreshold
		{
			get
			{
				// Only answers when every class shares one threshold. If no classes are stored, the
				// threshold the engine gives each new class is read.
				var thresholds = TagThresholds;
				if (thresholds.Count == 0)
					return float.Parse(this["post_process_parameters/green/threshold"], CultureInfo.InvariantCulture);
				// Distinct compares the doubles exactly, so values such as 0.5 and 0.5000001 count
				// as different and lead to the exception below.
				if (thresholds.Values.Distinct().Count() == 1)
					return (float)thresholds.Values.First();

				throw new BeldeVia.InvalidOperationException("The thresholds for each class are set differently. Use IGreenStandardParameters.TagThresholds to verify.");
			}
			set
			{
				// Writes the threshold the engine gives each new class, then overwrites the threshold
				// of every class already listed and adds none. The latter goes through TagThresholds,
				// so the same persistence steps run.
				this["post_process_parameters/green/threshold"] = value.ToString(CultureInfo.InvariantCulture);
				// Each listed class gets the new value widened to double; for example, {a: 0.3, b:
				// 0.7} with value 0.5 becomes {a: 0.5, b: 0.5}.
				var d = TagThresholds.ToDictionary(kvp => kvp.Key, kvp => (double)value);
				// With no classes, the early return skips the database update, watchdog start and
				// change notice in the TagThresholds setter.
				if (d.Count == 0)
					return;
				TagThresholds = d;
			}
		}

		[ParameterType(1, description: "", range: "[0,1]")]
		public bool HeatMapOn
		{
			// Only the exact lowercase text "true" reads as on; any other stored text reads as
			// off.
			get { return this["training_parameters/heat_map_on"] == "true"; }
			set
			{
				this["training_parameters/heat_map_on"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(HeatMapOn));
			}
		}

		public IReadOnlyDictionary<string, double> TagThresholds
		{
			// The stored JSON is parsed again on every read.
			get { return this["post_process_parameters/green/tag_thresholds"].ToReadOnlyDictionaryStringDouble(); }
			set
			{
				// The JSON is stored before the database update and the watchdog start run.
				this["post_process_parameters/green/tag_thresholds"] = value.ToJson();
				tool.Database.Update("");
				tool.StartWatchDog();
				RaisePropertyChanged(nameof(TagThresholds));
			}
		}

		// The high-detail names of the three tag maps.
		IReadOnlyDictionary<string, double> IGreenHighDetailParameters.ClassThresholds { get => TagThresholds; set => TagThresholds = value; }

		IReadOnlyDictionary<string, double> IGreenHighDetailParameters.ClassUncertainties { get => TagUncertainties; set => TagUncertainties = value; }

		IReadOnlyDictionary<string, string> IGreenHighDetailParameters.ClassColors { get => TagColors; set => TagColors = value; }

		public IReadOnlyDictionary<string, double> TagUncertainties
		{
			get { return this["post_process_parameters/green/tag_uncertainties"].ToReadOnlyDictionaryStringDouble(); }
			set { this["post_process_parameters/green/tag_uncertainties"] = value.ToJson(); }
		}

		public IReadOnlyDictionary<string, string> TagColors
		{
			get { return this["post_process_parameters/green/tag_colors"].ToReadOnlyDictionaryStringString(); }
			set { this["post_process_parameters/green/tag_colors"] = value.ToJson(); }
		}

		public Size MaxBufferSize
		{
			get
			{
				// Splitting on spaces and 'x' with empty pieces dropped accepts both "640x480" and
				// "640 x 480", giving width first and height second; fewer than two pieces makes
				// the indexing throw.
				var sizestr = this["training_parameters/max_buffer_size"].Split(new[] { ' ', 'x' }, StringSplitOptions.RemoveEmptyEntries);
				return new Size(int.Parse(sizestr[0], CultureInfo.InvariantCulture), int.Parse(sizestr[1], CultureInfo.InvariantCulture));
			}
		}

		[ParameterType(1, description: "", range: "")]
		public Size ResizeSize
		{
			get
			{
				var sizestr = this["training_parameters/resize_size"].Split(new[] { ' ', 'x' }, StringSplitOptions.RemoveEmptyEntries);
				return new Size(int.Parse(sizestr[0], CultureInfo.InvariantCulture), int.Parse(sizestr[1], CultureInfo.InvariantCulture));
			}
			set
			{
				// The comparison parses the stored size first, so an unchanged size writes nothing
				// and raises no notice; the int casts drop fractions, so a width of 640.7 is
				// stored as 640.
				if (ResizeSize != value)
				{
					this["training_parameters/resize_size"] = string.Format(CultureInfo.InvariantCulture, "{0}x{1}", (int)value.Width, (int)value.Height);
					RaisePropertyChanged(nameof(ResizeSize));
				}
			}
		}

		[ParameterType(1, description: "", range: "[0,1]")]
		public bool IsResizeManualMode
		{
			// Any stored mode other than "manual" reads as automatic.
			get { return this["training_parameters/resize_mode"] == "manual"; }
			set { this["training_parameters/resize_mode"] = value ? "manual" : "auto"; }
		}

		[ParameterType(1, description: "", range: "[0,1]")]
		public bool OutlierOn
		{
			get { return this["training_parameters/outlier_check_on"] == "true"; }
			set { this["training_parameters/outlier_check_on"] = value ? "true" : "false"; }
		}

		public OutlierStrategy OutlierStrategy
		{
			// Parsing ignores case, which matches the setter writing the member name in lowercase.
			get { return (OutlierStrategy)Enum.Parse(typeof(OutlierStrategy), this["training_parameters/outlier_check_strategy"], true); }
			set { this["training_parameters/outlier_check_strategy"] = value.ToString().ToLower(); }
		}

	}
}
