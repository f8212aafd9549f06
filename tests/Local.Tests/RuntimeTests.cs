/*
 * Exports a trained stream's workspace as a runtime workspace into a temp file and opens it in a
 * runtime control. It checks that tool names, known classes and parameters survive the trip, then
 * runs one image and a two-image batch through the Green tool. The training control stays open
 * while the runtime control works. The temp file is deleted in finally whether or not an assertion
 * fails.
 */
using System.Collections.Generic;
using System.IO;
using BeldeVia;
using Xunit;
using static BeldeVia.Common.Dongle;

namespace Local.Tests
{
    public class RuntimeTests
    {
        [Fact]
        public void RuntimeWorkspace_ExportOpenProcessBatched()
        {
            var file = Path.GetTempFileName();
            try
            {
                using (var training = Engine.Training())
                {
                    var stream = ProcessTests.TrainedStream(training, "runtime");
                    using (var exported = stream.Workspace.ExportRuntimeWorkspace())
                    using (var output = File.Create(file))
                        exported.CopyTo(output);

                    // Licence codes are granted before the runtime control is constructed.
                    Engine.Dongle(ProductCode.NET, ProductCode.RalteFenToolSuite);
                    using (var runtime = new BeldeVia.Runtime.Local.Control(new BeldeVia.Runtime.Local.LibraryAccess(), GpuMode.SingleDevicePerTool, new List<int>()))
                    {
                        var ws = runtime.Workspaces.Add("rt", file);
                        var rtStream = ws.Streams["s"];
                        Assert.Equal(new[] { "red", "green", "blue" }, rtStream.Tools.Names);
                        Assert.Equal(new[] { "defect" }, ((IRedTool)rtStream.Tools["red"]).KnownClasses);
                        var blueParameters = rtStream.Tools["blue"].ParametersBase;
                        // The slash path through the indexer and the XPath over the parameter XML
                        // must read the same value: 'processing/sampling_density' is the param
                        // sampling_density inside the group named processing.
                        Assert.Equal(blueParameters["processing/sampling_density"], blueParameters.List.SelectSingleNode("/group/group[@name='processing']/param[@name='sampling_density']/value").InnerText);
                        var rtGreen = (BeldeVia.Runtime.IGreenTool)rtStream.Tools["green"];
                        // Optimisation is requested in basic mode for 32x32 inputs, the size of
                        // every image used below.
                        rtGreen.OptimizeTensorRT(TensorRTMode.Basic, 0, 32, 32);
                        Assert.Equal("basic", rtGreen.OptimizeTarget);
                        using (var bright = ArrayImage.Grey(32, (x, y) => 180))
                        using (var sample = rtStream.Process(bright))
                            Assert.Equal("bright", ((IGreenView)sample.Markings["green"].Views[0]).BestTag.Name);

                        using (var batch = rtStream.CreateBatchedSample())
                        using (var dark = ArrayImage.Grey(32, (x, y) => 60))
                        using (var bright = ArrayImage.Grey(32, (x, y) => 180))
                        {
                            batch.AddImage(dark);
                            batch.AddImage(bright);
                            Assert.Equal(2, batch.NumImages());
                            var green = rtStream.Tools["green"];
                            batch.Process(green);
                            // Index 0 is the dark (60) image added first and index 1 the bright
                            // (180) one, so each image's own tag must outscore the other.
                            Assert.True(batch.Tags(green, 0)["dark"] > batch.Tags(green, 0)["bright"]);
                            Assert.True(batch.Tags(green, 1)["bright"] > batch.Tags(green, 1)["dark"]);
                        }
                    }
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
