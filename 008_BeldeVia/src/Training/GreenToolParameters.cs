/*
 * Gives typed access to green tool parameters that the ToolParameters base holds as strings. The
 * threshold setter pushes a database update and a change signal after writing. Tag colors are
 * stored in a line-based "tag:color" text format, and tag thresholds are stored as JSON.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;

namespace BeldeVia.Training
{
    internal class GreenToolParameters : ToolParameters, IGreenToolParameters
    {
        internal GreenToolParameters(Tool tool)
            : base(tool)
        { }

        #region IGreenToolParameters members

        [ParameterType(100, "%", "[0,1]")]
        public Double Threshold
        {
            get
            {
                return Double.Parse(this["post_processing/green/threshold"], CultureInfo.InvariantCulture);
            }
            set
            {
                this["post_processing/green/threshold"] = value.ToString(CultureInfo.InvariantCulture);
                // After the write, the database is updated and then signalled as changed, and only
                // then does the property notification go out.
                tool.Database.Update("", false, true);
                tool.Database.SignalChanged();
                RaisePropertyChanged("Threshold");
            }
        }

        public IReadOnlyDictionary<string, double> TagThresholds
        {
            get { return BeldeVia.Data.Converter.ToReadOnlyDictionaryStringDouble(this["post_processing/green/tag_thresholds"]); }
            set
            {
                this["post_processing/green/tag_thresholds"] = BeldeVia.Data.Converter.ToJson(value);
                RaisePropertyChanged("TagThresholds");
            }
        }

        public Dictionary<string, string> TagColors
        {
            get
            {
                // Lines may end in "\r\n" or "\n", and blank lines are skipped. Each line is split
                // at every colon and only the first two parts are used, so "a:1:2" maps "a" to
                // "1". A line without a colon throws on kvp[1], and a repeated tag makes Add
                // throw.
                string[] strings = this["processing/green/tag_colors"].Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (string tag_color in strings)
                {
                    string[] kvp = tag_color.Split(new char[] { ':' });
                    dictionary.Add(kvp[0].Trim(), kvp[1].Trim());
                }
                return dictionary;
            }
            set
            {
                // AppendLine writes one "tag:color" line per entry. The getter builds a new
                // dictionary each time, so edits to a returned dictionary are stored only by
                // assigning it back here.
                StringBuilder builder = new StringBuilder();
                foreach (var se in value)
                    builder.AppendLine(string.Format("{0}:{1}", se.Key, se.Value));
                this["processing/green/tag_colors"] = builder.ToString();
                tool.Database.SignalChanged();
                RaisePropertyChanged("TagColors");
            }
        }

        #endregion
    }
}
