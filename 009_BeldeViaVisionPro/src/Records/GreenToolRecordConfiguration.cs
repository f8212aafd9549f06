using System;
using System.Collections.Generic;
using System.Linq;
using Cognex.VisionPro;
using Newtonsoft.Json;

namespace BeldeVia.VisionPro.Records
{
    /// <summary>
    /// Captures how the views of a green tool record show their region and tags (the last display call of
    /// each view) and whether the heat map is hidden, so the same display can be restored later; it is
    /// serialized with Json.NET through the private properties marked JsonProperty.
    /// </summary>
    public class GreenToolRecordConfiguration
    {
        private struct GreenViewConfiguration
        {
            public bool RegionOfInterestHidden;
            public GreenViewRecord.TagDisplayMode DisplayMode;
            public double Threshold;
        }

        public GreenToolRecordConfiguration(GreenToolRecord record)
        {
            Views = record.Views.Select(view => new GreenViewConfiguration
            {
                RegionOfInterestHidden = !view.GraphicsVisible,
                DisplayMode = view.DisplayMode,
                Threshold = view.LastThreshold
            }).ToList();
            HeatmapHidden = !record.IsHeatMapVisible();
        }

        [JsonConstructor]
        private GreenToolRecordConfiguration()
        {
        }

        public void ApplyConfiguration(GreenToolRecord toolRecord, ICogRecord rootRecord)
        {
            List<GreenViewRecord> viewRecords = toolRecord.Views.ToList();
            // Pairs views by index like the red configuration; extra views keep their display.
            for (int i = 0, k = Math.Min(viewRecords.Count, Views.Count); i < k; i++)
            {
                GreenViewConfiguration viewConf = Views[i];
                viewRecords[i].SetGraphicVisibility(!viewConf.RegionOfInterestHidden);
                switch (viewConf.DisplayMode)
                {
                    case GreenViewRecord.TagDisplayMode.BestTag:
                        viewRecords[i].ShowBestTag();
                        break;
                    case GreenViewRecord.TagDisplayMode.AboveThreshold:
                        viewRecords[i].ShowAllTagsAboveThreshold(viewConf.Threshold);
                        break;
                    default:
                        viewRecords[i].SetTagGraphicsVisibility(viewConf.DisplayMode == GreenViewRecord.TagDisplayMode.AllShown);
                        break;
                }
            }

            toolRecord.SetHeatMapGraphicsVisibility(!HeatmapHidden);
            if (!HeatmapHidden)
            {
                rootRecord.Content = toolRecord.Content;
            }
        }

        [JsonProperty]
        private IList<GreenViewConfiguration> Views { get; set; }

        [JsonProperty]
        private bool HeatmapHidden { get; set; }
    }
}
