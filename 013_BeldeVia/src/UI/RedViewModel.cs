/*
 * Adapts a region view for WPF by keeping two observable lists of RegionModel items, one for
 * detected regions and one for labeled regions. It also provides a lazily built heat-map overlay,
 * a threshold state, and a cached list of known region labels. Update reconciles both lists in
 * place, reusing existing items, then drops the cached overlay and labels and raises change
 * notifications. RegionModel items read back through Parent for the context and threshold.
 */
using BeldeVia.Training;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BeldeVia.Training.UI;
using System.Xml;

namespace BeldeVia.UI
{
    public class RedViewModel : ViewModel
    {
        ImageSource imageSource;
        List<string> knownLabels;

        public ImageSource Overlay
        {
            get
            {
                // The bitmap is fetched once per Update; Update resets the field so the next read
                // picks up the new heat map.
                if (imageSource == null && View.HasHeatMap)
                    imageSource = View.HeatMap.BitmapSource;

                return imageSource;
            }
        }

        public ObservableCollection<RegionModel> Regions { get; private set; }

        public ObservableCollection<RegionModel> LabeledRegions { get; private set; }

        public RedViewModel(DrawingContext context) : base(context)
        {
            Regions = new ObservableCollection<RegionModel>();
            LabeledRegions = new ObservableCollection<RegionModel>();
        }

        new public IRedView View
        {
            get { return base.View as IRedView; }
            set { base.View = value; }
        }

        public IRedLabeledView LabeledView
        {
            get { return View as IRedLabeledView; }
        }

        #region Overrides

        public override void Update()
        {
            Update(false);
            if (IsLabeled)
                Update(true);
            else
                LabeledRegions.Clear();

            // This is cleared after the lists are rebuilt so that Overlay, raised below, reloads
            // from the current view.
            imageSource = null;

            RaisePropertyChanged("LabeledPositive");
            RaisePropertyChanged("Overlay");
            RaisePropertyChanged("Processed");
            RaisePropertyChanged("State");
            knownLabels = null;
            RaisePropertyChanged("KnownLabels");
        }

        private void Update(bool labeled)
        {
            // Existing items keep their positions and get new regions. For 3 items and 5 regions,
            // items 0–2 are reassigned and two new items are appended with Index 3 and 4. For 5
            // items and 2 regions, two are reassigned and the tail is removed.
            var regions = labeled ? LabeledView.LabeledRegions : View.Regions;
            var vRegions = labeled ? LabeledRegions : Regions;

            // Reassigning Region also clears each reused item's selection.
            for (int i = 0; i < Math.Min(vRegions.Count, regions.Count); ++i)
                vRegions[i].Region = regions[i];

            if (vRegions.Count < regions.Count)
            {
                for (int i = vRegions.Count; i < regions.Count; ++i)
                    vRegions.Add(new RegionModel(this) { Region = regions[i], Index = i, IsLabeled = labeled });
            }
            else
                while (vRegions.Count > regions.Count)
                    vRegions.RemoveAt(regions.Count);
        }

        #endregion

        #region View properties

        public string State
        {
            get
            {
                // Scores strictly between the bounds, or equal to either bound, count as
                // intermediate.
                if (View.Score < View.Threshold.Lower)
                    return "negative";

                if (View.Score > View.Threshold.Upper)
                    return "positive";

                return "intermediate";
            }
        }

        public bool LabeledPositive
        {
            get { return LabeledView != null && LabeledView.LabeledRegions.Any(r => r.Name != null); }
        }

        public bool Processed
        {
            // A negative score marks a view that has not been processed yet.
            get { return View.Score >= 0; }
        }

        #endregion

        #region Labels

        public List<string> KnownLabels
        {
            get
            {
                // The list is built at most once per Update; without a tool it stays null.
                if (Context.Tool != null && knownLabels == null)
                {
                    var summary = Context.Tool.Database.Summary("");
                    knownLabels = summary.SelectNodes("/database_summary/region_metrics/region").Cast<XmlElement>().Select(e => e.GetAttribute("name")).ToList();
                }
                return knownLabels;
            }
        }

        #endregion
    }
}
