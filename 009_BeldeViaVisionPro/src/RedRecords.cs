namespace BeldeVia.VisionPro
{
    using System.Collections.Generic;
    using System.Linq;
    using Cognex.VisionPro;
    using BeldeVia;
    using BeldeVia.VisionPro.Records;

    /// <summary>
    ///     A record for a Red tool run: one view record per view and, when the graphics creator makes one,
    ///     the heat-map image as the record's content.
    /// </summary>
    public class RedToolRecord : ToolRecord<RedViewRecord>
    {
        /// <summary>
        /// Kept so that turning the heat map off can restore the plain image as Content.
        /// </summary>
        private readonly ICogImage _originalImage;

        public RedToolRecord(IRedMarking marking, IImage image, string name, ICreateRedToolGraphics graphicsCreator, bool createHeatmap = true) : base(image, name)
        {
            // The creator gets the region graphics of every view, keyed by the view they were found in.
            var lookup = new Dictionary<IRedView, IEnumerable<ICogGraphic>>();
            foreach (var view in marking.Views)
            {
                var viewRecord = new RedViewRecord(view, graphicsCreator);
                SubRecords.Add(viewRecord);
                lookup[view] = viewRecord.DefectRegions.Select(region => region.Content as ICogGraphic).ToList();
            }

            _originalImage = Content as ICogImage;
            if (createHeatmap && _originalImage != null)
            {
                HeatMapImage = graphicsCreator.ApplyHeatMapToImage(_originalImage, lookup);
                if (HeatMapImage != null)
                {
                    HeatMapImage.CoordinateSpaceTree = _originalImage.CoordinateSpaceTree;
                    HeatMapImage.PixelFromRootTransform = _originalImage.PixelFromRootTransform;
                    Content = HeatMapImage;
                }
            }
        }

        public override IEnumerable<RedViewRecord> Views => SubRecords.OfType<RedViewRecord>();

        public ICogImage HeatMapImage { get; }

        public bool HasHeatMap()
        {
            return HeatMapImage != null;
        }

        public bool IsHeatMapVisible()
        {
            return HasHeatMap() && Content == HeatMapImage;
        }

        public void SetHeatMapGraphicsVisibility(bool visible)
        {
            Content = visible && HasHeatMap() ? HeatMapImage : _originalImage;
        }
    }

    /// <summary>
    /// A record object which will be created for each Red view: its area and one record per defect region.
    /// </summary>
    public class RedViewRecord : ViewRecord
    {
        public RedViewRecord(IRedView view, ICreateRedToolGraphics graphicsCreator)
            : base(view, Cognex.VisionPro.CogColorConstants.Red)
        {
            Annotation = "RedView";

            foreach (var region in view.Regions)
            {
                SubRecords.Add(new Record(graphicsCreator.CreateRegionGraphic(region, view), region.Name));
            }
        }

        public IEnumerable<Record> DefectRegions => SubRecords.OfType<Record>();

        public void SetDefectOutlineGraphicsVisibility(bool visible)
        {
            foreach (var region in DefectRegions)
            {
                region.SetGraphicVisibility(visible);
            }
        }
    }
}
