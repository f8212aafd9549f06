/*
 * Builds a stream with one Red, one Green and one Blue tool, trains all three on small grey images
 * made in code, then processes a new image and reads each tool's result from the sample's
 * markings. The builder is internal and static so RuntimeTests can reuse it to get a trained
 * stream to export.
 */
using System.Linq;
using BeldeVia;
using Xunit;
using Training = BeldeVia.Training;

namespace Local.Tests
{
    public class ProcessTests
    {
        /// <summary>A stream with a Red, a Green and a Blue tool trained on grey images made in code.</summary>
        internal static Training.IStream TrainedStream(BeldeVia.Training.Local.Control control, string name)
        {
            var stream = control.Workspaces.Add(name).Streams.Add("s");
            var red = (Training.IRedDatabase)stream.Tools.Add("red", ToolType.RedStandard).Database;
            var green = (Training.IGreenDatabase)stream.Tools.Add("green", ToolType.GreenStandard).Database;
            var blue = (Training.IBlueDatabase)stream.Tools.Add("blue", ToolType.Blue).Database;
            // Four 32-pixel images alternate grey 60 (good0, good2) and 180 (good1, good3), so the
            // name patterns below split them into dark and bright.
            for (int i = 0; i < 4; i++)
                red.AddImage(ArrayImage.Grey(32, (x, y) => (byte)(i % 2 == 0 ? 60 : 180)), "good" + i + ".png");
            red.LabelViews("", "");
            green.Tag("name='good[02]*'", "dark");
            green.Tag("name='good[13]*'", "bright");
            // Every view gets one 'spot' feature at (8,8), the spot where the processed image
            // below has its single 250 pixel.
            foreach (var view in blue.List())
                blue.AddFeature(view, "spot", new Point(8, 8), 0, 4);
            foreach (var tool in stream.Tools)
            {
                // Two epochs keep training short; each tool is waited on before the loop moves on,
                // so the trainings run one after another.
                tool.ParametersBase["training_parameters/count_epochs"] = "2";
                tool.Train();
                tool.Wait(Training.ToolTask.Training);
            }
            return stream;
        }

        [Fact]
        public void Process_ReadsRedGreenBlueResultsComputedFromTheImage()
        {
            using (var control = Engine.Training())
            {
                var stream = TrainedStream(control, "process");
                // Background 60 matches the dark training images, so Green should pick 'dark'; the
                // 255 block where x and y exceed 20 (an 11x11 corner) is the one region Red must
                // report; the 250 pixel at (8,8) sits where Blue's feature was taught.
                using (var image = ArrayImage.Grey(32, (x, y) => (byte)(x > 20 && y > 20 ? 255 : x == 8 && y == 8 ? 250 : 60)))
                using (var sample = stream.Process(image))
                {
                    var red = (IRedView)sample.Markings["red"].Views[0];
                    Assert.True(red.Score > 0.5);
                    var region = Assert.Single(red.Regions);
                    Assert.True(region.Score > 0);
                    var green = (IGreenView)sample.Markings["green"].Views[0];
                    Assert.Equal("dark", green.BestTag.Name);
                    var blue = (IBlueView)sample.Markings["blue"].Views[0];
                    Assert.Contains(blue.Features, f => f.Name == "spot");
                    Assert.Equal(ToolType.GreenStandard, sample.Tools["green"].Type);
                }
            }
        }
    }
}
