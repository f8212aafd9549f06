/*
 * Builds a node model of two mocked nodes and a mocked blue database that lists one view. That
 * view's marking holds three features and three matches. The test runs Optimize and checks which
 * feature positions and ids end up on the nodes.
 */
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Training;
using BeldeVia.Training.ModelExtensions;
using Moq;
using Xunit;

namespace BeldeVia.ObjectModel.Tests
{
    /// <summary>
    /// A node model optimised from the matches of a blue database's views.
    /// </summary>
    public class ModelExtensionsTests
    {
        [Fact]
        public void OptimizeTakesOnlyTheModelsMatchesAboveTheThreshold()
        {
            // SetupAllProperties lets Position and Fielding keep the values that Optimize writes
            // to them.
            var nodes = Enumerable.Range(0, 2).Select(_ => new Mock<INode>().SetupAllProperties().Object).ToList();
            var nodeList = new Mock<INodeList>();
            nodeList.Setup(l => l.Count).Returns(2);
            nodeList.Setup(l => l[It.IsAny<int>()]).Returns((int i) => nodes[i]);
            // A new enumerator is returned on each call, so every enumeration starts from the
            // first node.
            nodeList.Setup(l => l.GetEnumerator()).Returns(() => nodes.GetEnumerator());
            var model = new Mock<INodeModel>();
            model.Setup(m => m.Name).Returns("m");
            model.Setup(m => m.Nodes).Returns(nodeList.Object);
            // Only the first match is for model m with a high score (0.9, features 0 and 1, which
            // are A at 1,2 and B at 3,4). The second is for m but scores 0.2, and the third scores
            // 0.9 but belongs to model other.
            var marking = (IBlueMarking)Marking.Create(MarkingTests.Xml("<marking tool_type='" + ToolType.Blue.ToLibraryName() + "'>" +
                "<view size='10x10' pose='1,0,0,1,0,0'><blue><feat id='A' loc='1,2' size='4x4' angle='0'/><feat id='B' loc='3,4' size='4x4' angle='0'/><feat id='C' loc='9,9' size='4x4' angle='0'/>" +
                "<match model_type='node' model_id='m' score='0.9'><pose matrix='1,0,0,1,0,0'/><feat idx='0'/><feat idx='1'/></match>" +
                "<match model_type='node' model_id='m' score='0.2'><pose matrix='1,0,0,1,0,0'/><feat idx='2'/><feat idx='2'/></match>" +
                "<match model_type='node' model_id='other' score='0.9'><pose matrix='1,0,0,1,0,0'/><feat idx='2'/><feat idx='2'/><feat idx='2'/></match></blue></view></marking>"), null, null, null);
            var database = new Mock<IBlueDatabase>();
            database.Setup(d => d.List(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<bool>())).Returns(new List<SortedViewKey> { new SortedViewKey(ViewKey.Parse("a.png[0][0]")) });
            database.Setup(d => d.GetMarking(It.IsAny<FrameKey>())).Returns(marking);

            model.Object.Optimize(database.Object, false, 0.5, false, true, true, false);

            // Each node takes the location of its matched feature in order, and its Fielding holds
            // that feature's id.
            Assert.Equal(new[] { new Point(1, 2), new Point(3, 4) }, nodes.Select(n => n.Position));
            Assert.Equal(new[] { "A", "B" }, nodes.Select(n => string.Join(",", n.Fielding)));
        }
    }
}
