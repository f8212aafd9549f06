/*
 * Adds the Red-specific step run after processing: when auto thresholding is on, it reads an
 * optimized threshold from the database summary and writes it as the region threshold. It keeps a
 * typed IRedTool to reach the red parameters, the database and StatsSelected, which the base ITool
 * lacks.
 */
using System.Collections.Generic;
using System.Globalization;
using BeldeVia.Data;

namespace BeldeVia.Training.Trainers
{
    public class RedProductVariantTrainer : ProductVariantTrainer, IRedProductVariantTrainer
    {
        private IRedTool Tool;
        /// <summary>
        /// These private members share names with the base class's protected ones and take
        /// precedence inside this class.
        /// </summary>
        private IRedProductVariantParameters Parameters => Tool.ParametersBase as IRedProductVariantParameters;
        private IRedDatabase Database => Tool.Database;

        public RedProductVariantTrainer(IRedTool tool) : base(tool)
        {
            Tool = tool;
        }

        protected override void PostProcess()
        {
            var autoThresholdOn = Parameters.AutoThresholdOn;
            var mode = Parameters.AutoThresholdMode;
            if (!autoThresholdOn)
                return;
            // The mode picks a statistics index from 0 to 3 and, below, the matching summary path;
            // UntrainedRegions gives 3 and database_summary/untrained/regions.
            switch (mode)
            {
                case AutoThresholdMode.Views:
                    Tool.StatsSelected = 0;
                    break;
                case AutoThresholdMode.UntrainedViews:
                    Tool.StatsSelected = 1;
                    break;
                case AutoThresholdMode.Regions:
                    Tool.StatsSelected = 2;
                    break;
                case AutoThresholdMode.UntrainedRegions:
                    Tool.StatsSelected = 3;
                    break;
            }
            string xpath = null;
            switch (mode)
            {
                case AutoThresholdMode.Views:
                    xpath = "database_summary/all/views";
                    break;
                case AutoThresholdMode.UntrainedViews:
                    xpath = "database_summary/untrained/views";
                    break;
                case AutoThresholdMode.Regions:
                    xpath = "database_summary/all/regions";
                    break;
                case AutoThresholdMode.UntrainedRegions:
                    xpath = "database_summary/untrained/regions";
                    break;
            }
            var node = Database.Summary("").SelectSingleNode(xpath).FirstChild?.Attributes["optimized_threshold"];
            if (node == null)
                return;
            var threshold = float.Parse(node.Value, CultureInfo.InvariantCulture);
            // A negative value leaves the current thresholds unchanged.
            if (threshold < 0)
                return;
            Parameters.RegionThresholds = new Dictionary<string, double>() { { "defect", (double)threshold } };
            // Set after RegionThresholds so auto thresholding stays on for the next run even if
            // writing thresholds cleared it.
            Parameters.AutoThresholdOn = true;
            Tool.Wait(ToolTask.Processing);
        }
    }
}
