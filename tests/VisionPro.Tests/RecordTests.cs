/*
 * Exercises the tool records built from the sample blue, green and red markings: which graphics
 * each one draws, and how visibility switches change its content. It also checks that a
 * RecordConfiguration saved as JSON restores those switches onto freshly built records. Small
 * factory methods build each record, so the JSON test can build the same tree twice: one copy is
 * changed and serialized, and the other receives the settings. A nested ICreateRedToolGraphics
 * implementation keeps the view-to-graphics lookup that the red record hands it, so a test can
 * compare it with the region graphics.
 */
using System.Collections.Generic;
using System.Linq;
using Cognex.VisionPro;
using BeldeVia.VisionPro.Records;
using Newtonsoft.Json;
using Xunit;
using Record = BeldeVia.VisionPro.Records.Record;

namespace BeldeVia.VisionPro.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// Three-plane 4x3 image served as the green view's heat map; it matches the green view's
        /// 4x3 size, so the blend can be checked pixel by pixel.
        /// </summary>
        private static readonly Image Heat = new Image(Samples.Image(3, 8, 4, 3));

        private static BlueToolRecord BlueRecord() => new BlueToolRecord(Samples.Marking<IBlueMarking>(Samples.Blue), new Image(Samples.Image(1, 8, 120, 110)), "Blue");

        private static GreenToolRecord GreenRecord(Image image) => new GreenToolRecord(Samples.Marking<IGreenMarking>(Samples.Green, id => Heat), image, "Green");

        private static RedToolRecord RedRecord(Image image, RegionOutlines creator) => new RedToolRecord(Samples.Marking<IRedMarking>(Samples.Red), image, "Red", creator);

        [Fact]
        public void BlueRecordDrawsTheViewAreaFeaturesAndMatches()
        {
            var record = BlueRecord();
            var view = Assert.Single(record.Views);
            // The view polygon is the view's 100x80 size placed at its pose offset (10, 20).
            Assert.Equal(new[] { (10.0, 20.0), (110.0, 20.0), (110.0, 100.0), (10.0, 100.0) }, ((CogPolygon)view.Content).Vertices);
            Assert.Equal(new[] { "a", "b" }, view.Features.Select(f => f.Annotation));
            var box = (CogRectangle)view.Features.First().Content;
            // Feature a's 8x6 box is centred at (30, 40), so it starts at (30 - 4, 40 - 3) = (26,
            // 37).
            Assert.Equal((26.0, 37.0, 8.0, 6.0, CogColorConstants.Blue), (box.X, box.Y, box.Width, box.Height, box.Color));
            var model = Assert.Single(view.Models);
            var around = (CogRectangle)model.Content;
            // The model box spans both 8x6 feature boxes, centred at (30, 40) and (50, 44): x runs
            // from 26 to 54 and y from 37 to 47.
            Assert.Equal(("ab", 26.0, 37.0, 28.0, 10.0), (model.Annotation, around.X, around.Y, around.Width, around.Height));

            // Hiding features drops each feature's graphic but leaves the model's graphic in
            // place.
            record.SetFeatureGraphicsVisibility(false);
            Assert.All(view.Features, f => Assert.Null(f.Content));
            Assert.NotNull(model.Content);
        }

        [Fact]
        public void GreenRecordShowsTheBestTagAndBlendsTheHeatMapAtTheViewPose()
        {
            var image = new Image(Samples.Image(1, 8, 12, 10));
            var record = GreenRecord(image);
            var view = Assert.Single(record.Views);
            // All three tags have threshold 0.5, so only good (0.7) passes, while bad (0.2) and
            // odd (0.4) stay hidden.
            Assert.Equal(("good", 0.7), (view.BestTag, view.Score));
            Assert.Equal(new[] { "good" }, view.Tags.Where(t => t.GraphicsVisible).Select(t => t.Annotation));

            // The view (and its 4x3 heat map) sits at (5, 5): image pixel (6, 7) shows heat-map pixel (1, 2).
            Assert.True(record.IsHeatMapVisible());
            // Pixels lays planes end to end, so blended channel c starts at c * 120 (12 x 10) and
            // heat-map channel c starts at c * 12 (4 x 3).
            byte[] blended = Samples.Pixels(record.HeatMapImage), grey = Samples.Pixels(image.InternalImage), heat = Samples.Pixels(Heat.InternalImage);
            for (int c = 0; c < 3; c++)
            {
                // The expected byte is the rounded-up mean of the grey and heat bytes; for
                // example, 10 and 13 give (10 + 13 + 1) / 2 = 12.
                Assert.Equal((grey[7 * 12 + 6] + heat[c * 12 + 2 * 4 + 1] + 1) / 2, blended[c * 120 + 7 * 12 + 6]);
                // Pixel (0, 0) lies outside the heat map's area (x 5 to 8, y 5 to 7), so every
                // channel keeps the grey value.
                Assert.Equal(grey[0], blended[c * 120]);
            }

            view.ShowAllTagsAboveThreshold(0.3);
            // At 0.3, good (0.7) and odd (0.4) show in that order, and their labels stack down
            // from the view's y of 5 in steps of 20.
            Assert.Equal(new[] { ("good", 5.0), ("odd", 25.0) }, view.OrderedTags.Where(t => t.GraphicsVisible).Select(t => (t.Annotation, ((CogGraphicLabel)t.Content).Y)));
            record.SetHeatMapGraphicsVisibility(false);
            // With the heat map off, the record's content is the original grey image itself, not a
            // copy.
            Assert.Same(image.InternalImage, record.Content);
        }

        [Fact]
        public void RedRecordHoldsTheDefectRegionsAndSwitchesTheHeatMap()
        {
            var image = new Image(Samples.Image(1, 8, 64, 48));
            var creator = new RegionOutlines();
            var record = RedRecord(image, creator);
            var view = Assert.Single(record.Views);
            var region = Assert.Single(view.DefectRegions);
            Assert.Equal(("RedView", "scratch"), (view.Annotation, region.Annotation));
            // The lookup given to ApplyHeatMapToImage holds the one red view, mapped to the
            // region's own graphic.
            Assert.Same(region.Content, Assert.Single(Assert.Single(creator.Lookup).Value));
            Assert.True(record.IsHeatMapVisible());

            record.SetHeatMapGraphicsVisibility(false);
            view.SetDefectOutlineGraphicsVisibility(false);
            Assert.Same(image.InternalImage, record.Content);
            // Hiding the outlines clears the region's graphic.
            Assert.Null(region.Content);
        }

        [Fact]
        public void RecordConfigurationSavedAsJsonRestoresWhatWasShown()
        {
            // Builds the tree fresh on each call, so the saved settings are applied to records
            // that never had them changed.
            Record Root()
            {
                var root = new Record(null, "root");
                root.SubRecords.Add(BlueRecord());
                root.SubRecords.Add(GreenRecord(new Image(Samples.Image(1, 8, 12, 10))));
                root.SubRecords.Add(RedRecord(new Image(Samples.Image(1, 8, 64, 48)), new RegionOutlines()));
                return root;
            }

            var shown = Root();
            ((BlueToolRecord)shown.SubRecords[0]).SetModelGraphicsVisibility(false);
            ((GreenToolRecord)shown.SubRecords[1]).Views.Single().ShowAllTagsAboveThreshold(0.3);
            ((GreenToolRecord)shown.SubRecords[1]).SetHeatMapGraphicsVisibility(false);
            ((RedToolRecord)shown.SubRecords[2]).Views.Single().SetGraphicVisibility(false);
            // Only the configuration is serialized, not the records or their images.
            var json = JsonConvert.SerializeObject(new RecordConfiguration(shown));

            var root2 = Root();
            JsonConvert.DeserializeObject<RecordConfiguration>(json).ApplyRecordConfiguration(root2);
            var blue = ((BlueToolRecord)root2.SubRecords[0]).Views.Single();
            var green = (GreenToolRecord)root2.SubRecords[1];
            var red = (RedToolRecord)root2.SubRecords[2];
            Assert.Equal((false, true), (blue.Models.Single().GraphicsVisible, blue.Features.All(f => f.GraphicsVisible)));
            Assert.Equal((GreenViewRecord.TagDisplayMode.AboveThreshold, 0.3, 2), (green.Views.Single().DisplayMode, green.Views.Single().LastThreshold, green.Views.Single().Tags.Count(t => t.GraphicsVisible)));
            Assert.False(green.IsHeatMapVisible());
            Assert.False(red.Views.Single().GraphicsVisible);
            // With green's heat map switched off, the root shows the red record's heat-map image.
            Assert.Same(red.HeatMapImage, root2.Content);
        }

        [Fact]
        public void RecordConfigurationWithoutOneToolKindLeavesThoseToolsAsTheyAre()
        {
            var root = new Record(null, "root");
            root.SubRecords.Add(BlueRecord());
            root.SubRecords.Add(GreenRecord(new Image(Samples.Image(1, 8, 12, 10))));

            // The JSON names only BlueTools, so the green record keeps its heat map visible.
            JsonConvert.DeserializeObject<RecordConfiguration>("{\"BlueTools\":{}}").ApplyRecordConfiguration(root);

            Assert.True(((GreenToolRecord)root.SubRecords[1]).IsHeatMapVisible());
        }

        /// <summary>Draws regions as their outer polygon; the "heat map" is a blank image of the same size.</summary>
        private class RegionOutlines : ICreateRedToolGraphics
        {
            /// <summary>
            /// Set on each ApplyHeatMapToImage call, so a test can inspect what the red record
            /// passed in.
            /// </summary>
            public IDictionary<IRedView, IEnumerable<ICogGraphic>> Lookup;

            public ICogGraphic CreateRegionGraphic(IRegion region, IRedView foundIn) => new CogPolygon(region.Outer.Select(p => (p.X, p.Y)));

            public ICogImage ApplyHeatMapToImage(ICogImage image, IDictionary<IRedView, IEnumerable<ICogGraphic>> lookup)
            {
                Lookup = lookup;
                // A blank single-channel image of the input's size; the tests only look at which
                // image object is returned.
                return new CogImage8Grey(image.Width, image.Height);
            }
        }
    }
}
