using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Globalization;

namespace BeldeVia.Training.ToolExtensions
{
    /// <summary>
    /// This class is contains helper methods for handling all type of tools (red, blue and green).
    /// </summary>
    public static partial class ToolExtensions
    {
        private const int MinTrainSet = 4;

        private const int MinClassCount = 2;

        private const int MinLabelCheckerViewCount = 5;

        private const int MinFewSampleTrainSet = 1;

        /// <summary>
        /// Does your tool support label checker training?
        /// </summary>
        /// <param name="tool">Tool</param>
        /// <returns>Support label checker dialog or not.</returns>
        public static bool IsSupportLabelChecker(this ITool tool)
        {
            return !tool.Type.IsBlue() && tool.Type != ToolType.AnomalyDetection;
        }

        /// <summary>
        /// Evaluates a space delimited string containing the exported thresholds.
        /// </summary>
        /// <param name="points">A space delimited string containing the exported thresholds.</param>
        /// <returns>List of thresholds.</returns>
        public static List<double> ParseScores(this string points)
        {
            List<double> list = new List<double>();
            string[] array = points.Split(' ');
            foreach (string text in array)
            {
                // Repeated spaces yield empty entries, which are skipped; any other token must
                // parse in invariant culture or double.Parse throws.
                if (text != "")
                {
                    // Invariant culture keeps '.' as the decimal separator whatever the machine
                    // locale is.
                    list.Add(double.Parse(text, CultureInfo.InvariantCulture));
                }
            }

            return list;
        }

        /// <summary>
        /// Get the selected node name
        /// </summary>
        /// <param name="autoThresholdMode">Object granularity that applys the threshold.</param>
        private static string GetSelectSingleNodeName(AutoThresholdMode autoThresholdMode)
        {
            // Any mode not listed leaves the path null.
            string selectSingleNodeName = null;
            switch (autoThresholdMode)
            {
                case AutoThresholdMode.Views:
                    selectSingleNodeName = "database_summary/all/views";
                    break;
                case AutoThresholdMode.UntrainedViews:
                    selectSingleNodeName = "database_summary/untrained/views";
                    break;
                case AutoThresholdMode.Regions:
                    selectSingleNodeName = "database_summary/all/regions";
                    break;
                case AutoThresholdMode.UntrainedRegions:
                    selectSingleNodeName = "database_summary/untrained/regions";
                    break;
            }

            return selectSingleNodeName;
        }

        /// <summary>
        /// Set the threshold for Anomaly Detection tool
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="tool"></param>
        private static void SetAnomalyDetectionOptimizedThreshold(IAnomalyDetectionParameters parameters, IRedTool tool)
        {
            XmlNode xmlNode = tool.Database.Summary().SelectSingleNode("database_summary/all/views");
            var dictionary = new Dictionary<string, double>();
            foreach (XmlElement childNode in xmlNode.SelectNodes("*[@name]"))
            {
                string name = childNode.Attributes["name"].Value.Trim();
                Interval negatives = Interval.Parse(childNode.SelectSingleNode("negatives").Attributes["range"].Value);
                Interval.Parse(childNode.SelectSingleNode("positives").Attributes["range"].Value);
                int negativeCount = int.Parse(childNode.SelectSingleNode("negatives").Attributes["count"].Value);
                // A view with no positives gets a threshold from its negative scores alone.
                if (int.Parse(childNode.SelectSingleNode("positives").Attributes["count"].Value) == 0)
                {
                    // With fewer than 20 negatives the upper bound of the negative range is used,
                    // and the loop moves on to the next view.
                    if (negativeCount < 20)
                    {
                        dictionary[name] = negatives.Upper;
                        continue;
                    }

                    List<double> scores = ParseScores(childNode.SelectSingleNode("negatives").InnerText);
                    // Takes the 95th-percentile score by index, assuming the list is sorted
                    // ascending; for example 40 scores give index (int)(40 * 0.95) = 38.
                    double threshold = scores[(int)(scores.Count() * 0.95)];
                    dictionary[name] = threshold;
                }
                else
                {
                    // When positives exist, the upper bound of the negative range becomes the
                    // threshold.
                    dictionary[name] = negatives.Upper;
                }
            }

            parameters.RegionThresholds = dictionary;
        }

        /// <summary>
        /// Automatically update the threshod value.
        /// </summary>
        /// <param name="tool">Red tool object.</param>
        public static void AutoThreshold(this IRedTool tool)
        {
            if (!tool.Type.IsRed())
            {
                return;
            }

            // Color classifiers and every other red type except anomaly detection take the same
            // path.
            if (tool.Type == ToolType.RedStandard)
            {
                SetOptimizedThreshold(tool);
            }
            else if (tool.Type == ToolType.AnomalyDetection)
            {
                SetAnomalyDetectionOptimizedThreshold(tool.ParametersBase as IAnomalyDetectionParameters, tool);
            }
            else
            {
                SetOptimizedThreshold(tool);
            }
        }

        /// <summary>
        /// Automatically update the threshod value when parameter search train
        /// </summary>
        /// <param name="tool">Red or pixwise tool object.</param>
        public static void ParameterSearchAutoThreshold(this IRedTool tool)
        {
            if (tool.Type != ToolType.RedStandard && tool.Type != ToolType.RedLegacy)
            {
                return;
            }

            SetOptimizedThreshold(tool);
        }

