using System.Globalization;
using System.Linq;
using System.Xml;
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
            // Each control gets its own temporary workspace folder, removed on dispose, so every
            // test starts empty.
            using (var control = Engine.Training())
            {
                var stream = control.Workspaces.Add("db").Streams.Add("s");
                var red = (IRedDatabase)stream.Tools.Add("red", ToolType.RedStandard).Database;
                var green = (IGreenDatabase)stream.Tools.Add("green", ToolType.GreenStandard).Database;
                var blue = (IBlueDatabase)stream.Tools.Add("blue", ToolType.Blue).Database;
                // Views 0 and 1 are dark (40), and views 2 and 3 are bright (200). The images go
                // in through the Red database only, yet Green and Blue list the same views below.
                for (int i = 0; i < 4; i++)
                    red.AddImage(ArrayImage.Grey(32, (x, y) => (byte)(i < 2 ? 40 : 200)), "img" + i + ".png");

                var views = red.List();
                Assert.Equal(4, views.Count);
                Assert.Equal(32, views.First().Size.Width);

                var first = views.First();
                // A square from (2,2) to (10,10), with an empty array of point lists as the last
                // argument.
                red.AddRegion(first, "defect", new[] { new Point(2, 2), new Point(10, 2), new Point(10, 10), new Point(2, 10) }, new Point[0][]);
                Assert.Equal("defect", Assert.Single(((IRedLabeledView)red.GetMarking(first).Views[0]).LabeledRegions).Name);

                // The empty filter tags all four views "dark". Only the last view is then tagged
                // "bright", so the summary holds two tags.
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

        [Fact]
        public void Summary_AfterTraining_GivesBlueFeatureMetricsAndRedViewStatistics()
        {
            using (var control = Engine.Training())
            {
                var stream = control.Workspaces.Add("stats").Streams.Add("s");
                var red = (IRedDatabase)stream.Tools.Add("red", ToolType.RedStandard).Database;
                var blue = (IBlueDatabase)stream.Tools.Add("blue", ToolType.Blue).Database;
                // Every image has a bright pixel at (8,8) on grey 60. Image 3 also has an 11x11
                // bright block with x and y from 21 to 31.
                for (int i = 0; i < 4; i++)
                    red.AddImage(ArrayImage.Grey(32, (x, y) => (byte)(x == 8 && y == 8 || i == 3 && x > 20 && y > 20 ? 250 : 60)), "img" + i + ".png");
                // Views 0 to 2 are labeled good. View 3 gets two classes, which are the two
                // positive regions counted at the end.
                red.LabelViews("name='img[012]*'", "");
                red.LabelViews("name='img3*'", "defect");
                red.LabelViews("name='img3*'", "scratch");
                // One spot per view, so 4 are labeled in all.
                foreach (var view in blue.List())
                    blue.AddFeature(view, "spot", new Point(8, 8), 0, 4);
                blue.SelectTrainingSet("", 2);
                foreach (var tool in stream.Tools)
                {
                    tool.ParametersBase["training_parameters/count_epochs"] = "2";
                    tool.Train();
                    tool.Wait(ToolTask.Training);
                }

                // The report's Blue table: each feature's counts, their total and average.
                var metrics = blue.Summary("").SelectSingleNode("database_summary/feature_metrics");
                var feature = (XmlElement)metrics.SelectSingleNode("feature[@name='spot']");
                // Found spots are the predicted features over all views. With 4 labeled, 5 found
                // would give a precision of 0.8.
                int found = blue.List().Sum(v => ((IBlueView)blue.GetMarking(v).Views[0]).Features.Count(f => f.Name == "spot"));
                Assert.Equal(found.ToString(), feature.GetAttribute("found"));
                Assert.Equal(blue.List("training").Count + "/4", feature.GetAttribute("trained") + "/" + feature.GetAttribute("labeled"));
                Assert.Equal(1.0, double.Parse(feature.GetAttribute("recall"), CultureInfo.InvariantCulture));
                Assert.Equal(4.0 / found, double.Parse(feature.GetAttribute("precision"), CultureInfo.InvariantCulture), 4);
                Assert.Equal(feature.GetAttribute("found"), ((XmlElement)metrics.SelectSingleNode("total")).GetAttribute("found"));
                Assert.Equal(feature.GetAttribute("recall"), ((XmlElement)metrics.SelectSingleNode("avg")).GetAttribute("recall"));

                // The Red statistics: the 3 good views predicted good, the bad one bad, with their score ranges.
                var views = red.Summary("").SelectSingleNode("database_summary/all/views");
                // Good scores must lie wholly below the threshold interval and bad ones wholly
                // above it.
                var threshold = Interval.Parse(views.Attributes["threshold"].Value);
                var negatives = (XmlElement)views.SelectSingleNode("negatives");
                var positives = (XmlElement)views.SelectSingleNode("positives");
                var counts = new[] { "count", "pred_good", "pred_inter", "pred_bad" };
                Assert.Equal("3 3 0 0", string.Join(" ", counts.Select(a => negatives.GetAttribute(a))));
                Assert.Equal("1 0 0 1", string.Join(" ", counts.Select(a => positives.GetAttribute(a))));
                Assert.True(Interval.Parse(negatives.GetAttribute("range")).Upper < threshold.Lower);
                Assert.True(Interval.Parse(positives.GetAttribute("range")).Lower > threshold.Upper);
                Assert.Equal(3, negatives.InnerText.Split(' ').Length);
                Assert.Equal("1", views.SelectSingleNode("*[@name='defect']/positives/@count").Value);

                // The statistics by region (the report's default): a score for each of the bad view's 2 regions.
                var regions = red.Summary("").SelectSingleNode("database_summary/all/regions");
                Assert.Equal(views.Attributes["threshold"].Value, regions.Attributes["threshold"].Value);
                Assert.Equal("2 3", regions.SelectSingleNode("positives/@count").Value + " " + regions.SelectSingleNode("negatives/@count").Value);
            }
        }
    }
}
