/*
 * Captures which graphics of a red tool record are hidden, for each view and for the heat map, in
 * a form that Newtonsoft.Json can store. ApplyConfiguration later reapplies that state to a
 * record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cognex.VisionPro;
using Newtonsoft.Json;
using BeldeVia.Local;

namespace BeldeVia.VisionPro.Records
{
    public class RedToolRecordConfiguration
    {
        /// <summary>
        /// The flags are stored as Hidden, so the default value false means shown.
        /// </summary>
        private struct RedViewConfiguration
        {
            public bool DefectRegionsHidden;
            public bool RegionOfInterestHidden;
        }

        public RedToolRecordConfiguration(RedToolRecord record)
        {
            Views = new List<RedViewConfiguration>();
            foreach (RedViewRecord view in record.Views)
            {
                // Defects count as hidden only when there is at least one defect region and none
                // of them is visible; a view with no defect regions records them as shown.
                RedViewConfiguration conf = new RedViewConfiguration
                {
                    RegionOfInterestHidden = !view.GraphicsVisible,
                    DefectRegionsHidden = view.DefectRegions.Any() && view.DefectRegions.All(defect => !defect.GraphicsVisible)
                };
                Views.Add(conf);
            }

            HeatmapHidden = !record.IsHeatMapVisible();
        }

        [JsonConstructor]
        private RedToolRecordConfiguration()
        {
        }

        public void ApplyConfiguration(RedToolRecord toolRecord, ICogRecord rootRecord)
        {
            List<RedViewRecord> viewRecords = toolRecord.Views.ToList();
            // Views are paired by index up to the shorter list, so 3 saved entries against 2
            // records restore only 2.
            for (int i = 0, k = Math.Min(viewRecords.Count, Views.Count); i < k; i++)
            {
                RedViewConfiguration viewConf = Views[i];
                viewRecords[i].SetGraphicVisibility(!viewConf.RegionOfInterestHidden);
                viewRecords[i].SetDefectOutlineGraphicsVisibility(!viewConf.DefectRegionsHidden);
            }

            toolRecord.SetHeatMapGraphicsVisibility(!HeatmapHidden);
            // The root record takes the tool record's content only when the heat map is shown.
            if (!HeatmapHidden)
            {
                rootRecord.Content = toolRecord.Content;
            }
        }

        [JsonProperty]
        private IList<RedViewConfiguration> Views { get; set; }

        [JsonProperty]
        private bool HeatmapHidden { get; set; }
    }
}
