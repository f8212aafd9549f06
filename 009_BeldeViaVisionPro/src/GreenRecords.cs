namespace BeldeVia.VisionPro
{
    using System.Collections.Generic;
    using System.Linq;
    using Cognex.VisionPro;
    using BeldeVia;
    using BeldeVia.VisionPro.Records;

    /// <summary>
    ///     A record for a tool run.
    /// </summary>
    public class GreenToolRecord : ToolRecord<GreenViewRecord>
    {
        /// <summary>
        /// Kept so that turning the heat map off can restore the plain image as Content.
        /// </summary>
        private readonly ICogImage _originalImage;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GreenToolRecord" /> class.
        /// </summary>
        /// <param name="marking">
        ///     Given marking product is iterated for all <see cref="IView" />s and imageId of
        ///     type <see cref="Image" />. For each view a <see cref="ViewRecord" /> with
        ///     <see cref="Cognex.VisionPro.CogGraphicLabel" /> is added.
        ///     As well for each match a list <see cref="TagRecord" /> is added which will be sorted to the subject of actually
        ///     added Graphics in the GraphicsList.
        /// </param>
        /// <param name="image">The optional image for further processing.</param>
        /// <param name="name">Name of the product.</param>
        /// <param name="createHeatmap">if set to <c>true</c> create the heatmap graphics.</param>
        public GreenToolRecord(IGreenMarking marking, IImage image, string name, bool createHeatmap = true) : this(marking, image, name, new DefaultGreenToolGraphicCreator(), createHeatmap)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="GreenToolRecord" /> class.
        /// </summary>
        /// <param name="marking">
        ///     Given marking product is iterated for all <see cref="IView" />s and imageId of
        ///     type <see cref="Image" />. For each view a <see cref="ViewRecord" /> with
        ///     <see cref="Cognex.VisionPro.CogGraphicLabel" /> is added.
        ///     As well for each match a list <see cref="TagRecord" /> is added which will be sorted to the subject of actually
        ///     added Graphics in the GraphicsList.
        /// </param>
        /// <param name="image">The optional image for further processing.</param>
        /// <param name="name">Name of the product.</param>
        /// <param name="graphicsCreator">The create tool record graphics.</param>
        /// <param name="createHeatmap">if set to <c>true</c> create the heatmap graphics.</param>
        public GreenToolRecord(IGreenMarking marking, IImage image, string name, ICreateGreenToolGraphics graphicsCreator, bool createHeatmap = true) : base(image, name)
        {
            foreach (var view in marking.Views)
            {
                var viewRecord = new GreenViewRecord(view, graphicsCreator);
                SubRecords.Add(viewRecord);
            }

            // The heat-map setup runs only when an image is given and its Bitmap is non-null. For
            // a VisionPro Image, reading Bitmap converts the whole image.
            if (image != null && image.Bitmap != null)
            {
                var internalImage = image as Image;
                // A VisionPro Image reuses its internal image. Any other IImage is rebuilt from
                // its Bitmap as planar colour, grey ones included.
                _originalImage = internalImage != null ? internalImage.InternalImage : new CogImage24PlanarColor(image.Bitmap);
                // Keyed by Pose, so two views with equal poses make ToDictionary throw
                // ArgumentException.
                var heatmaps = marking.Views.ToDictionary(v => v.Pose, v => v.HeatMap);
                if (createHeatmap && heatmaps.Count > 0)
                {
                    HeatMapImage = graphicsCreator.ApplyHeatMapToImage(_originalImage, heatmaps);
                    if (HeatMapImage != null)
                    {
                        // The heat map takes the original's coordinate spaces and transform, so
                        // root-space graphics line up on it exactly as on the original.
                        HeatMapImage.CoordinateSpaceTree = _originalImage.CoordinateSpaceTree;
                        HeatMapImage.PixelFromRootTransform = _originalImage.PixelFromRootTransform;
                        // When a heat map exists, it is what the record shows by default.
                        Content = HeatMapImage;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an enumeration of all view records within the tool record
        /// </summary>
        public override IEnumerable<GreenViewRecord> Views => SubRecords.OfType<GreenViewRecord>();

        /// <summary>
        ///     Gets the heat map image.
        /// </summary>
        /// <value>
        ///     The heat map image.
        /// </value>
        public ICogImage HeatMapImage { get; }

        /// <summary>
        /// Determines whether this instance has a heat map.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance has heat map; otherwise, <c>false</c>.
        /// </returns>
        public bool HasHeatMap()
        {
            return HeatMapImage != null;
        }

        /// <summary>
        /// Determines whether the head map is visible.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is heat map visible; otherwise, <c>false</c>.
        /// </returns>
        public bool IsHeatMapVisible()
        {
            // True only while Content is this same heat-map instance; interface == compares
            // references.
            return HasHeatMap() && Content == HeatMapImage;
        }

        /// <summary>
        /// Sets the visibility of the heat map.
        /// </summary>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public void SetHeatMapGraphicsVisibility(bool visible)
        {
            // Hiding the heat map, or having none, falls back to the original image. With no input
            // image that fallback is null.
            Content = visible && HasHeatMap() ? HeatMapImage : _originalImage;
        }

        public void SetTagGraphicsVisibility(bool visible)
        {
            foreach (var view in Views)
            {
                view.SetTagGraphicsVisibility(visible);
            }
        }

        /// <summary>
        /// Tags follow the record-wide visibility, which replaces any best-tag or threshold display
        /// mode.
        /// </summary>
        public override void SetGraphicVisibilityForSelfAndSubRecords(bool visible)
        {
            base.SetGraphicVisibilityForSelfAndSubRecords(visible);
            SetTagGraphicsVisibility(visible);
        }
    }

    /// <summary>
    /// A record object which will be created for each Green view
    /// </summary>
    public class GreenViewRecord : ViewRecord
    {
        /// <summary>
        /// the default tag position
        /// </summary>
        public static readonly Point DefaultTagPosition;

        /// <summary>
        ///     The create tool record graphics.
        /// </summary>
        private readonly ICreateGreenToolGraphics _graphicsCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="GreenViewRecord" /> class.
        /// </summary>
        /// <param name="view">
        /// The view to create the record with.
        /// </param>
        /// <param name="graphicsCreator">The create tool record graphics.</param>
        public GreenViewRecord(IGreenView view, ICreateGreenToolGraphics graphicsCreator)
            : base(view, Cognex.VisionPro.CogColorConstants.Green)
        {
            Annotation = "GreenView";
            _graphicsCreator = graphicsCreator;

            // Without a best tag, Score stays 0 and BestTag stays null.
            var bestTag = view.BestTag;
            if (bestTag != null)
            {
                Score = bestTag.Score;
                BestTag = bestTag.Name;
            }

            // Null entries in view.Tags are skipped, so Tags can be shorter than the view's list.
            foreach (var tagResult in view.Tags)
            {
                if (tagResult != null)
                {
                    SubRecords.Add(new TagRecord(tagResult, view, graphicsCreator));
                }
            }

            // A new record starts in best-tag mode.
            ShowBestTag();
        }

        public IEnumerable<TagRecord> Tags => SubRecords.OfType<TagRecord>();

        /// <summary>
        /// Re-sorted on every read. The sort is stable, so tags with equal scores keep their
        /// insertion order.
        /// </summary>
        public IEnumerable<TagRecord> OrderedTags { get { return Tags.OrderByDescending(tag => tag.Score); } }

        /// <summary>
        /// Gets the Score for the BestTag.
        /// </summary>
        public double Score { get; }

        /// <summary>
        /// Gets the label for the BestTag.
        /// </summary>
        public string BestTag { get; }

        /// <summary>
        /// DisplayMode and LastThreshold record the last display call. Only
        /// ShowAllTagsAboveThreshold updates LastThreshold.
        /// </summary>
        public TagDisplayMode DisplayMode { get; private set; }

        public double LastThreshold { get; private set; }

        /// <summary>
        /// Sets the visibility of the <see cref="GreenToolRecord"/>'s BestTag graphics to true and all other graphics to false.
        /// Tag graphics are <see cref="TagRecord"/>, <see cref="CogGraphicColoredLabel"/>, <see cref="CogGraphicColoredLine"/> and <see cref="CogGraphicColoredRectangle"/>
        /// </summary>
        public void ShowBestTag()
        {
            DisplayMode = TagDisplayMode.BestTag;

            // Materialised so the best tag can be removed from the list without disturbing the
            // query. If there are no tags, only DisplayMode changes.
            var tags = OrderedTags.ToList();
            if (tags.Any())
            {
                // handle best tag -> visible
                var bestTag = tags.First();
                // This mode sets visibility directly and assigns no offsets, unlike the threshold
                // and show-all modes.
                bestTag.SetGraphicVisibility(true);
                tags.Remove(bestTag);

                // handle all other tags -> hidden
                foreach (var t in tags)
                {
                    t.SetGraphicVisibility(false);
                }
            }
        }

        /// <summary>
        /// Sets the visibility of the <see cref="GreenToolRecord"/>'s graphics for all <see cref="TagRecord"/>s with a score above or equal to the given threshold to true and all others to false.
        /// Tag graphics are <see cref="TagRecord"/>, <see cref="CogGraphicColoredLabel"/>, <see cref="CogGraphicColoredLine"/> and <see cref="CogGraphicColoredRectangle"/>
        /// </summary>
        /// <param name="threshold">
        /// All <see cref="TagRecord"/>s with scores above or equal to the threshold will bet set visible, the rest not.
        /// </param>
        public void ShowAllTagsAboveThreshold(double threshold)
        {
            DisplayMode = TagDisplayMode.AboveThreshold;
            LastThreshold = threshold;

            // Only shown tags advance the offset, so visible tags get consecutive slots in score
            // order. Example: scores 0.9, 0.7, 0.5 with threshold 0.6 give 0.9 slot 0, 0.7 slot 1,
            // and 0.5 hidden with offset 2. A score exactly equal to the threshold is shown.
            var aboveThresholdCount = 0;
            foreach (var t in OrderedTags)
            {
                var show = t.Score >= threshold;
                _graphicsCreator.SetGraphicVisibilityAndOffset(t, show, aboveThresholdCount);
                if (show)
                {
                    aboveThresholdCount++;
                }
            }
        }

        /// <summary>
        /// Sets the visibility of the <see cref="GreenToolRecord"/>'s tag graphics.
        /// </summary>
        /// <param name="visible">
        /// <value>true</value> shows graphics, <value>false</value> hides graphics.
        /// </param>
        public void SetTagGraphicsVisibility(bool visible)
        {
            DisplayMode = visible ? TagDisplayMode.AllShown : TagDisplayMode.AllHidden;

            // When hiding, i stays 0, so every tag gets offset 0.
            int i = 0;
            foreach (var t in OrderedTags)
            {
                _graphicsCreator.SetGraphicVisibilityAndOffset(t, visible, i);
                if (visible)
                {
                    i++;
                }
            }
        }

        public override void SetGraphicVisibilityForSelfAndSubRecords(bool visible)
        {
            base.SetGraphicVisibilityForSelfAndSubRecords(visible);
            SetTagGraphicsVisibility(visible);
        }

        public enum TagDisplayMode
        {
            BestTag,
            AboveThreshold,
            AllShown,
            AllHidden
        }
    }
}
