/*
 * Feeds canned XML from a mocked ILibraryAccess into WorkspaceList and reads workspaces, streams,
 * tools, database listings, summaries, markings and parameters back through the object model. The
 * constructor sets up the workspace, stream and tool-tree listings that every test shares. Each
 * test then adds the library calls it needs and asserts either on parsed values or, through Verify
 * or a callback, on the arguments the code sends back.
 */
using System;
using System.Linq;
using BeldeVia.Training;
using BeldeVia.Training.ToolExtensions;
using Moq;
using Xunit;

namespace BeldeVia.ObjectModel.Tests
{
    /// <summary>
    /// A training workspace read through the library's listings (workspaces, streams, tool tree,
    /// database, summary, parameters) the way the program reads them.
    /// </summary>
    public class ToolTreeTests
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so setups added in one test do not
        /// carry over to others.
        /// </summary>
        private readonly Mock<Training.ILibraryAccess> library = new Mock<Training.ILibraryAccess>();

        /// <summary>
        /// The tree nests classify under inspect and has odd, with an unknown type, as a second
        /// top-level tool. Inspect's status holds task 0 (busy, with an error and progress) and
        /// task 1 (canceled), while classify's status lacks the loaded and error attributes.
        /// </summary>
        private const string Tree =
            "<tool_tree><tool id='inspect' type='red_legacy' uuid='5b0b7a5c-8d9e-4f3a-9e7c-111111111111'>" +
            "<status ready='true' busy='true' loaded='true' needs_training='false' error=''>" +
            "<task taskid='0' busy='true' canceled='false' error='diverged'><progress value='0.25' eta='01:02:03' description='epoch 3' elapsed_time='42' min_loss='0.5' current_epoch='3'/></task>" +
            "<task taskid='1' busy='false' canceled='true' error=''/></status>" +
            "<tool id='classify' type='green_standard' uuid='5b0b7a5c-8d9e-4f3a-9e7c-222222222222'><status ready='false' busy='false' needs_training='true'/></tool></tool>" +
            "<tool id='odd' type='no_such_tool' uuid='5b0b7a5c-8d9e-4f3a-9e7c-333333333333'/></tool_tree>";

        public ToolTreeTests()
        {
            library.Setup(l => l.UseCaching).Returns(true);
            // These setups match only calls whose last argument is null.
            library.Setup(l => l.ListWorkspaces(It.IsAny<string>(), null)).Returns("<workspaces><workspace id='ws' is_open='true' is_modified='false' ready='true' busy='false'/></workspaces>");
            library.Setup(l => l.ListStreams(It.IsAny<WorkspaceName>(), null)).Returns("<streams><stream id='s' uuid='5b0b7a5c-8d9e-4f3a-9e7c-000000000000' sample_name_regex='' frame_window='1' busy='false' ready='true'/></streams>");
            library.Setup(l => l.ListTools(It.IsAny<WorkspaceName>(), It.IsAny<StreamName>(), null)).Returns(Tree);
        }

        /// <summary>
        /// Each call builds a new WorkspaceList with a null control and walks ws, s and the given
        /// tool name through the interface indexers.
        /// </summary>
        private Training.ITool Tool(string name) => ((Training.IWorkspaceList)new WorkspaceList(null, library.Object))["ws"].Streams["s"].Tools[name];

        [Fact]
        public void StatusAndProgressComeFromTheToolTree()
        {
            var tool = Tool("inspect");

            // The type 'red_legacy' maps to IRedTool, and 'green_standard' below maps to
            // IGreenTool.
            Assert.IsAssignableFrom<Training.IRedTool>(tool);
            Assert.Equal(Guid.Parse("5b0b7a5c-8d9e-4f3a-9e7c-111111111111"), tool.Uuid);
            // Training takes its state from task 0 (busy), and Processing from task 1 (canceled,
            // not busy).
            Assert.True(tool.Status.IsReady && tool.Status.IsBusy && tool.Status.IsLoaded && tool.Status.Training.IsBusy);
            Assert.True(tool.Status.Processing.IsCanceled && !tool.Status.Processing.IsBusy && !tool.Status.NeedsTraining);
            var status = (ToolStatus)tool.Status;
            // The training error is task 0's 'diverged'; the processing error is task 1's empty
            // one.
            Assert.Equal(("diverged", ""), (status.LastTrainingErrorMessage, status.LastProcessingErrorMessage));
            // The eta '01:02:03' parses to 1 hour 2 minutes 3 seconds, and current_epoch 3 reads
            // as the double 3.
            Assert.Equal((0.25, "epoch 3", new TimeSpan(1, 2, 3), 42, 0.5, 3d), (tool.Progress.Value, tool.Progress.Description, tool.Progress.ETA, tool.Progress.ElapsedTime, tool.Progress.MinLoss, tool.Progress.CurrentEpoch));

            // Parent points back to the same tool instance, not to an equal copy.
            var child = Assert.Single(tool.Children);
            Assert.IsAssignableFrom<Training.IGreenTool>(child);
            Assert.Same(tool, child.Parent);
            // A status with no progress element and no loaded or error attributes still reads, and
            // its progress value is 0.
            Assert.True(!child.Status.IsReady && child.Status.NeedsTraining && child.Progress.Value == 0);
        }

