using System.Collections.Generic;
using System.Xml;

namespace BeldeVia.Training.ToolExtensions
{
    public static partial class ToolExtensions
    {
        /// <summary>
        /// Sets each class threshold from the database summary of the tool's auto-threshold mode:
        /// midway between the highest negative and the lowest positive score, or the highest
        /// negative score when a class has no positives.
        /// </summary>
        private static void SetOptimizedThreshold(IRedTool tool)
        {
            var parameters = tool.ParametersBase as IRedStandardParameters;
            string path = parameters == null ? null : GetSelectSingleNodeName(parameters.AutoThresholdMode);
            XmlNode node = path == null ? null : tool.Database.Summary().SelectSingleNode(path);
            if (node == null)
                return;

            var thresholds = new Dictionary<string, double>();
            foreach (XmlElement child in node.SelectNodes("*[@name]"))
            {
                Interval negatives = Interval.Parse(child.SelectSingleNode("negatives").Attributes["range"].Value);
                Interval positives = Interval.Parse(child.SelectSingleNode("positives").Attributes["range"].Value);
                bool hasPositives = int.Parse(child.SelectSingleNode("positives").Attributes["count"].Value) > 0;
                thresholds[child.Attributes["name"].Value.Trim()] = hasPositives ? (negatives.Upper + positives.Lower) / 2 : negatives.Upper;
            }

            parameters.RegionThresholds = thresholds;
        }
    }
}
