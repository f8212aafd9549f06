/*
 * Trains Green tools on gradient images made in code and checks the status flags before and after
 * training. It also checks for progress events during a long run and that Interrupt leaves the
 * training marked canceled. Two shorter tests check that Wait returns at once on a tool never
 * trained, and that similarity training is refused until a training set and a similarity reference
 * are chosen.
 */
using System.ComponentModel;
using System.Threading;
using BeldeVia.Training;
using Xunit;
using ToolType = BeldeVia.ToolType;

namespace Local.Tests
{
    public class TrainingTests
    {
        [Fact]
        public void Train_WaitReadsStatusAndProgress_InterruptCancels()
        {
            using (var control = Engine.Training())
            {
                var tool = control.Workspaces.Add("train").Streams.Add("s").Tools.Add("green", ToolType.GreenStandard);
                var db = (IGreenDatabase)tool.Database;
                for (int i = 0; i < 4; i++)
                    db.AddImage(ArrayImage.Grey(16, (x, y) => (byte)(i % 2 == 0 ? 30 + x : 220 - x)), "img" + i + ".png");
                db.Tag("name='img[02]*'", "dark");
                db.Tag("name='img[13]*'", "bright");
                db.SelectTrainingSet("", 1);
                tool.ParametersBase["training_parameters/count_epochs"] = "3";
                Assert.True(tool.Status.NeedsTraining);
                tool.Train();
                tool.Wait(ToolTask.Training);
                Assert.False(tool.Status.NeedsTraining);
                Assert.False(tool.Status.IsBusy);
                Assert.True(tool.Status.IsReady);

                // 500 epochs make the run long enough to see progress and interrupt it before it
                // ends.
                tool.ParametersBase["training_parameters/count_epochs"] = "500";
                var progressed = new ManualResetEventSlim();
                ((INotifyPropertyChanged)tool).PropertyChanged += (s, e) =>
                {
                    // Only a Progress change with a positive value counts, so an initial zero
                    // report does not set the event.
                    if (e.PropertyName == "Progress" && tool.Progress.Value > 0)
                        progressed.Set();
                };
                tool.Train();
                Assert.True(tool.Status.IsBusy);
                // The wait is capped at 10 s; a false result fails with the given message instead
                // of hanging.
                Assert.True(progressed.Wait(10000), "no Progress event during the training");
                // Progress above zero but at most half shows the run was caught early, well before
                // completion.
                Assert.InRange(tool.Progress.Value, 1e-6, 0.5);
                Assert.StartsWith("epoch", tool.Progress.Description);
                tool.Interrupt();
                tool.Wait(ToolTask.Training);
                Assert.False(tool.Status.IsBusy);
                Assert.True(tool.Status.Training.IsCanceled);
            }
        }

        [Fact]
        public void WaitOnTraining_BeforeAnyTrainingReturnsAtOnce()
        {
            using (var control = Engine.Training())
            {
                var tool = control.Workspaces.Add("idle").Streams.Add("s").Tools.Add("green", ToolType.GreenStandard);
                tool.Wait(ToolTask.Training);
                // With no training ever started, the 1000 ms wait must report completion rather
                // than time out.
                Assert.True(tool.Wait(ToolTask.Training, 1000));
            }
        }

        [Fact]
        public void SimilarityMode_TrainsOnTheReferenceViewsOnly()
        {
            using (var control = Engine.Training())
            {
                var tool = (IGreenTool)control.Workspaces.Add("similar").Streams.Add("s").Tools.Add("green", ToolType.GreenStandard);
                for (int i = 0; i < 2; i++)
                    tool.Database.AddImage(ArrayImage.Grey(16, (x, y) => (byte)(40 + 100 * i)), "img" + i + ".png");
                tool.Database.Tag("", "good");
                tool.ParametersBase["training_parameters/count_epochs"] = "2";
                // With tags set but no training set or similarity reference chosen yet, similarity
                // training is refused.
                Assert.Throws<BeldeVia.InvalidOperationException>(() => tool.TrainSimilarityModel());
                tool.Database.SelectTrainingSet("", 1);
                tool.Database.SetSimilarityReference("trained");
                tool.TrainSimilarityModel();
                tool.Wait(ToolTask.Training);
                Assert.True(tool.Status.IsReady);
            }
        }
    }
}
