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
        public void ToolParameters_ReadBackInTheFormsTheirReadersParse()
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
                // Sorted, so the check does not depend on the dictionary's order.
                Assert.Equal(new[] { "bright", "dark" }, greenParameters.TagThresholds.Keys.OrderBy(k => k));
                // 0.5 is what reads back before anything has been set.
                Assert.Equal(0.5f, greenParameters.ProbabilityThreshold);
                greenParameters.TagColors = new Dictionary<string, string> { { "dark", "#112233" } };
                Assert.Equal("#112233", greenParameters.TagColors["dark"]);

                Assert.Equal(BeldeVia.OutlierStrategy.Maximize, greenParameters.OutlierStrategy);

                var redParameters = (IRedStandardParameters)red.ParametersBase;
                Assert.False(redParameters.SimpleRegions);
                Assert.True(redParameters.AutoThresholdOn);
                Assert.Equal(BeldeVia.AutoThresholdMode.Views, redParameters.AutoThresholdMode);
                Assert.Equal(BeldeVia.AdaptiveDownsamplingMode.None, redParameters.AdaptiveDownsamplingMode);
                // Reads 0.5 for "defect" though no Red label exists in this test.
                Assert.Equal(0.5, redParameters.RegionThresholds["defect"]);

                var legacy = (IGreenToolParameters)stream.Tools.Add("legacy", ToolType.GreenLegacy).ParametersBase;
                // A legacy Green tool starts with no colours.
                Assert.Empty(legacy.TagColors);
                legacy.TagColors = new Dictionary<string, string> { { "dark", "#112233" } };
                Assert.Equal("#112233", legacy.TagColors["dark"]);
            }
        }

        [Fact]
        public void StandardParameters_AreTheHighDetailParametersTheScreensRead()
        {
            using (var control = Engine.Training())
            {
                var stream = control.Workspaces.Add("detail").Streams.Add("s");
                var green = stream.Tools.Add("green", ToolType.GreenStandard).ParametersBase;
                var red = stream.Tools.Add("red", ToolType.RedStandard).ParametersBase;
                ((IGreenHighDetailParameters)green).ClassColors = new Dictionary<string, string> { { "dark", "#112233" } };
                Assert.Equal("#112233", ((IGreenStandardParameters)green).TagColors["dark"]);
                ((IGreenStandardParameters)green).CountEpochs = 7;
                Assert.Equal(7, ((IGreenHighDetailParameters)green).CountEpochs);
                ((IRedHighDetailParameters)red).PatchSize = "32x32";
                Assert.Equal("32x32", ((IRedStandardParameters)red).PatchSize);
                ((IRedStandardParameters)red).AutoThresholdOn = false;
                Assert.False(((IRedHighDetailParameters)red).AutoThresholdOn);
            }
        }

        [Fact]
        public void GreenThreshold_SetBeforeTheFirstLabel_ReadsBackAndReachesTheFirstClass()
        {
            using (var control = Engine.Training())
            {
                var green = (IGreenTool)control.Workspaces.Add("threshold").Streams.Add("s").Tools.Add("green", ToolType.GreenStandard);
                var parameters = (IGreenHighDetailParameters)green.ParametersBase;
                // Set while no class exists yet, the threshold is kept and handed to the first
                // class created.
                parameters.ProbabilityThreshold = 0.8f;
                Assert.Equal(0.8f, parameters.ProbabilityThreshold);
                green.Database.AddImage(ArrayImage.Grey(16, (x, y) => 40), "dark.png");
                green.Database.Tag("name='dark*'", "dark");
                // Compared to 5 decimals because 0.8f widened to double is 0.800000011920929.
                Assert.Equal(0.8, parameters.ClassThresholds["dark"], 5);
                // A later change reaches classes created after it, so "bright" gets 0.35.
                parameters.ProbabilityThreshold = 0.35f;
                green.Database.AddImage(ArrayImage.Grey(16, (x, y) => 220), "bright.png");
                green.Database.Tag("name='bright*'", "bright");
                Assert.Equal(0.35, parameters.ClassThresholds["bright"], 5);
                Assert.Equal(0.35f, parameters.ProbabilityThreshold);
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
                // One loss point per epoch: 3 epochs give 3 points.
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
                // Equal compares in order, so the tags come back in tagging order, not sorted.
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
                // The type change must survive a save, close and reopen.
                ws.Save();
                ws.Close();
                ws = control.Workspaces["convert"];
                ws.Open();
                Assert.Equal(ToolType.GreenStandard, ws.Streams["s"].Tools["green"].Type);
            }
        }

        [Fact]
        public void ToolType_LegacyToStandardAndBack_GivesTheParametersOfTheNewType()
        {
            using (var control = Engine.Training())
            {
                var tools = control.Workspaces.Add("retype").Streams.Add("s").Tools;
                var tool = tools.Add("red", ToolType.RedLegacy);
                tool.Type = ToolType.RedStandard;
                // The parameter object follows the type, matching the class a fresh tool of that
                // type gets.
                Assert.IsType(tools.Add("standard", ToolType.RedStandard).ParametersBase.GetType(), tool.ParametersBase);
                tool.Type = ToolType.RedLegacy;
                Assert.IsType(tools.Add("legacy", ToolType.RedLegacy).ParametersBase.GetType(), tool.ParametersBase);
            }
        }

        [Fact]
        public void ToolType_RefusedByTheEngine_StaysAsBefore()
        {
            using (var control = Engine.Training())
            {
                var tool = control.Workspaces.Add("refused").Streams.Add("s").Tools.Add("green", ToolType.GreenStandard);
                // Unknown is refused and the type is left unchanged.
                Assert.Throws<BeldeVia.InvalidArgumentException>(() => tool.Type = ToolType.Unknown);
                Assert.Equal(ToolType.GreenStandard, tool.Type);
            }
        }

        [Fact]
        public void BlueReadModels_CreateEditExportImportRemoveAndReopen()
        {
            using (var control = Engine.Training())
            {
                var ws = control.Workspaces.Add("models");
                var blue = (IBlueTool)ws.Streams.Add("s").Tools.Add("read", ToolType.Blue);
                var models = ((BeldeVia.IBlueTool)blue).Models;
                var node = (BeldeVia.INodeModel)models.Add("code", BeldeVia.ModelType.Node);
                node.Nodes.Add().Position = new Point(3, 4);
                node.Threshold = 0.7;
                ((BeldeVia.ILayoutModel)models.Add("page", BeldeVia.ModelType.Layout)).Regions.Add("title");
                // The export is disposed once the copy has been made from it.
                using (var exported = node.Export())
                    models.Add("copy", exported);
                models.Remove("code");
                // "code" is gone and the others keep their insertion order.
                Assert.Equal(new[] { "page", "copy" }, models.Names);
                ws.Save();
                ws.Close();
                ws = control.Workspaces["models"];
                ws.Open();
                // Fetched again from the reopened workspace.
                models = ((BeldeVia.IBlueTool)ws.Streams["s"].Tools["read"]).Models;
                var copy = (BeldeVia.INodeModel)models["copy"];
                Assert.Equal(new Point(3, 4), copy.Nodes.Single().Position);
                Assert.Equal(0.7, copy.Threshold);
                Assert.Equal("title", ((BeldeVia.ILayoutModel)models["page"]).Regions.Single().Name);
            }
        }

        [Fact]
        public void RegionOfInterest_PreviewTakesTheParentsFeatures_DiscardRestores()
        {
            using (var control = Engine.Training())
            {
                var stream = control.Workspaces.Add("roi").Streams.Add("s");
                var locate = (IBlueTool)stream.Tools.Add("locate", ToolType.Blue);
                // Two bright pixels, at (8,8) and (24,8), each labeled as a spot below.
                locate.Database.AddImage(ArrayImage.Grey(32, (x, y) => (byte)((x == 8 || x == 24) && y == 8 ? 250 : 40)), "spots.png");
                var view = locate.Database.List().Single();
                locate.Database.AddFeature(view, "spot", new Point(8, 8), 0, 4);
                locate.Database.AddFeature(view, "spot", new Point(24, 8), 0, 4);
                locate.ParametersBase["training_parameters/count_epochs"] = "2";
                locate.Train();
                locate.Wait(ToolTask.Training);

                var byMatch = locate.Children.Add("bymatch", ToolType.RedStandard);
                ((IBlueRegionOfInterest)byMatch.RegionOfInterest).Parameters.TargetMode = BeldeVia.BlueRegionOfInterestTargetMode.Matches;
                // Matches mode fails with InvalidOperationException while the parent has no model,
                // and with ArgumentException once a Node model has been added.
                Assert.Throws<BeldeVia.InvalidOperationException>(() => byMatch.RegionOfInterest.Preview(view));
                ((BeldeVia.IBlueTool)locate).Models.Add("code", BeldeVia.ModelType.Node);
                Assert.Throws<System.ArgumentException>(() => byMatch.RegionOfInterest.Preview(view));

                var roi = (IBlueRegionOfInterest)locate.Children.Add("inspect", ToolType.RedStandard).RegionOfInterest;
                // By default there is one view per parent spot, each 4 wide.
                Assert.Equal(new[] { 4.0, 4.0 }, roi.Preview(view).Select(v => v.Size.Width));
                ((BeldeVia.IBlueRegionOfInterestParameters)roi.Parameters).Size = new BeldeVia.Size(10, 6);
                var views = roi.Preview(view);
                // A 10x6 size is centred on each spot: offset = centre - (10 - 1) / 2, so 24 - 4.5
                // = 19.5 and 8 - 4.5 = 3.5. The offsets are sorted because the views' order is not
                // checked.
                Assert.Equal(new[] { 19.5, 3.5 }, views.Select(v => v.Pose.OffsetX).OrderByDescending(x => x));
                Assert.All(views, v => Assert.Equal(new BeldeVia.Size(10, 6), v.Size));
                roi.DiscardPreview();
                // Discarding the preview puts the size back to (0, 0).
                Assert.Equal(new BeldeVia.Size(0, 0), ((BeldeVia.IBlueRegionOfInterestParameters)roi.Parameters).Size);
            }
        }

        [Fact]
        public void Masks_TheToolsHidesRedDefects_AViewsIsKept()
        {
            using (var control = Engine.Training())
            {
                var red = (IRedTool)control.Workspaces.Add("mask").Streams.Add("s").Tools.Add("red", ToolType.RedStandard);
                for (int i = 0; i < 2; i++)
                    red.Database.AddImage(ArrayImage.Grey(32, (x, y) => 60), "good" + i + ".png");
                // The empty filter with an empty class labels both views good.
                red.Database.LabelViews("", "");
                red.ParametersBase["training_parameters/count_epochs"] = "2";
                red.Train();
                red.Wait(ToolTask.Training);
                using (var defect = ArrayImage.Grey(32, (x, y) => (byte)(x > 20 && y > 20 ? 255 : 60)))
                {
                    using (var sample = red.Stream.Process(defect))
                        Assert.Single(((BeldeVia.IRedView)sample.Markings["red"].Views[0]).Regions);
                    // The mask is 0 where x and y are above 16, which covers the whole defect
                    // block (21 to 31), so its region disappears.
                    red.RegionOfInterest.Mask = ArrayImage.Grey(32, (x, y) => (byte)(x > 16 && y > 16 ? 0 : 255));
                    using (var sample = red.Stream.Process(defect))
                        Assert.Empty(((BeldeVia.IRedView)sample.Markings["red"].Views[0]).Regions);
                }
                Assert.Equal(32, red.RegionOfInterest.Mask.Width);

                var view = red.Database.List().First();
                red.Database.SetViewMask(view.ToFilterString(), ArrayImage.Grey(32, (x, y) => 255));
                Assert.Equal(32, red.Database.GetViewMask(view).Height);
                // Only the first view got a mask; the last reads null.
                Assert.Null(red.Database.GetViewMask(red.Database.List().Last()));
            }
        }

        [Fact]
        public void ConvertTrt_RecordsTheOptimisation()
        {
            using (var control = Engine.Training())
            {
                var green = ProcessTests.TrainedStream(control, "trt").Tools["green"];
                green.ConvertTrt("");
                // The conversion is waited for as a training task.
                green.Wait(ToolTask.Training);
                Assert.Equal(BeldeVia.TensorRTMode.Basic, ((IToolParametersStandard)green.ParametersBase).TensorRTMode);
            }
        }

        [Fact]
        public void GreenHeatmap_GivesPolygonsAndRedLabelsWhereTheBestTagShows()
        {
            using (var control = Engine.Training())
            {
                var stream = control.Workspaces.Add("heat").Streams.Add("s");
                var green = (IGreenTool)stream.Tools.Add("green", ToolType.GreenStandard);
                var red = (IRedTool)stream.Tools.Add("red", ToolType.RedStandard);
                for (int i = 0; i < 4; i++)
                    green.Database.AddImage(ArrayImage.Grey(32, (x, y) => (byte)(i % 2 == 1 && x < 8 && y < 8 ? 250 : 60)), "img" + i + ".png");
                green.Database.Tag("name='img[02]*'", "plain");
                green.Database.Tag("name='img[13]*'", "spot");
                green.ParametersBase["training_parameters/count_epochs"] = "2";
                green.Train();
                green.Wait(ToolTask.Training);

                var spot = green.Database.List("name='img1*'").Single();
                // One polygon at level 0.5, whose outline runs round the block from (0,0) to
                // (8,8).
                var outer = Assert.Single(green.Database.HeatmapToPolygons(spot, 0.5)).Item1.ToList();
                Assert.Equal(new Point(0, 0), outer[0]);
                Assert.Equal(new Point(8, 8), outer[2]);
                Assert.Empty(red.Database.List("labeled"));
                green.Database.HeatmapToLabels("red", 0.5, new[] { "spot" });
                // The two "spot" views each get one Red label, named after the tag.
                Assert.Equal(2, red.Database.List("labeled").Count);
                Assert.Equal("spot", Assert.Single(((BeldeVia.IRedLabeledView)red.Database.GetMarking(spot).Views[0]).LabeledRegions).Name);
            }
        }

        [Fact]
        public void ProductSets_AssignColourRenameListAndRemove()
        {
            using (var control = Engine.Training())
            {
                var red = (IRedTool)control.Workspaces.Add("products").Streams.Add("s").Tools.Add("red", ToolType.RedProductVariant);
                for (int i = 0; i < 3; i++)
                    red.Database.AddImage(ArrayImage.Grey(16, (x, y) => 60), "img" + i + ".png");
                red.Database.AddSamplesToProductSet("name='img[01]*'", "A");
                red.Database.ChangeProductSetColor("A", "#ff0000");
                red.Database.RenameProductSet("A", "B");
                var set = Assert.Single(red.Database.ProductSets);
                // Renaming keeps the colour and the two members.
                Assert.Equal(("B", 2, "#ff0000"), (set.Name, set.Count, set.Color));
                Assert.Equal("B", red.Database.GetMarking(red.Database.List("product_set='B'").First()).Product.Name);
                Assert.Equal("2", red.Database.GetProductVariantSetInfo().SelectSingleNode("product_set[@name='B']/@count").Value);
                red.Database.RemoveSamplesFromProductSet("product_set='B'");
                // Removing every member of B removes the set itself.
                Assert.Empty(red.Database.ProductSets);
            }
        }

        [Fact]
        public void TopLevelTool_ClonesAndItsExportImportsIntoAnotherWorkspace()
        {
            using (var control = Engine.Training())
            {
                var green = control.Workspaces.Add("source").Streams.Add("s").Tools.Add("green", ToolType.GreenStandard);
                green.ParametersBase["training_parameters/count_epochs"] = "7";
                // The clone carries the parameter over.
                Assert.Equal("7", green.Clone("copy").ParametersBase["training_parameters/count_epochs"]);
                var target = control.Workspaces.Add("target").Streams.Add("s").Tools.Add("green", ToolType.GreenStandard);
                using (var exported = green.Export())
                {
                    Assert.True(target.ValidateTool(exported));
                    target.Import(exported);
                }
                Assert.Equal("7", target.ParametersBase["training_parameters/count_epochs"]);
            }
        }

        [Fact]
        public void Streams_CloneAndMoveToAnotherWorkspace_KeepImagesLabelsAndTools()
        {
            using (var control = Engine.Training())
            {
                var source = control.Workspaces.Add("source");
                var green = (IGreenTool)source.Streams.Add("s").Tools.Add("green", ToolType.GreenStandard);
                green.Database.AddImage(ArrayImage.Grey(16, (x, y) => 60), "dark.png");
                green.Database.Tag("", "dark");
                var clone = source.Streams["s"].Clone("copy");
                Assert.Equal("dark", clone.Tools["green"].Database.Summary().SelectSingleNode("//tags/tag/@name").Value);

                var target = control.Workspaces.Add("target");
                source.Streams.Move("copy", target);
                // Move takes the clone out of the source workspace.
                Assert.Equal(new[] { "s" }, source.Streams.Names);
                // Only the target is saved and reopened; the tag and the 16-wide image must have
                // come along.
                target.Save();
                target.Close();
                target = control.Workspaces["target"];
                target.Open();
                var moved = target.Streams["copy"].Tools["green"].Database;
                Assert.Equal(1, moved.List("labeled").Count);
                Assert.Equal(16, moved.GetImage(moved.List().Single()).Width);
            }
        }

        [Fact]
        public void TrainingRollback_ArtifactAndLossGraphComeBack()
        {
            using (var control = Engine.Training())
            {
                var green = ProcessTests.TrainedStream(control, "rollback").Tools["green"];
                // The artifact is exported while trained and disposed only after it has been
                // imported back.
                using (var artifact = green.ExportTrainingArtifact())
                {
                    green.Reset();
                    Assert.False(green.Status.IsReady);
                    green.ParametersBase["training_parameters/count_epochs"] = "5";
                    green.Train();
                    green.Wait(ToolTask.Training);
                    Assert.Equal(5, green.GetLossGraphData(false).Count);
                    // After the restore and import, the loss graph reads empty, yet the tool is
                    // ready and still calls a bright image bright.
                    green.RestoreLossGraphData();
                    green.ImportTrainingArtifact(artifact);
                }
                Assert.Empty(green.GetLossGraphData(false));
                Assert.True(green.Status.IsReady);
                using (var bright = ArrayImage.Grey(32, (x, y) => 180))
                using (var sample = green.Stream.Process(bright))
                    Assert.Equal("bright", ((BeldeVia.IGreenView)sample.Markings["green"].Views[0]).BestTag.Name);
                green.ClearBackupLossGraphData();
            }
        }

        [Fact]
        public void LabelCheck_RatesLabels_ClearsAndMarksUnknownViews()
        {
            using (var control = Engine.Training())
            {
                var stream = ProcessTests.TrainedStream(control, "check");
                var green = (IGreenTool)stream.Tools["green"];
                green.LabelChecker();
                green.Wait(ToolTask.LabelCheck);
                var view = green.Database.List().First();
                var labeled = (BeldeVia.IGreenLabeledView)green.Database.GetMarking(view).Views[0];
                Assert.InRange(labeled.LabelQuality, 0.5, 1);
                Assert.False(labeled.Unknown);
                green.Database.ClearUncertainty("");
                // The empty filter clears every view's rating back to -1.
                Assert.Equal(-1, ((BeldeVia.IGreenLabeledView)green.Database.GetMarking(view).Views[0]).LabelQuality);
                green.ParametersBase["post_process_parameters/green/threshold"] = "0.99";
                // With the threshold at 0.99, the view is now marked unknown.
                green.Database.UpdateUnknownViews("");
                Assert.True(((BeldeVia.IGreenLabeledView)green.Database.GetMarking(view).Views[0]).Unknown);
            }
        }

        [Fact]
        public void ToolCommands_ExportDatabaseBufferSizeAndTarget()
        {
            using (var control = Engine.Training())
            {
                var stream = ProcessTests.TrainedStream(control, "commands");
                var green = (IGreenTool)stream.Tools["green"];
                var text = green.ExecCommand("export_database", "");
                // Empty lines, such as the one after a final newline, are not counted.
                Assert.Equal(5, text.Split('\n').Count(l => l.Length > 0));
                Assert.Contains("good1.png[0][0]\ttrue", text);
                green.CalculateMaxBuffSize();
                green.Wait(ToolTask.CalcMaxBuffSize);
                // The largest buffer matches the 32x32 images.
                Assert.Equal(new BeldeVia.Size(32, 32), ((IGreenStandardParameters)green.ParametersBase).MaxBufferSize);
                stream.Workspace.MakeTargetCompatible(BeldeVia.DeploymentTarget.PC);
                Assert.True(green.TargetCompatibility[BeldeVia.DeploymentTarget.PC].Compatible);
            }
        }

        [Fact]
        public void RedBaseline_MeasuredOnTheGoodViews_LowersTheScore()
        {
            using (var control = Engine.Training())
            {
                var red = (IRedTool)control.Workspaces.Add("baseline").Streams.Add("s").Tools.Add("red", ToolType.RedLegacy);
                // Grey levels are 60, 70 and 80; only good0 and good1 make up the training set.
                for (int i = 0; i < 3; i++)
                    red.Database.AddImage(ArrayImage.Grey(32, (x, y) => (byte)(60 + 10 * i)), "good" + i + ".png");
                red.Database.LabelViews("", "");
                red.Database.SelectTrainingSet("name='good[01]*'", 2);
                red.Train();
                red.Wait(ToolTask.Training);
                using (var image = ArrayImage.Grey(32, (x, y) => 90))
                {
                    // Processes the same image each time and disposes the sample.
                    double Score() { using (var sample = red.Stream.Process(image)) return ((BeldeVia.IRedView)sample.Markings["red"].Views[0]).Score; }
                    var before = Score();
                    ((IRedParameters)red.ParametersBase).UseBaseline = true;
                    // Waits on processing before scoring again.
                    red.Wait(ToolTask.Processing);
                    // The score must drop by at least 0.01 and stay at or above 0.
                    Assert.InRange(Score(), 0, before - 0.01);
                }
            }
        }

        [Fact]
        public void AssistedLabelling_GrowsFromPointsAndSuggestsTheFoundRegions()
        {
            using (var control = Engine.Training())
            {
                var red = (IRedTool)control.Workspaces.Add("assist").Streams.Add("s").Tools.Add("red", ToolType.RedStandard);
                for (int i = 0; i < 2; i++)
                    red.Database.AddImage(ArrayImage.Grey(32, (x, y) => 60), "good" + i + ".png");
                red.Database.AddImage(ArrayImage.Grey(32, (x, y) => (byte)(x > 20 && y > 20 ? 250 : 60)), "spot.png");
                red.Database.LabelViews("name='good*'", "");
                red.ParametersBase["training_parameters/count_epochs"] = "2";
                red.Train();
                red.Wait(ToolTask.Training);
                var spot = red.Database.List("name='spot*'").Single();
                // The two handles are used by the calls below and released by UnloadALModel.
                red.Database.LoadALModel(null, out int encoder, out int decoder);
                red.Database.EncodeImage(encoder, spot, "", false);
                var grown = red.Database.DecodeImage(decoder, null, spot, new List<int> { 25, 25, 1 })[0];
                // The grown mask is 255 inside the bright block and 0 away from it.
                Assert.Equal(255, grown.Bitmap.GetPixel(30, 30).R);
                Assert.Equal(0, grown.Bitmap.GetPixel(5, 5).R);
                var suggested = red.Database.SuggestedLabel(decoder, null, spot);
                Assert.Equal(3, suggested.Item2.Count);
                Assert.Equal(255, suggested.Item1[0].Bitmap.GetPixel(28, 28).R);
                red.Database.UnloadALModel(encoder, decoder);
            }
        }
    }
}