        [Fact]
        public void UnknownToolTypeIsRefused()
        {
            var tools = ((Training.IWorkspaceList)new WorkspaceList(null, library.Object))["ws"].Streams["s"].Tools;

            // Names lists only the top-level tools, so nested classify is absent, and it includes
            // odd despite its unknown type.
            Assert.Equal(new[] { "inspect", "odd" }, tools.Names);
            // The failure appears only when odd is indexed, because no tool type matches
            // 'no_such_tool'.
            Assert.Throws<InvalidArgumentException>(() => tools["odd"]);
        }

        [Fact]
        public void DatabaseListGivesSortedViewKeys()
        {
            // The setup matches only filter "label" with an empty second string and true, so
            // List("label") has to supply those values itself.
            library.Setup(l => l.ListDatabase(It.IsAny<WorkspaceName>(), It.IsAny<StreamName>(), It.IsAny<ToolName>(), "label", "", true, null))
                .Returns("<database filtered_views='2' scanning='false'><view key='a.png[0][1]' size='10x20' image_size='640x480' sort_value='0.5'/><view key='b.png[2][0]' size='1x2' image_size='3x4'/></database>");

            var views = Tool("inspect").Database.List("label").ToList();

            // The items come back in listing order and compare as ViewKey.
            Assert.Equal(new[] { ViewKey.Parse("a.png[0][1]"), ViewKey.Parse("b.png[2][0]") }, views.Cast<ViewKey>());
            // size '10x20' gives width 10 and height 20, and image_size '640x480' gives height
            // 480.
            Assert.Equal((10d, 20d, 0.5, 480d), (views[0].Size.Width, views[0].Size.Height, views[0].SortValue, views[0].ImageSize.Height));
            // A view without a sort_value gets NaN.
            Assert.True(double.IsNaN(views[1].SortValue));
        }

        [Fact]
        public void DatabaseSummaryNamesTheIncompleteTags()
        {
            library.Setup(l => l.GetDatabaseSummary(It.IsAny<WorkspaceName>(), It.IsAny<StreamName>(), It.IsAny<ToolName>(), "", null))
                .Returns("<database_summary><tool exclusive='true'/><tags><tag name='ok' labeled='7'/><tag name='bad' labeled='2'/><tag name='none' labeled='0'/><total labeled='9'/></tags></database_summary>");

            var tool = (Training.IGreenTool)Tool("classify");

            // With labeled counts of 7, 2 and 0, only ok is left out; the total row is not counted
            // as a tag.
            Assert.Equal(new[] { "bad", "none" }, tool.GetIncompleteTags());
        }

        [Fact]
        public void StreamMarkingTakesOnlyTheWholeFrameFromTheImageCache()
        {
            // Two separate mocks let Assert.Same tell which source an image came from.
            IImage frame = new Mock<IImage>().Object, view = new Mock<IImage>().Object;
            var cache = new Mock<IImageCache>();
            cache.Setup(c => c.Get(It.IsAny<Training.IStream>(), It.IsAny<FrameKey>(), It.IsAny<DateTime>(), It.IsAny<string>(), It.IsAny<uint>(), It.IsAny<Training.ITool>())).Returns(frame);
            library.Setup(l => l.GetMarking(It.IsAny<WorkspaceName>(), It.IsAny<StreamName>(), It.IsAny<ToolName>(), "a.png[0]", "", null)).Returns("<marking/>");
            library.Setup(l => l.ToolGetImage(It.IsAny<WorkspaceName>(), It.IsAny<StreamName>(), It.IsAny<ToolName>(), "a.png[0][1]", "", 0, null)).Returns(view);
            // The mocked Control carries the image cache, and the workspace list is built with it
            // so the stream database can reach that cache.
            var control = new Mock<BeldeVia.Control>(library.Object);
            var trainingControl = control.As<Training.IControl>().Object;
            control.Object.ImageCache = cache.Object;

            // This is the stream's own database, not a tool's database.
            var marking = ((Training.IWorkspaceList)new WorkspaceList(trainingControl, library.Object))["ws"].Streams["s"].Database.GetMarking(FrameKey.Parse("a.png[0]"));

            // Index -1 gives the whole frame from the image cache, while index 1 goes to
            // ToolGetImage with the view key a.png[0][1].
            Assert.Same(frame, marking.ViewImage(-1));
            Assert.Same(view, marking.ViewImage(1));
        }

