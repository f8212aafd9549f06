using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PelvoNia.ProjectService.ProjectLoader.Loader;
using PelvoNia.ProjectService.ProjectLoader.OldModels.ProjectModels;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters;
using Xunit;

namespace Converter.Tests
{
    public class LoaderTests
    {
        [Theory]
        [InlineData("OneSegmentation", InspectionType.Segmentation)]
        [InlineData("OneClassification", InspectionType.Classification)]
        public void LoadersReadAnOldProject(string projectType, InspectionType inspection)
        {
            using (var project = new OldProject("2.2.1.0", projectType, inspection: (int)inspection))
            {
                var info = new OldProjectLoader(project.File).LoadOldProjectInfo();
                Assert.Equal(("2.2.1.0", projectType, inspection), (info.Version, info.ProjectType.ToString(), info.InspectionType));

                var modelLoader = new ModelDataLoader(info.Version, project.Folder, info.InspectionType, info.ProjectType);
                var models = modelLoader.GetTrainModelList();
                Assert.Equal(new[] { 1, 2 }, models.Select(m => m.Num));
                modelLoader.MigrateConfusionMatrix(models);
                modelLoader.MigrateTestParameters(models);
                modelLoader.MigrateTrainImagePath(models, null);
                var model = models[0];
                Assert.Equal(new[] { 1, 0 }, model.ConfusionMatrixOfTest.ConfusionMatrixValues[0]);
                Assert.Empty(model.EvalResultsOfTrain);
                Assert.Equal(Path.Combine(project.Folder, "image", "a.png"), model.EvalResultsOfTest.Single().ImagePath);
                Assert.True(model.IsVisualDebugger);
                Assert.Equal(new[] { ("Scratch", 2), ("Dent", 1) }, model.TestParameterOfTest.Select(t => (t.ClassName, t.Weight)));

                var data = JsonConvert.DeserializeObject<ProjectDataModel>(File.ReadAllText(project.File));
                new ImageDataLoader(project.Folder, data.ClassList, data.ImageList).MigrationImages();
                var image = data.ImageList[0];
                Assert.Equal(Path.Combine(project.Folder, "image", "a.png"), image.FilePath);
                Assert.Same(data.ClassList[0], image.UserLabelList.Single().LabelClass);
                if (inspection == InspectionType.Classification)
                    Assert.Same(data.ClassList[1], data.ImageList[1].SelectedClass);
            }
        }

        [Theory]
        [InlineData("2.1.2.19", false)]
        [InlineData("2.1.2.20", true)]
        [InlineData("2.2", false)]
        public void TrainModelsAreReadFromVersion21220On(string version, bool read)
        {
            using (var project = new OldProject("2.2.1.0", "OneSegmentation"))
                Assert.Equal(read, new ModelDataLoader(version, project.Folder, InspectionType.Segmentation, ProjectType.OneSegmentation).GetTrainModelList() != null);
        }

        [Theory]
        [InlineData(InspectionType.Defect, ModelType.Dolphin, ModelType.Sensitive)]
        [InlineData(InspectionType.Defect, ModelType.Contextual, ModelType.Contextual)]
        [InlineData(InspectionType.Segmentation, ModelType.Dolphin, ModelType.Dolphin)]
        public void DefectProjectsKeepOnlySensitiveOrContextualModels(InspectionType inspection, ModelType before, ModelType after)
        {
            var model = new TrainModel { TrainParameter = new TrainParameterModel { ModelType = before }, ConfusionMatrixOfTest = new ConfusionMatrixModel(), EvalResultsOfTest = new List<EvalResultModel>() };
            new ModelDataLoader("2.2.1.0", "p", inspection, ProjectType.OneSegmentation).MigrateConfusionMatrix(new[] { model });
            Assert.Equal(after, model.TrainParameter.ModelType);
        }

        [Fact]
        public void ImagesAreGroupedAndTemporaryAddedImagesRemoved()
        {
            using (var project = new OldProject("2.2.1.0", "OneSegmentation"))
            {
                var images = Enumerable.Range(0, 4).Select(i => new ImageModel { Num = i }).ToList();
                var loader = new ImageDataLoader(project.Folder, new List<ClassBaseModel>(), images);
                loader.RestoreGroupImages(2);
                Assert.Equal(new[] { 2, 3 }, images[3].GroupList.Select(i => i.Num));

                string added = Path.Combine(project.Folder, "added.png"), kept = Path.Combine(project.Folder, "kept.png");
                File.WriteAllText(added, ""); File.WriteAllText(kept, "");
                File.WriteAllLines(loader.TempImagePath, new[] { "add" + added, "del" + kept });
                loader.SyncTempImages();
                Assert.Equal((false, true, false), (File.Exists(added), File.Exists(kept), File.Exists(loader.TempImagePath)));
            }
        }
    }
}
