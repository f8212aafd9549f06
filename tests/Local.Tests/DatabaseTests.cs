using System.Linq;
using BeldeVia;
using BeldeVia.Training;
using Xunit;
using Point = BeldeVia.Point;
using ToolType = BeldeVia.ToolType;

namespace Local.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void Database_AddImagesListLabelTrainingSetSummary()
        {
            using (var control = Engine.Training())
            {
                var stream = control.Workspaces.Add("db").Streams.Add("s");
                var red = (IRedDatabase)stream.Tools.Add("red", ToolType.RedStandard).Database;
                var green = (IGreenDatabase)stream.Tools.Add("green", ToolType.GreenStandard).Database;
                var blue = (IBlueDatabase)stream.Tools.Add("blue", ToolType.Blue).Database;
                for (int i = 0; i < 4; i++)
                    red.AddImage(ArrayImage.Grey(32, (x, y) => (byte)(i < 2 ? 40 : 200)), "img" + i + ".png");

                var views = red.List();
                Assert.Equal(4, views.Count);
                Assert.Equal(32, views.First().Size.Width);

                var first = views.First();
                red.AddRegion(first, "defect", new[] { new Point(2, 2), new Point(10, 2), new Point(10, 10), new Point(2, 10) }, new Point[0][]);
                Assert.Equal("defect", Assert.Single(((IRedLabeledView)red.GetMarking(first).Views[0]).LabeledRegions).Name);

                green.Tag("", "dark");
                green.Tag(green.List().Last().ToFilterString(), "bright");
                Assert.Equal(2, green.Summary().SelectNodes("//tags/tag").Count);

                var blueView = blue.List().First();
                blue.AddFeature(blueView, "spot", new Point(5, 6), 0, 4);
                Assert.Equal("spot", Assert.Single(((IBlueLabeledView)blue.GetMarking(blueView).Views[0]).LabeledFeatures).Name);

                red.SelectTrainingSet("", 2);
                Assert.Equal(2, red.List("training").Count);
                Assert.NotNull(red.Summary().SelectSingleNode("/database_summary"));
            }
        }
    }
}
