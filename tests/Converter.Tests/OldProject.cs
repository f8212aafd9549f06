/*
 * Builds a throwaway old-format project on disk for converter tests. The constructor creates a
 * temp folder with data, image and Model subfolders and writes JSON files shaped by the version,
 * and Dispose deletes the folder. A version starting with "2" puts classes and images into
 * Proj.sua and writes one data file per model. Any other version writes a minimal Proj.sua plus
 * class, image and model list files under data. Classification projects get a selected class per
 * image; others get null there.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Converter.Tests
{
    /// <summary>
    /// Writes a small old project (*.sua with its data and image folders) in the layout MigrationService
    /// reads: 2.x keeps classes and images in the project file and one *.dat per
    /// model; 3.x keeps classInfo.dat, images*.dat and ModelDataList.dat in data/.
    /// </summary>
    public sealed class OldProject : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps tests from sharing a folder; File is derived from it.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "sua_" + Guid.NewGuid().ToString("N"));
        public string File => Path.Combine(Folder, "Proj.sua");

        public OldProject(string version, string projectType, int input = 0)
        {
            Directory.CreateDirectory(Path.Combine(Folder, "data"));
            Directory.CreateDirectory(Path.Combine(Folder, "image"));
            Directory.CreateDirectory(Path.Combine(Folder, "Model"));
            // Any project type containing "Classification" counts, using an ordinal,
            // case-sensitive substring match.
            bool cls = projectType.Contains("Classification");
            if (version.StartsWith("2"))
            {
                // Labels in this layout refer to a class by Idx: 0 is Scratch and 1 is Dent.
                var classes = new[] { new { Num = 1, Idx = 0, ClassName = "Scratch", Color = "#FF0000", Weight = 2 }, new { Num = 2, Idx = 1, ClassName = "Dent", Color = "#00FF00", Weight = 1 } };
                // Points are "x,y" strings for the rectangle's two corners.
                var rect = new { Shape = "rectangle", Class = 0, StrokeThickness = 2.0, Points = new[] { "10,20", "30,40" } };
                var images = new object[]
                {
                    new { FileName = "a.png", ImageWidth = 100, ImageHeight = 80, ImageUseType = 1, SelectedClass = cls ? classes[0] : null,
                          UserLabelList = new[] { new { LabelClass = new { Idx = 0, ClassName = "Scratch" }, Shape = rect } },
                          PredictedLabelList = new object[0], MaskList = new[] { new { Shape = rect } }, ROI = new { Position = "0,0", Size = "100,80" } },
                    new { FileName = "b.png", ImageWidth = 100, ImageHeight = 80, ImageUseType = 2, SelectedClass = cls ? classes[1] : null,
                          UserLabelList = new object[0], PredictedLabelList = new object[0], MaskList = new object[0], ROI = new { Position = "0,0", Size = "100,80" } },
                };
                Write(File, new { Version = version, ProjectType = projectType, InputImageType = input,
                    ProjectInfo = new { Version = version, ProjectType = projectType, InspectionType = 0, InputImageType = input, ProjectName = "Proj" },
                    ClassList = classes, ImageList = images });
                // Model files are written in descending order, model2.dat first, each repeating
                // the full class list.
                for (int num = 2; num >= 1; num--)
                    Write(Path.Combine(Folder, "data", $"model{num}.dat"), new { Num = num, ModelName = $"model{num}", CreationDate = "2020-01-01", TrainCount = 1,
                        TrainTimeString = "00:01", BestLoss = 0.5, IsImported = false, ClassList = classes,
                        TrainParameter = new { NetworkCapacity = 1, ModelType = 0 },
                        ConfusionMatrixValues = new[] { new[] { 1, 0 }, new[] { 0, 1 } }, EvalResults = new[] { new { ImageName = "a.png" } } });
            }
            else
            {
                // This layout keeps only version, project type and input kind in the project file;
                // everything else lives under data.
                Write(File, new { Version = version, ProjectType = projectType, InputImageType = input });
                Write(Path.Combine(Folder, "data", "classInfo.dat"), new { ClassList = new[] { new { Name = "Scratch", Color = "#FF0000" }, new { Name = "Dent", Color = "#00FF00" } } });
                var roi = new { AlreadySet = true, PosX = 0, PosY = 0, Width = 100, Height = 80, Data = "0,0,100,80" };
                // Rectangles here carry Class 1 where the 2.x ones carry 0, and their stroke
                // thickness is an integer.
                var rect = new { Shape = "rectangle", Class = 1, StrokeThickness = 2, Points = new[] { "10,20", "30,40" } };
                // Set is a string ("1", "3"), whereas the 2.x images use a numeric ImageUseType
                // (1, 2).
                Write(Path.Combine(Folder, "data", "images_0.dat"), new object[]
                {
                    new { ImageFiles = new[] { new { FileName = "a.png" } }, Set = "1", SelectedClass = cls ? new { Name = "Scratch", Color = "#FF0000", Opacity = 1 } : null,
                          ROI = roi, Masks = new[] { new { Shape = rect } }, UserLabels = new[] { new { Shape = rect, Class = new { Name = "Scratch" } } }, ImageWidth = 100, ImageHeight = 80 },
                    new { ImageFiles = new[] { new { FileName = "b.png" } }, Set = "3", SelectedClass = cls ? new { Name = "Dent", Color = "#00FF00", Opacity = 1 } : null,
                          ROI = roi, Masks = new object[0], UserLabels = new object[0], ImageWidth = 100, ImageHeight = 80 },
                });
                // The model list names its classes and gives per-class wizard weights of 2 and 1,
                // matching the 2.x Weight values.
                Write(Path.Combine(Folder, "data", "ModelDataList.dat"), new[] { 1, 2 }.Select(num => new { Num = num, ModelName = $"model{num}", CreationDate = "2020-01-01",
                    TrainCount = 1, TrainTimeString = "00:01", BestLoss = 0.5, IsImported = false, TrainParameter = new { ModelCapacity = "Normal" },
                    RefenceClassList = new[] { new { Name = "Scratch", TrainWizardClassWeight = 2 }, new { Name = "Dent", TrainWizardClassWeight = 1 } } }));
            }
        }

        /// <summary>
        /// Newtonsoft's default settings write null members such as an unset SelectedClass as null
        /// rather than omitting them.
        /// </summary>
        static void Write(string path, object content) => System.IO.File.WriteAllText(path, JsonConvert.SerializeObject(content));

        /// <summary>
        /// Deletes the folder with everything written into it.
        /// </summary>
        public void Dispose() => Directory.Delete(Folder, true);
    }
}
