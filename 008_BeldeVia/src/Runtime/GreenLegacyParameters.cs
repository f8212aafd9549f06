/*
 * Adapts the Green tool's per-tag thresholds, held as one JSON map under a single key, to
 * IGreenToolParameters, and offers one Threshold that stands for every tag at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia;
using BeldeVia.Data;

namespace BeldeVia.Runtime
{
    internal class GreenLegacyParameters : ToolParameters, IGreenToolParameters
    {
        internal GreenLegacyParameters(Tool tool) : base(tool)
        {
        }

        [ParameterType(100, "%", "[0,1]")]
        public double Threshold
        {
            get
            {
                // Returns the shared value only when all tags hold the same number; an empty map
                // has no single value and also reaches the throw.
                if (TagThresholds.Values.Distinct().Count() == 1)
                    return TagThresholds.Values.First();
                throw new InvalidOperationException("The thresholds for each class are set differently. Use IGreenToolParameters.TagThresholds to verify.");
            }
            set
            {
                var tagThresholds = TagThresholds.ToDictionary(kvp => kvp.Key, kvp => value);
                TagThresholds = tagThresholds;
            }
        }

        public IReadOnlyDictionary<string, double> TagThresholds
        {
            get { return Converter.ToReadOnlyDictionaryStringDouble(this["post_processing/green/tag_thresholds"]); }
            set { this["post_processing/green/tag_thresholds"] = Converter.ToJson(value); }
        }
    }
}
