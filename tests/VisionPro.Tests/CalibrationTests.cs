/*
 * Checks that calibrated blue and red markings carry every coordinate of a parsed sample marking
 * through one linear transform. Each test builds its marking with Init and then compares the
 * resulting views, features, matches and regions with values worked out by hand from the sample
 * XML in Samples.
 */
using System;
using Cognex.VisionPro;
using BeldeVia.VisionPro.Calibration;
using Xunit;

namespace BeldeVia.VisionPro.Tests
{
    public class CalibrationTests
    {
        /// <summary>Turns by +90 degrees, halves and shifts by (100, 50): (x, y) to (100 - y/2, 50 + x/2).</summary>
        private static readonly CogTransform2DLinear Xform = new CogTransform2DLinear(0, 0.5, -0.5, 0, 100, 50);

        [Fact]
        public void BlueViewFeaturesAndMatchesAreMappedThroughTheTransform()
        {
            var marking = new CalibratedBlueMarking();
            marking.Init(Samples.Marking<IBlueMarking>(Samples.Blue), Xform);
            var view = Assert.Single(marking.Views);
            Assert.Same(marking, view.Parent);
            // The view's offset (10, 20) lands at (100 - 10, 50 + 20/2) = (90, 55), and the
            // rotation part becomes the transform's own because the sample pose has no rotation.
            Assert.Equal(new Matrix(0, 0.5, -0.5, 0, 90, 55), view.Pose);
            Assert.Equal(new Size(50, 40), view.Size);

            var feature = view.Features[0];
            // Feature a at (30, 40) maps to (100 - 20, 50 + 15) = (80, 65), its 8x6 size halves to
            // 4x3, and angle 0 gains the quarter turn.
            Assert.Equal((new Point(80, 65), new Size(4, 3)), (feature.Position, feature.Size));
            Assert.Equal(Math.PI / 2, feature.Angle, 9);

            var match = Assert.Single(view.Matches);
            // Feature b at (50, 44) maps to (100 - 22, 50 + 25) = (78, 75).
            Assert.Equal(new[] { new Point(80, 65), new Point(78, 75) }, match.Points);
            Assert.Equal(new Point(80, 65), match.Features[0].Position);
            // The match pose's translation (40, 42) maps to (100 - 21, 50 + 20) = (79, 70).
            Assert.Equal(new Point(79, 70), match.Position);
            Assert.Equal(Math.PI / 2, match.Orientation, 9);
            Assert.Equal(0.5, match.Scale, 9);
        }

        [Fact]
        public void RedViewRegionsAreMappedThroughTheTransform()
        {
            var marking = new CalibratedRedMarking();
            marking.Init(Samples.Marking<IRedMarking>(Samples.Red), Xform);
            var region = Assert.Single(Assert.Single(marking.Views).Regions);
            Assert.Equal("scratch", region.Name);
            // Corner (10, 10) goes to (95, 55) and corner (20, 20) goes to (90, 60), so the square
            // keeps its corner order while it turns.
            Assert.Equal(new[] { new Point(95, 55), new Point(95, 60), new Point(90, 60), new Point(90, 55) }, region.Outer);
            Assert.Equal(new[] { new Point(94, 56), new Point(94, 57), new Point(93, 57), new Point(93, 56) }, region.Inners[0]);
            Assert.Equal(new Point(92.5, 57.5), region.Center);
            // Area 24 is the 5x5 outer square less the 1x1 hole, not the XML area of 100 scaled by
            // 0.25, which would be 25; perimeter 20 is four sides of 5.
            Assert.Equal((5, 5, 24.0, 20.0), (region.Width, region.Height, region.Area, region.Perimeter));
        }
    }
}
