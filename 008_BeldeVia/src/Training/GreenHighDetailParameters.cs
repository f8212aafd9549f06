/*
 * Exposes the green tool's high-detail settings as typed properties over the string parameter
 * indexer inherited from ToolParametersHighDetail, converting each value from text on read and
 * back to text on write. Numbers use the invariant culture, flags are stored as the literal text
 * "true" or "false", and the per-class maps are held as JSON strings. Only HeatMapOn raises its
 * own change notification. The other setters rely on what the indexer's setter signals.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using BeldeVia.Data;

namespace BeldeVia.Training
{
    internal class GreenHighDetailParameters : ToolParametersHighDetail, IGreenHighDetailParameters
    {
        public GreenHighDetailParameters(Tool tool)
            : base(tool)
        { }

        #region IGreenHighDetailParameters members

        public float ProbabilityThreshold
        {
            // Parsed with the invariant culture, so a stored "0.5" reads the same whatever the
            // machine's locale is.
            get { return float.Parse(this["post_process_parameters/green/threshold"], CultureInfo.InvariantCulture); }
            set { this["post_process_parameters/green/threshold"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean HeatMapOn
        {
            // Only the exact lowercase text "true" reads as on; "True" or any other text reads as
            // off.
            get { return this["runtime_parameters/heat_map_on"] == "true"; }
            set
            {
                this["runtime_parameters/heat_map_on"] = value ? "true" : "false";
                RaisePropertyChanged("HeatMapOn");
            }
        }

        public IReadOnlyDictionary<string, double> ClassThresholds
        {
            get
            {
                // The map is kept as a JSON string and converted into a read-only dictionary on
                // every read.
                return this["post_process_parameters/green/tag_thresholds"].ToReadOnlyDictionaryStringDouble();
            }
            set
            {
                this["post_process_parameters/green/tag_thresholds"] = value.ToJson();
            }
        }

        public IReadOnlyDictionary<string, double> ClassUncertainties
        {
            get
            {
                return this["post_process_parameters/green/tag_uncertainties"].ToReadOnlyDictionaryStringDouble();
            }
            set
            {
                this["post_process_parameters/green/tag_uncertainties"] = value.ToJson();
            }
        }

        public IReadOnlyDictionary<string, string> ClassColors
        {
            get
            {
                return this["post_process_parameters/green/tag_colors"].ToReadOnlyDictionaryStringString();
            }
            set
            {
                this["post_process_parameters/green/tag_colors"] = value.ToJson();
            }
        }

        [ParameterType(1, "", "")]
        public Size ResizeSize
        {
            get
            {
                // Splitting on both spaces and 'x' with empty entries removed lets "512x512" and
                // "512 x 512" both yield the parts 512 and 512; text with fewer than two parts
                // fails when indexing values[1].
                var values = this["training_parameters/resize_size"].Split(new char[] { ' ', 'x' }, StringSplitOptions.RemoveEmptyEntries);
                return new Size(Int32.Parse(values[0], CultureInfo.InvariantCulture), Int32.Parse(values[1], CultureInfo.InvariantCulture));
            }
            set
            {
                // The current value is read and compared first, so an unchanged size is not
                // written again; this also means a stored value that cannot be parsed makes the
                // setter throw. Width and height are cast to int, so any fractional part is
                // dropped.
                if (this.ResizeSize != value)
                    this["training_parameters/resize_size"] = string.Format(CultureInfo.InvariantCulture, "{0}x{1}", (int)value.Width, (int)value.Height);
            }
        }

        #endregion
    }
}
