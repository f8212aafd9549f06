/*
 * Feeds hand-written marking XML for each tool kind through Marking.Create and
 * Marking.CreateSample and checks the parsed object model. Covered are Red scores, regions and
 * labels; Green tags and thresholds; Blue features and model matches; per-frame sample markings;
 * defaults for absent parts; score map names; resource loading through each marking's own
 * callback; and the empty result for an unknown tool type. Create wraps the given views in a
 * marking element with a 640x480 image_info unless told otherwise, and passes null for all three
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Xunit;

namespace BeldeVia.ObjectModel.Tests
{
    /// <summary>
    /// Marking XML of the engine's shapes through the parsers the databases and samples use.
    /// </summary>
    public class MarkingTests
    {
        /// <summary>
        /// Shared as internal so other tests can build documents from strings.
        /// </summary>
        internal static XmlDocument Xml(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        /// <summary>
        /// tool_type is the caller's string, usually a ToolType's library name, and selects which
        /// marking and view classes the parser builds.
        /// </summary>
        private static IMarking Create(string type, string views, string attributes = "", string imageInfo = "<image_info size='640x480' filename='a.png'/>") =>
            Marking.Create(Xml($"<marking tool_type='{type}' {attributes}>{imageInfo}{views}</marking>"), null, null, null);

        [Fact]
        public void RedViewsCarryScoresRegionsAndLabels()
        {
            var marking = Create(ToolType.RedLegacy.ToLibraryName(),
                "<view size='100x50' pose='1,0,0,1,10,20' ref_pose='1,0,0,1,0,0' group='g'>" +
                "<red score='0.8' filtered_score='0.7'><threshold name='scratch' value='0.5'/>" +
                "<region name='scratch' score='0.9' area='100' perimeter='40' center='5,6' points='0,0 10,0 10,10 0,10' covers='0'><inner points='2,2 4,2 4,4'/></region>" +
                "<label><training_flag value='true' manual='true'/><region name='scratch' score='1' points='1,1 9,1 9,9' covers='0'/></label></red></view>",
                "added='2024-01-02T03:04:05' duration_process_only='12.5' duration_post_process='3'");

            // A view that carries a label element parses as the labeled view type.
            var view = Assert.IsAssignableFrom<IRedLabeledView>(Assert.Single(((IRedMarking)marking).Views));
            Assert.Equal((640, 480, "a.png"), (marking.ImageInfo.Width, marking.ImageInfo.Height, marking.ImageInfo.Filename));
            // Duration sums the two timing attributes: 12.5 + 3 = 15.5.
            Assert.Equal((15.5, new DateTime(2024, 1, 2, 3, 4, 5)), (marking.Duration, marking.Added));
            Assert.Equal((100d, 50d, "g"), (view.Size.Width, view.Size.Height, view.Group));
            // The pose is identity rotation with offset (10,20), so view point (1,2) maps to image
            // point (11,22).
            Assert.Equal(new Point(11, 22), ((View)view).ProjectToImage(new Point(1, 2)));
            // RegionThresholds is keyed by the threshold element's name.
            Assert.Equal((0.8, 0.7, 0.5), (view.Score, view.FilteredScore, view.RegionThresholds["scratch"]));
            Assert.True(view.Train && view.Manual && view.IsLabeled);

            var region = Assert.Single(view.Regions);
            // The region's points span 0 to 10 in x and y, so width and height are both 10; center
            // comes straight from its attribute.
            Assert.Equal(("scratch", 10, 10, new Point(5, 6)), (region.Name, region.Width, region.Height, region.Center));
            // Area 100 and perimeter 40 give 4·π·100/1600, written here as π·100/400, checked to 9
            // digits.
            Assert.Equal(Math.PI * 100 / 400, region.Compactness, 9);
            Assert.Equal(3, Assert.Single(region.Inners).Count);
            // covers='0' on each side links the predicted region and the labeled region to each
            // other by index, in both directions, as the same objects.
            Assert.Same(view.LabeledRegions[0], Assert.Single(region.Covers));
            Assert.Same(region, Assert.Single(view.LabeledRegions[0].Covers));
        }

        [Fact]
        public void GreenViewsCarryTagsAndTheBestTagAboveItsThreshold()
        {
            var marking = Create(ToolType.GreenStandard.ToLibraryName(),
                "<view size='10x10' pose='1,0,0,1,0,0'><green exclusive='true' uncertainty='0.25'>" +
                "<tag name='ok' score='0.6' color='#00ff00'/><tag name='bad' score='0.9'/><tag name='other' score='0.95'/>" +
                "<tag_thresholds><tag name='ok' threshold='0.5'/><tag name='bad' threshold='0.5'/></tag_thresholds>" +
                "<label unknown='false'><tag name='ok'/></label></green></view>");

            var view = Assert.IsAssignableFrom<IGreenLabeledView>(Assert.Single(((IGreenMarking)marking).Views));
            Assert.Equal(new[] { "ok", "bad", "other" }, view.Tags.Select(t => t.Name));
            // 'other' scores 0.95 but has no threshold entry and is not chosen; 'bad' at 0.9 beats
            // 'ok' at 0.6, and both clear their 0.5 thresholds.
            Assert.Equal(("bad", 0.25, true), (view.BestTag.Name, view.Uncertainty, view.Exclusive));
            Assert.Equal(0.5, view.Threshold);
            Assert.Equal("#00ff00", view.Tags[0].Color);
            Assert.Equal(new[] { "ok" }, view.LabeledTags);
            Assert.False(view.Unknown);
        }

        [Fact]
        public void BlueViewsCarryFeaturesAndModelMatches()
        {
            var marking = Create(ToolType.Blue.ToLibraryName(),
                "<view size='10x10' pose='1,0,0,1,0,0'><blue oriented='true'>" +
                "<feat id='A' loc='1.5,2' score='0.9' size='4x2' angle='0.5'/><feat id='B' loc='3,4' size='4x4' angle='0'/>" +
                "<match model_type='node' model_id='m' score='0.8' string='AB' node_coords='1.5,2 3,4'><pose matrix='0,1,-1,0,5,6'/><feat idx='1'/><feat idx='0'/></match>" +
                "<label><feat id='A' loc='1,2' size='4x2' angle='0' covers='0'/></label></blue></view>");

            var view = Assert.IsAssignableFrom<IBlueLabeledView>(Assert.Single(((IBlueMarking)marking).Views));
            // A feature's id gives both its name and its char Id; feature B has no score attribute
            // and reads 0.
            Assert.Equal(("A", 'A', new Point(1.5, 2), 0.9, 0d), (view.Features[0].Name, view.Features[0].Id, view.Features[0].Position, view.Features[0].Score, view.Features[1].Score));
            var match = Assert.IsAssignableFrom<INodeModelMatch>(Assert.Single(view.Matches));
            // The match position is the translation part (5,6) of the pose matrix.
            Assert.Equal(("m", "AB", new Point(5, 6)), (match.ModelName, match.FeatureString, match.Position));
            // Rotation entries 0,1,-1,0 give a quarter turn, π/2.
            Assert.Equal(Math.PI / 2, match.Orientation, 9);
            // A match lists its features by idx in document order: index 1 (B), then index 0 (A).
            Assert.Equal(new[] { "B", "A" }, match.Features.Select(f => f.Name));
            Assert.Equal(new[] { new Point(1.5, 2), new Point(3, 4) }, match.NodePoints);
            // The labeled feature's covers='0' resolves to predicted feature A itself.
            Assert.Same(view.Features[0], Assert.Single(view.LabeledFeatures).Covers);
        }

        [Fact]
        public void SampleFramesHoldOneMarkingPerToolByName()
        {
            var red = ToolType.RedLegacy.ToLibraryName();
            // Markings find their tool through tool_uuid: u1 is inspect, u2 is classify, and u3
            // matches no tool and has a nonsense type.
            var doc = Xml("<tool id='inspect' type='" + red + "' uuid='u1'><tool id='classify' type='green_standard' uuid='u2'/>" +
                "<frame><marking tool_type='" + red + "' tool_uuid='u1'/><marking tool_type='green_standard' tool_uuid='u2'/><marking tool_type='nonsense' tool_uuid='u3'/></frame>" +
                "<image><marking tool_type='" + red + "' tool_uuid='u1'/></image></tool>");
            int frameAsked = -1;

            // Only the view-image callback is given; it records the frame index it is asked for
            // and returns nothing.
            var frames = Marking.CreateSample(doc, null, (tool, frame, view) => { frameAsked = frame; return null; }, null).ToList();

            // The frame and the image element each yield one dictionary; the u3 marking is left
            // out, so the first dictionary holds exactly the two named tools in order.
            Assert.Equal(2, frames.Count);
            Assert.Equal(new[] { "inspect", "classify" }, frames[0].Keys);
            Assert.IsAssignableFrom<IGreenMarking>(frames[0]["classify"]);
            frames[1]["inspect"].ViewImage(0);
            // Asking the second dictionary's view for its image passes frame index 1 to the
            // callback.
            Assert.Equal(1, frameAsked);
        }

        [Fact]
        public void MissingOptionalParts()
        {
            var marking = Create(ToolType.RedLegacy.ToLibraryName(),
                "<view size='1x1' pose='1,0,0,1,0,0'><red score='0.1' filtered_score='0'><region score='0.2' points='0,0 1,1'/></red></view>", "", "<image_info size='1x1'/>");
            var view = Assert.Single(((IRedMarking)marking).Views);
            var region = Assert.Single(view.Regions);

            // Missing timestamps read as default DateTime instead of failing.
            Assert.Equal((default(DateTime), default(DateTime)), (marking.Added, marking.Processed));
            Assert.False(view.IsLabeled || view.HasMask || view.HasHeatMap || marking.HasSets || marking.HasProduct);
            // Absent attributes read as defaults: no processing error, a null message and an
            // uncertainty of -1.
            Assert.Equal((ViewError.None, (string)null, -1d), (view.ProcessingError, view.InvalidMessage, view.Uncertainty));
            Assert.Equal(((string)null, 0d, 0d, 0), (region.Name, region.Area, region.Coverage, region.Covers.Count));
            Assert.Null(marking.ImageInfo.Filename);
            // This region has no perimeter attribute, and reading Perimeter throws FormatException
            // instead of returning a default.
            Assert.Throws<FormatException>(() => view.Regions[0].Perimeter);
        }

        [Fact]
        public void ScoreMapsAreNamedWithoutTheirPrefix()
        {
            var marking = Create(ToolType.RedLegacy.ToLibraryName(),
                "<view size='1x1' pose='1,0,0,1,0,0'><red score='0'><resource name='score_map:edges' uuid='" + Guid.Empty + "'/><resource name='filtered_score_map:edges' uuid='" + Guid.Empty + "'/></red></view>");
            var view = Assert.Single(((IRedMarking)marking).Views);

            Assert.Equal("edges", Assert.Single(view.ScoreMaps).Name);
            Assert.Equal("edges", Assert.Single(view.FilteredScoreMaps).Name);
        }

        [Fact]
        public void EachViewLoadsItsMaskThroughItsOwnMarking()
        {
            var asked = new List<string>();
            // Each call builds its own marking whose resource loader records the label it was
            // built with and returns no image.
            IRedView View(string source) => ((IRedMarking)Marking.Create(Xml("<marking tool_type='" + ToolType.RedLegacy.ToLibraryName() + "'><view size='1x1' pose='1,0,0,1,0,0'>" +
                "<resource name='mask' uuid='" + Guid.NewGuid() + "'/><red score='0'/></view></marking>"), uuid => { asked.Add(source); return null; }, null, null)).Views[0];
            var first = View("first");
            View("second");

            Assert.Null(first.Mask);
            // Only the first marking's loader ran, and only when Mask was read; building the
            // second view asked for nothing.
            Assert.Equal(new[] { "first" }, asked);
        }

        [Fact]
        public void UnknownToolTypeGivesAMarkingWithoutViews()
        {
            var marking = Create("no_such_tool", "<view size='1x1'><red score='1'/></view>");

            // A tool type the parser does not know gives Unknown and no views, even though a red
            // view is present.
            Assert.Equal(ToolType.Unknown, marking.ToolType);
            Assert.Empty(marking.Views);
            // A null document gives a null marking.
            Assert.Null(Marking.Create(null, null, null, null));
        }
    }
}
