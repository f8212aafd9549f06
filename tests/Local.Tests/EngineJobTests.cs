using System.Collections.Generic;
using System.Linq;
using BeldeVia.Training;
using Xunit;
using Point = BeldeVia.Point;
using ToolType = BeldeVia.ToolType;

namespace Local.Tests
{
    /// <summary>Jobs whose results depend on the forms the engine answers in.</summary>
    public class EngineJobTests
    {
        [Fact]
        public void StandardParameters_ReadBackTheirPostProcessingValues()
        {
            using (var control = Engine.Training())
            {
                var stream = control.Workspaces.Add("standard").Streams.Add("s");
                var green = (IGreenTool)stream.Tools.Add("green", ToolType.GreenStandard);
                var red = (IRedTool)stream.Tools.Add("red", ToolType.RedStandard);
                green.Database.AddImage(ArrayImage.Grey(16, (x, y) => 40), "dark.png");
                green.Database.AddImage(ArrayImage.Grey(16, (x, y) => 200), "bright.png");
                green.Database.Tag("name='dark*'", "dark");
                green.Database.Tag("name='bright*'", "bright");

                var greenParameters = (IGreenStandardParameters)green.ParametersBase;
                Assert.Equal(new[] { "bright", "dark" }, greenParameters.TagThresholds.Keys.OrderBy(k => k));
                Assert.Equal(0.5f, greenParameters.ProbabilityThreshold);
                greenParameters.TagColors = new Dictionary<string, string> { { "dark", "#112233" } };
                Assert.Equal("#112233", greenParameters.TagColors["dark"]);

                var redParameters = (IRedStandardParameters)red.ParametersBase;
                Assert.False(redParameters.SimpleRegions);
                Assert.True(redParameters.AutoThresholdOn);
                Assert.Equal(0.5, redParameters.RegionThresholds["defect"]);
            }
        }

        [Fact]
        public void BlueParameters_PrecisionReadsAndTheEpochCountTrains()
        {
            using (var control = Engine.Training())
            {
                var blue = (IBlueTool)control.Workspaces.Add("blue").Streams.Add("s").Tools.Add("blue", ToolType.Blue);
                blue.Database.AddImage(ArrayImage.Grey(16, (x, y) => (byte)(x == 8 && y == 8 ? 250 : 40)), "spot.png");
                blue.Database.AddFeature(blue.Database.List().Single(), "spot", new Point(8, 8), 0, 4);
                var parameters = (IBlueToolParameters)blue.ParametersBase;
                Assert.InRange(parameters.Precision, 0, 1);
                parameters.CountEpochs = 3;
                Assert.Equal(3, parameters.CountEpochs);
                blue.Train();
                blue.Wait(ToolTask.Training);
                Assert.Equal(3, blue.GetLossGraphData(false).Count);
            }
        }

        [Fact]
        public void KnownClassesAndFeatures_AreTheTrainedOnes()
        {
            using (var control = Engine.Training())
            {
                var stream = ProcessTests.TrainedStream(control, "known");
                Assert.Equal(new[] { "defect" }, ((IRedTool)stream.Tools["red"]).KnownClasses);
                Assert.Equal(new[] { "spot" }, ((IBlueTool)stream.Tools["blue"]).KnownFeatures);
                Assert.Equal(new[] { "dark", "bright" }, ((IGreenTool)stream.Tools["green"]).KnownTags);
            }
        }

        [Fact]
        public void ToolType_ChangedFromLegacyToStandard_IsListedAndReopened()
        {
            using (var control = Engine.Training())
            {
                var ws = control.Workspaces.Add("convert");
                var tool = ws.Streams.Add("s").Tools.Add("green", ToolType.GreenLegacy);
                tool.Type = ToolType.GreenStandard;
                ws.Save();
                ws.Close();
                ws = control.Workspaces["convert"];
                ws.Open();
                Assert.Equal(ToolType.GreenStandard, ws.Streams["s"].Tools["green"].Type);
            }
        }
    }
}
