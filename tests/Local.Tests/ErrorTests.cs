/*
 * Drives a training control into a series of refusals and checks that each one surfaces as the
 * exception type its engine error code maps to. The refusals are a duplicate stream name, an
 * unknown parameter path, an empty filter with a negative count, and a filter that fails to parse.
 * It then passes raw codes straight to Library.Check to pin the mapping for codes no refusal
 * reaches, including an unknown code that falls back to the base exception.
 */
using System;
using BeldeVia;
using BeldeVia.Training;
using Xunit;
using InvalidOperationException = BeldeVia.InvalidOperationException;
using ToolType = BeldeVia.ToolType;

namespace Local.Tests
{
    public class ErrorTests
    {
        [Fact]
        public void EngineRefusals_ComeBackAsTheExceptionsTheirCodesName()
        {
            using (var control = Engine.Training())
            {
                var ws = control.Workspaces.Add("errors");
                var stream = ws.Streams.Add("s");
                var tool = stream.Tools.Add("red", ToolType.RedStandard);
                // Because of the alias at the top, this is the project's
                // InvalidOperationException, not the System one; its message begins with the
                // stream's quoted name.
                var ex = Assert.Throws<InvalidOperationException>(() => ws.Streams.Add("s"));
                Assert.StartsWith("Stream 's'", ex.Message);
                // Parameter paths nest workspace, stream and tool names; an unknown leaf under a
                // valid tool is NotFound.
                Assert.Throws<NotFoundException>(() => ((BeldeVia.Control)control).LibraryAccess.GetParameter("workspaces/errors/streams/s/tools/red/no_such_parameter"));
                Assert.Throws<InvalidArgumentException>(() => tool.Database.SelectTrainingSet("", -1));
                tool.Database.AddImage(ArrayImage.Grey(8, (x, y) => 9), "a.png");
                var parse = Assert.Throws<FilterParseError>(() => tool.Database.SelectTrainingSet("all and bogus=1", 1));
                // Before and After split the filter text where parsing stops: 'all and ' is read,
                // 'bogus=1' is where the parser gives up.
                Assert.Equal("all and ", parse.Before);
                Assert.Equal("bogus=1", parse.After);
                // The codes no refusal above reaches each name their own type; an unknown code the base type.
                foreach (var (code, expected) in new[] { (1000u, typeof(RuntimeException)), (2000u, typeof(LogicException)), (6000u, typeof(NotInitializedException)), (7u, typeof(BeldeVia.Exception)) })
                    Assert.IsType(expected, Record.Exception(() => BeldeVia.Local.Library.Check(code)));
            }
        }
    }
}
