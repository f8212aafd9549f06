/*
 * Reads and writes green-tool thresholds and tag colors from string entries of the inherited
 * indexer. Per-tag thresholds are stored as JSON through Converter, and tag colors as one
 * "tag:color" line per entry. The single Threshold property is a view over the per-tag map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BeldeVia;
using BeldeVia.Data;

namespace BeldeVia.Training
{
	internal class GreenLegacyParameters : ToolParameters, IGreenToolParameters, BeldeVia.IGreenToolParameters
	{
		internal GreenLegacyParameters(Tool tool) : base(tool)
		{
		}

		[ParameterType(100, "%", "[0,1]")]
		public double Threshold
		{
			get 
			{
				// Returns the shared value only when every tag has the same threshold: {a: 0.3, b:
				// 0.3} gives 0.3, while {a: 0.3, b: 0.4} throws. An empty map has zero distinct
				// values and also throws.
				if (TagThresholds.Values.Distinct().Count() == 1)
					return TagThresholds.Values.First();

				throw new InvalidOperationException("The thresholds for each class are set differently. Use IGreenToolParameters.TagThresholds to verify.");
			}
			set 
			{
				// Gives every existing tag the same value through the TagThresholds setter, so the
				// update, the Processing watchdog and the change event run once; no tag is added.
				TagThresholds = TagThresholds.ToDictionary(kvp => kvp.Key, kvp => value);
			}
		}
		public IReadOnlyDictionary<string, double> TagThresholds
		{
			get { return Converter.ToReadOnlyDictionaryStringDouble(this["post_processing/green/tag_thresholds"]); }
			set
			{
				this["post_processing/green/tag_thresholds"] = Converter.ToJson(value);

				tool.Database.Update("", true, true);
				tool.StartWatchDog(null, false, ToolTask.Processing);

				RaisePropertyChanged("TagThresholds");
			}
		}
		public Dictionary<string, string> TagColors
		{
			get
			{
				string[] lines = this["post_processing/green/tag_colors"].Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
				Dictionary<string, string> colors = new Dictionary<string, string>();
				foreach (string line in lines)
				{
					// Only the first two parts are kept, so "a:b:c" yields a→b. A line without a
					// colon throws IndexOutOfRangeException, and a repeated tag throws
					// ArgumentException from Add. A new dictionary is built on each read, so
					// editing it stores nothing.
					string[] parts = line.Split(':');
					colors.Add(parts[0].Trim(), parts[1].Trim());
				}
				return colors;
			}
			set
			{
				StringBuilder builder = new StringBuilder();
				foreach (KeyValuePair<string, string> kvp in value)
				{
					// AppendLine ends each entry with Environment.NewLine, and the getter splits
					// on both "\r\n" and "\n".
					builder.AppendLine(string.Format("{0}:{1}", kvp.Key, kvp.Value));
				}

				this["post_processing/green/tag_colors"] = builder.ToString();
				tool.Database.SignalChanged(null, true);

				RaisePropertyChanged("TagColors");
			}
		}
	}
}