        /// <summary>
        /// Check train set is more than <c>MinTrainSet</c> (4) or not
        /// </summary>
        /// <param name="tool">Red tool object.</param>
        /// <param name="checkTrainclass">Classes that don't have sufficient number of trained views.</param>
        /// <returns>Train set view number is more than <c>MinTrainSet</c> or not</returns>
        public static bool CalculateAndCheckTrainSet(this IRedTool tool, List<string> checkTrainclass = null)
        {
            XmlDocument xmlDocument = tool.Database.Summary();
            bool result = true;
            foreach (XmlElement item in xmlDocument.SelectNodes("//known_classes/class").Cast<XmlElement>())
            {
                string attribute = item.GetAttribute("name");
                // Counts regions labeled with this class; a class name containing a quote changes
                // the filter.
                IReadOnlyList<SortedViewKey> list = tool.Database.List("region![name='" + attribute + "']").ToList();
                int trainedCount = 0;
                foreach (SortedViewKey key in list)
                {
                    ReadOnlyCollection<IRedView> views = tool.Database.GetMarking(key)?.Views;
                    // A region counts only if at least one of its labeled views is marked for
                    // training.
                    if (views == null || !views.OfType<ILabeledView>().Any((ILabeledView view) => view.Train))
                    {
                        continue;
                    }

                    trainedCount++;
                }

                // Fewer than MinTrainSet (4) training regions fails the class; every failing class
                // is still collected, not just the first.
                if (trainedCount < MinTrainSet)
                {
                    result = false;
                    checkTrainclass?.Add(attribute);
                }
            }

            return result;
        }

        /// <summary>
        /// Check number of all tag feature views' is more than <c>MinLabelCheckerViewCount</c> (5) or not.
        /// </summary>
        /// <param name="tool">Green tool</param>
        /// <returns>Number of all tag feature views' is more than <c>MinLabelCheckerViewCount</c> or not</returns>
        public static bool CalculateAndCheckLabeledView(this IGreenTool tool)
        {
            XmlDocument xmlDocument = tool.Database.Summary();
            int labeledCount;
            int labeledTag;
            try
            {
                XmlNodeList xmlNodeList = xmlDocument.SelectSingleNode("database_summary/tags").SelectNodes("tag");
                // Label checking needs at least two labeled classes.
                if (tool.Database.Parameters.LabeledClass.Count < 2)
                {
                    return false;
                }

                labeledCount = 0;
                foreach (XmlNode item in xmlNodeList)
                {
                    labeledTag = int.Parse(item.Attributes["labeled"].Value);
                    if (labeledTag <= 0)
                    {
                        continue;
                    }

                    labeledCount++;

                    // Any tag that has labels but fewer than 5 fails the whole check; tags with no
                    // labels are ignored.
                    if (labeledTag < MinLabelCheckerViewCount)
                    {
                        return false;
                    }
                }
            }
            catch (BeldeVia.Exception)
            {
                return false;
            }

            // At least two tags must carry labels.
            if (labeledCount < 2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check number of all classes views' is more than <c>MinLabelCheckerViewCount</c> (5) or not.
        /// </summary>
        /// <param name="tool">Red tool</param>
        /// <returns>Number of all classes views' is more than <c>MinLabelCheckerViewCount</c> or not</returns>
        public static bool CalculateAndCheckLabeledView(this IRedTool tool)
        {
            IEnumerable<XmlElement> enumerable = tool.Database.Summary().SelectNodes("//known_classes/class").Cast<XmlElement>();
            // An empty class list fails instead of passing by default.
            if (enumerable.Count() == 0)
            {
                return false;
            }

            foreach (XmlElement item in enumerable)
            {
                string attribute = item.GetAttribute("name");
                IReadOnlyList<SortedViewKey> list = tool.Database.List("region![name='" + attribute + "']").ToList();
                if (list.Count < MinLabelCheckerViewCount)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the tags' name of views' count less than <c>MinLabelCheckerViewCount</c> (5)
        /// </summary>
        /// <param name="tool">Green tool</param>
        /// <returns>The tags' name of views' count less than <c>MinLabelCheckerViewCount</c></returns>
        public static IList<string> GetIncompleteTags(this IGreenTool tool)
        {
            IList<string> list = new List<string>();
            XmlDocument xmlDocument = tool.Database.Summary();

            try
            {
                {
                    XmlNodeList xmlNodeList = xmlDocument.SelectSingleNode("database_summary/tags").SelectNodes("tag");
                    foreach (XmlNode item in xmlNodeList)
                    {
                        int labeled = int.Parse(item.Attributes["labeled"].Value);
                        // Tags with zero labels are listed as incomplete here, unlike in
                        // CalculateAndCheckLabeledView.
                        if (labeled < MinLabelCheckerViewCount)
                        {
                            list.Add(item.Attributes["name"].Value);
                        }
                    }

                    return list;
                }
            }
            catch (BeldeVia.Exception)
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Get the classes' name of views' count less than <c>MinLabelCheckerViewCount</c> (5)
        /// </summary>
        /// <param name="tool">Red tool</param>
        /// <returns>The classes' name of views' count less than <c>MinLabelCheckerViewCount</c></returns>
        public static IList<string> GetIncompleteClasses(this IRedTool tool)
        {
            IList<string> list = new List<string>();
            XmlDocument xmlDocument = tool.Database.Summary();
            try
            {
                {
                    IEnumerable<XmlElement> enumerable = xmlDocument.SelectNodes("//known_classes/class").Cast<XmlElement>();
                    foreach (XmlElement item in enumerable)
                    {
                        string attribute = item.GetAttribute("name");
                        IReadOnlyList<SortedViewKey> views = tool.Database.List("region![name='" + attribute + "']").ToList();
                        if (views.Count < MinLabelCheckerViewCount)
                        {
                            list.Add(attribute);
                        }
                    }

                    return list;
                }
            }
            catch (BeldeVia.Exception)
            {
                return new List<string>();
            }
        }
    }
}
