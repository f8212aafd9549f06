/*
 * Walks a training workspace through its life cycle: add, fill, save, close, reopen, change
 * display name, export and import as a copy, and remove, checking names and contents at each step.
 * A second test checks that a name containing an apostrophe is listed and still accepts
 * parameters. A third checks that tools switched to quick high-detail types keep their type and a
 * parameter after saving and reopening.
 */
using System.Linq;
using BeldeVia.Training;
using Xunit;

namespace Local.Tests
{
    public class WorkspaceTests
    {
        [Fact]
        public void Workspaces_CreateListOpenSaveCloseRenameRemoveExportImport()
        {
            using (var control = Engine.Training())
            {
                IWorkspace ws = control.Workspaces.Add("alpha");
                Assert.True(ws.IsOpen);
                var database = ws.Streams.Add("s").Tools.Add("r", BeldeVia.ToolType.RedStandard).Database;
                // Thirty 16-pixel images with grey 0, 8, …, 232 (8*i for i up to 29), each
                // distinct and within a byte.
                for (int i = 0; i < 30; i++)
                    database.AddImage(ArrayImage.Grey(16, (x, y) => (byte)(8 * i)), "img" + i + ".png");
                Assert.Equal(30, database.List().Count);
                ws.Save();
                Assert.False(ws.IsModified);
                // A closed workspace stays listed under its name but is no longer open.
                ws.Close();
                Assert.False(control.Workspaces["alpha"].IsOpen);
                Assert.Equal(new[] { "alpha" }, control.Workspaces.Names);

                ws = control.Workspaces["alpha"];
                // Reopened from a fresh lookup, the workspace must bring back its stream, its tool
                // and all thirty views from the saved state.
                ws.Open();
                Assert.Equal(new[] { "r" }, ws.Streams["s"].Tools.Names);
                Assert.Equal(30, ws.Streams["s"].Tools["r"].Database.List().Count);
                // DisplayName is what the listing shows; removal below goes by UniqueName instead.
                ws.DisplayName = "beta";
                Assert.Contains("beta", control.Workspaces.Select(w => w.DisplayName));

                using (var exported = ws.Export())
                {
                    // The export is imported as 'gamma' while its stream is still open; once the
                    // original is removed, only this copy remains, hence exactly one workspace.
                    var copy = control.Workspaces.Add("gamma", exported);
                    Assert.Equal(new[] { "r" }, copy.Streams["s"].Tools.Names);
                }
                control.Workspaces.Remove(ws.UniqueName);
                Assert.DoesNotContain("beta", control.Workspaces.Select(w => w.DisplayName));
                Assert.Single(control.Workspaces);
            }
        }

        [Fact]
        public void WorkspaceNameWithApostrophe_IsListed()
        {
            using (var control = Engine.Training())
            {
                // The apostrophe must survive in the names list, and parameter paths under this
                // workspace must still resolve.
                var tool = control.Workspaces.Add("Bob's line").Streams.Add("s").Tools.Add("r", BeldeVia.ToolType.RedStandard);
                Assert.Equal(new[] { "Bob's line" }, control.Workspaces.Names);
                tool.ParametersBase["training_parameters/count_epochs"] = "2";
                Assert.Equal("2", tool.ParametersBase["training_parameters/count_epochs"]);
            }
        }

        [Fact]
        public void QuickHighDetailTools_ListAgainAfterReopening()
        {
            using (var control = Engine.Training())
            {
                var ws = control.Workspaces.Add("quick");
                var tools = ws.Streams.Add("s").Tools;
                // Each tool is created with a standard type and then switched to its quick
                // high-detail type by setting Type.
                tools.Add("r", BeldeVia.ToolType.RedStandard).Type = BeldeVia.ToolType.RedHighDetailQuick;
                tools.Add("g", BeldeVia.ToolType.GreenStandard).Type = BeldeVia.ToolType.GreenHighDetailQuick;
                ((IRedHighDetailParameters)tools["r"].ParametersBase).AutoThresholdOn = true;
                ws.Save();
                ws.Close();

                ws = control.Workspaces["quick"];
                ws.Open();
                tools = ws.Streams["s"].Tools;
                Assert.Equal(BeldeVia.ToolType.RedHighDetailQuick, tools["r"].Type);
                Assert.True(((IRedHighDetailParameters)tools["r"].ParametersBase).AutoThresholdOn);
                Assert.Equal(BeldeVia.ToolType.GreenHighDetailQuick, tools["g"].Type);
            }
        }
    }
}
