/*
 * Exercises MigrationService against old project fixtures that OldProject builds and then disposes
 * at the end of each test. Every test reads the version from the project file with GetVersion and
 * passes it to CheckVersion before it reads the mode, models, images or class lists. The cases
 * cover accepted versions of both project kinds, class counts summed over several images_N.dat
 * files, projects refused for their version, kind or input type, and a project file with no
 * version at all.
 */
using System;
using System.Linq;
using PluginResources.RalbeLor;
using RalbeLor.Interface;
using RalbeLor.Service;
using Xunit;

namespace Converter.Tests
{
    public class MigrationTests
    {
        [Theory]
        [InlineData("2.2.1.0", "OneSegmentation", SupportedMode.Segmentation)]
        [InlineData("2.2.1.0", "OneClassification", SupportedMode.Classification)]
        [InlineData("3.1.1.0", "OneSegmentation", SupportedMode.Segmentation)]
        [InlineData("3.1.1.0", "OneClassification", SupportedMode.Classification)]
        public void OldProjectIsReadForConversion(string version, string projectType, SupportedMode mode)
        {
            using (var project = new OldProject(version, projectType))
            {
                var migration = new MigrationService();
                Assert.Equal(version, migration.GetVersion(project.File));
                Assert.True(migration.CheckVersion(version));
                Assert.Equal((mode, "Proj"), (migration.ToolMode, migration.ProjectName));

                // Sorting by Num first means the assertion does not depend on the order in which
                // GetSuaModelInfo returns the models.
                var models = migration.GetSuaModelInfo().OrderBy(m => m.Num).ToList();
                Assert.Equal(new[] { "model1", "model2" }, models.Select(m => m.ModelName));
                // Only the first model's capacity and its Scratch class weight are checked.
                Assert.Equal(("normal", 2.0), (models[0].ModelCapacity, models[0].ClassWeights["Scratch"]));

                var images = migration.GetImageInfo();
                Assert.Equal(new[] { ("a.png", "1"), ("b.png", "3") }, images.Select(i => (i.ImageFilesName, i.Set)));
                var label = images[0].Labels.Single();
                // Points[1].X is the X of the rectangle label's second point.
                Assert.Equal(("rectangle", 1, 30.0), (label.Shape, label.Class, label.Points[1].X));
                Assert.Single(images[0].Masks);
                Assert.Empty(images[1].Labels);
                Assert.False(migration.RoiApplied);

                var classes = migration.CheckClassList();
                // Each tuple is (class name, label count, image count).
                if (mode == SupportedMode.Segmentation)
                    Assert.Equal(new[] { ("Scratch", 1, 1), ("Dent", 0, 0), ("UnKnown", 0, 1) }, classes.Select(c => (c.ClassName, c.LabelCount, c.ImageCount)));
                else
                {
                    // For a classification project CheckClassList returns null, so class colours
                    // come from GetClassData and the image's class from SelectedClassName.
                    Assert.Null(classes);
                    Assert.Equal("#00FF00", migration.GetClassData()["Dent"]);
                    Assert.Equal("Scratch", images[0].SelectedClassName);
                }
            }
        }

        [Fact]
        public void ThirdVersionClassListCountsEveryImagesFile()
        {
            using (var project = new OldProject("3.1.1.0", "OneSegmentation"))
            {
                // The copy adds a second images file with the same content, so every expected
                // count doubles: Scratch goes from 1 label on 1 image to 2 on 2, UnKnown from 1
                // image to 2, and AllImageCount reaches 4 from two files of two images each.
                System.IO.File.Copy(System.IO.Path.Combine(project.Folder, "data", "images_0.dat"), System.IO.Path.Combine(project.Folder, "data", "images_1.dat"));
                var migration = new MigrationService();
                migration.CheckVersion(migration.GetVersion(project.File));
                var classes = migration.CheckClassList();
                Assert.Equal(new[] { ("Scratch", 2, 2), ("Dent", 0, 0), ("UnKnown", 0, 2) }, classes.Select(c => (c.ClassName, c.LabelCount, c.ImageCount)));
                Assert.Equal(4, migration.AllImageCount);
            }
        }

        [Theory]
        [InlineData("2.1.9.9", "OneSegmentation", 0)]
        [InlineData("2.2.1.0", "OneDetection", 0)]
        [InlineData("2.2.1.0", "OneSegmentation", 1)]
        public void VersionOrKindTheConverterDoesNotTakeIsRefused(string version, string projectType, int input)
        {
            using (var project = new OldProject(version, projectType, input))
            {
                var migration = new MigrationService();
                string read = migration.GetVersion(project.File);
                // StartUp refuses on exactly this condition and shows VersionAlert_Message.
                Assert.True(string.IsNullOrWhiteSpace(read) || !migration.CheckVersion(read));
                // This checks only the text of the refusal message resource, not that the message
                // is shown.
                Assert.Equal("TalmeVo Version Error", ResourcesRalbeLor.VersionAlert_Message);
            }
        }

        [Fact]
        public void ProjectFileWithoutVersionIsAnError()
        {
            using (var project = new OldProject("3.1.1.0", "OneSegmentation"))
            {
                // The rewritten file still holds ProjectType and InputImageType but no version
                // field, so GetVersion throws instead of returning an empty result.
                System.IO.File.WriteAllText(project.File, "{\"ProjectType\":\"OneSegmentation\",\"InputImageType\":0}");
                Assert.StartsWith("RalbeLor GetVersion Failed", Assert.Throws<Exception>(() => new MigrationService().GetVersion(project.File)).Message);
            }
        }
    }
}
