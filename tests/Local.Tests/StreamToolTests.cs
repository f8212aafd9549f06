/*
 * Exercises a training workspace's stream and tool collections. Adding keeps insertion order, and
 * renaming a tool or stream or removing a tool updates the names lists. A parameter set by its
 * slash path reads back both through the tool and through the library under its full workspace,
 * stream and tool path. Typed parameters of an anomaly tool and stream removal come last.
 */
using BeldeVia.Training;
using Xunit;
using ToolType = BeldeVia.ToolType;

namespace Local.Tests
{
    public class StreamToolTests
    {
        [Fact]
        public void StreamsAndTools_AddListRenameRemove_ParameterByPath()
        {
            using (var control = Engine.Training())
            {
                var ws = control.Workspaces.Add("tools");
                var stream = ws.Streams.Add("s");
                stream.Tools.Add("red", ToolType.RedStandard);
                stream.Tools.Add("green", ToolType.GreenStandard);
                var blue = stream.Tools.Add("blue", ToolType.Blue);
                Assert.Equal(new[] { "red", "green", "blue" }, stream.Tools.Names);
                Assert.Equal(ToolType.GreenStandard, stream.Tools["green"].Type);

                blue.Name = "locate";
                stream.Tools.Remove("green");
                // The stream is still named 's' here, and a fresh lookup shows the rename and
                // removal made through the held objects.
                Assert.Equal(new[] { "red", "locate" }, ws.Streams["s"].Tools.Names);
                stream.Name = "main";
                Assert.Equal(new[] { "main" }, ws.Streams.Names);

                var red = stream.Tools["red"];
                red.ParametersBase["training_parameters/count_epochs"] = "7";
                Assert.Equal("7", red.ParametersBase["training_parameters/count_epochs"]);
                // The library path already uses 'main', so the stream rename has reached the
                // engine.
                Assert.Equal("7", ((BeldeVia.Control)control).LibraryAccess.GetParameter("workspaces/tools/streams/main/tools/red/training_parameters/count_epochs"));

                var anomaly = (IAnomalyDetectionParameters)stream.Tools.Add("anomaly", ToolType.AnomalyDetection).ParametersBase;
                anomaly.TrainingPasses = 2;
                Assert.Equal(2, anomaly.TrainingPasses);

                ws.Streams.Remove("main");
                Assert.Empty(ws.Streams);
            }
        }
    }
}
