/*
 * Checks DeferChangedSignal on three objects created through a fresh Engine.Training() control: a
 * stream database, a tool database and tool parameters. Each test counts or records the Changed
 * events raised while a deferral is open and after it is disposed.
 */
using System.Collections.Generic;
using BeldeVia.Training;
using Xunit;

namespace Local.Tests
{
    /// <summary>
    /// The converter plug-in (018) imports its images under one DeferChangedSignal: the stream
    /// database holds its Changed back until the deferral is disposed, and not a moment longer.
    /// </summary>
    public class DeferredChangeTests
    {
        [Fact]
        public void StreamDatabase_HoldsChangedWhileDeferredAndSignalsOnceWhenTheDeferralEnds()
        {
            using (var control = Engine.Training())
            {
                var database = control.Workspaces.Add("import").Streams.Add("s").Database;
                int changed = 0;
                // Counts every Changed event, whatever views it carries.
                database.Changed += views => changed++;

                using (database.DeferChangedSignal())
                {
                    database.AddImage(ArrayImage.Grey(8, (x, y) => 0), "a.png");
                    database.AddImage(ArrayImage.Grey(8, (x, y) => 255), "b.png");
                    // Two additions made inside the deferral have raised nothing yet.
                    Assert.Equal(0, changed);
                }
                // Disposing the deferral raises exactly one Changed for both additions, not one
                // per image.
                Assert.Equal(1, changed);

                database.AddImage(ArrayImage.Grey(8, (x, y) => 128), "c.png");
                // Outside a deferral each AddImage signals at once, so the count reaches 2.
                Assert.Equal(2, changed);
            }
        }

        [Fact]
        public void ToolDatabase_AWholeRefreshStaysWholeWhenKeyedChangesFollowInTheDeferral()
        {
            using (var control = Engine.Training())
            {
                var database = control.Workspaces.Add("import").Streams.Add("s").Tools.Add("r", BeldeVia.ToolType.RedStandard).Database;
                // a.png is added before the handler is attached, so its own signal is not
                // recorded, and it gives the bookmark filter 'a*' an image to match.
                database.AddImage(ArrayImage.Grey(8, (x, y) => 0), "a.png");
                var signalled = new List<ICollection<ViewKey>>();
                database.Changed += views => signalled.Add(views);

                using (database.DeferChangedSignal())
                {
                    database.AddImage(ArrayImage.Grey(8, (x, y) => 255), "b.png");
                    database.SetBookmark("name='a*'", true);
                }
                // Exactly one signal arrives and its views are null: the whole refresh caused by
                // the added image stays whole even though a keyed bookmark change follows it.
                Assert.Null(Assert.Single(signalled));
            }
        }

        [Fact]
        public void ToolParameters_NestedDeferralsStillSignalWhenTheInnerOneEndsFirst()
        {
            using (var control = Engine.Training())
            {
                var parameters = (IToolParameters)control.Workspaces.Add("import").Streams.Add("s").Tools.Add("b", BeldeVia.ToolType.Blue).ParametersBase;
                var signalled = new List<string>();
                parameters.Changed += name => signalled.Add(name);

                using (parameters.DeferChangedSignal())
                {
                    using (parameters.DeferChangedSignal())
                        parameters["processing/sampling_density"] = "3";
                    // Ending the inner deferral raises nothing while the outer one is still open.
                    Assert.Empty(signalled);
                }
                // The changed name arrives once, and only after the outer deferral ends.
                Assert.Equal(new[] { "processing/sampling_density" }, signalled);
            }
        }
    }
}