        [Fact]
        public void StandardParametersAreReadAndWrittenByPath()
        {
            // The tool's parameter tree is listed at depth -1, with the values nested under the
            // groups of its full path.
            library.Setup(l => l.ListParameters("workspaces/ws/streams/s/tools/classify", -1, null)).Returns(
                "<parameters><group name='workspaces'><workspace name='ws'><group name='streams'><stream name='s'><group name='tools'><tool name='classify'>" +
                "<group name='training_parameters'><param name='count_epochs'><value>50</value></param></group></tool></group></stream></group></workspace></group></parameters>");
            var parameters = (Training.IGreenStandardParameters)Tool("classify").ParametersBase;

            Assert.Equal(50, parameters.CountEpochs);
            parameters.CountEpochs = 60;

            // The write uses the tool path joined with training_parameters/count_epochs, and the
            // value is sent as the string "60".
            library.Verify(l => l.SetParameter("workspaces/ws/streams/s/tools/classify/training_parameters/count_epochs", "60", null));
            // Reading a path that the listing does not contain throws.
            Assert.Throws<InvalidArgumentException>(() => parameters["training_parameters/patience"]);
        }

        [Fact]
        public void ConvertTrtOptimizesBasicOnTheFirstGpuAtTheResizeSize()
        {
            library.Setup(l => l.ListParameters("workspaces/ws/streams/s/tools/classify", -1, null)).Returns(
                "<parameters><group name='workspaces'><workspace name='ws'><group name='streams'><stream name='s'><group name='tools'><tool name='classify'>" +
                "<group name='training_parameters'><param name='resize_size'><value>224x160</value></param></group></tool></group></stream></group></workspace></group></parameters>");

            Tool("classify").ConvertTrt("1,0");

            // The expected arguments are Basic mode, 1 as the first entry of "1,0", and 224 and
            // 160 split from resize_size.
            library.Verify(l => l.OptimizeTensorRT(It.IsAny<WorkspaceName>(), It.IsAny<StreamName>(), It.IsAny<ToolName>(), TensorRTMode.Basic, 1, 224, 160, 1, null));
        }

        [Fact]
        public void AnomalyDetectionAutoThresholdCoversEveryView()
        {
            // The tool tree is replaced by a single anomaly_detection tool, which is reached below
            // as an IRedTool.
            library.Setup(l => l.ListTools(It.IsAny<WorkspaceName>(), It.IsAny<StreamName>(), null)).Returns(
                "<tool_tree><tool id='anomaly' type='anomaly_detection' uuid='5b0b7a5c-8d9e-4f3a-9e7c-444444444444'><status ready='true' busy='false'/></tool></tool_tree>");
            // View 'few' has no positives and 'mixed' has one; the test requires both to appear in
            // the written thresholds.
            library.Setup(l => l.GetDatabaseSummary(It.IsAny<WorkspaceName>(), It.IsAny<StreamName>(), It.IsAny<ToolName>(), "", null)).Returns(
                "<database_summary><all><views>" +
                "<view name='few'><negatives range='[0.1,0.3]' count='3'>0.1 0.2 0.3</negatives><positives range='[0,0]' count='0'/></view>" +
                "<view name='mixed'><negatives range='[0.2,0.4]' count='2'>0.2 0.4</negatives><positives range='[0.6,0.9]' count='1'/></view>" +
                "</views></all></database_summary>");
            // Every database listing comes back empty, whatever its filter.
            library.Setup(l => l.ListDatabase(It.IsAny<WorkspaceName>(), It.IsAny<StreamName>(), It.IsAny<ToolName>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<bool>(), null)).Returns("<database filtered_views='0' scanning='false'/>");
            string thresholds = null;
            // The callback keeps the value written to any parameter path ending in
            // /region_thresholds.
            library.Setup(l => l.SetParameter(It.Is<string>(p => p.EndsWith("/region_thresholds")), It.IsAny<string>(), null))
                .Callback<string, string, ILibraryAccessContext>((path, value, context) => thresholds = value);

            ((Training.IRedTool)Tool("anomaly")).AutoThreshold();

            // Each view name must appear in quotes in the written value.
            Assert.Contains("\"few\"", thresholds);
            Assert.Contains("\"mixed\"", thresholds);
        }
    }
}
