/*
 * Rebinds deserialized image records to the project's image folder and class list, links each
 * image to its fixed-size group, and deletes image files named in a leftover list file.
 * MigrationImages reads ParentImageFolder and ClassList, both set by the constructor.
 * RestoreGroupImages only rewires Images in memory, while SyncTempImages only touches disk through
 * TempImagePath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

using PelvoNia.ProjectService.ProjectLoader.OldModels;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels;
using PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels;

namespace PelvoNia.ProjectService.ProjectLoader.Loader
{
    public class ImageDataLoader : IImageDataLoader
    {
        #region fields
        public string ParentImageFolder { get; set; }
        public string TempImagePath { get; set; }
        public IList<ClassBaseModel> ClassList { get; set; }
        public IList<ImageModel> Images { get; set; }

        #endregion

        #region constructor
        public ImageDataLoader(string projectFolder, IList<ClassBaseModel> classList, IList<ImageModel> images)
        {
            ParentImageFolder = Path.Combine(projectFolder, "image");
            TempImagePath = Path.Combine(projectFolder, "temp_imagelist.txt");
            ClassList = classList;
            Images = images;
        }
        #endregion

        #region public methods

        public void MigrationImages()
        {
            foreach (var item in Images)
            {
                MigrationImagePath(item);
                RestoreClass(item);
                RestoreUserLabel(item);
                RestorePredictedLabel(item);
            }
        }

        /// <summary>
        /// Groups are consecutive runs of groupCount images. With groupCount 3, index 4 gives
        /// remainder 1, so image 4 gets Images[3] to Images[5]; each image receives its own new
        /// list of its run.
        /// </summary>
        public void RestoreGroupImages(int groupCount)
        {
            int index = 0;
            foreach (var item in Images)
            {
                int remainder = index == 0 ? 0 : (index % groupCount);
                var groups = new List<ImageModel>();
                for (int i=0; i < groupCount; i++)
                {
                    groups.Add(Images[index - remainder + i]);
                }
                item.GroupList = new List<ImageModel>(groups);  //객체 복사
                index = index + 1;
            }
        }

        /// <summary>
        /// Each list-file line is a three-character tag followed by a path. Files whose first line
        /// carries the tag "add" are deleted, then the list file itself.
        /// </summary>
        public void SyncTempImages()
        {
            var tempPath = TempImagePath;
            try
            {
                if (!File.Exists(tempPath))
                {
                    return;
                }

                List<TempImageModel> allLines = new List<TempImageModel>();
                using (var sr = File.OpenText(tempPath))
                {
                    while (!sr.EndOfStream)
                    {
                        var line = sr.ReadLine();
                        // A line shorter than three characters throws here, and the catch then
                        // leaves the list file on disk.
                        var type = line.Substring(0, 3);
                        var path = line.Substring(3);
                        allLines.Add(new TempImageModel(type, path));
                    }
                };

                // DistinctBy keeps only the first line for each path, so a path first listed with
                // another tag is kept even if an "add" line follows.
                allLines = allLines.DistinctBy(l => l.Path).Where(l => l.Type.Equals("add")).ToList();
                // Deletions run concurrently, and the existence check skips files that are already
                // gone.
                Parallel.For(0, allLines.Count, i =>
                {
                    var removePath = allLines[i].Path;
                    if (File.Exists(removePath))
                        File.Delete(removePath);
                });

                // Skipped whenever any earlier step throws.
                File.Delete(tempPath);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        #endregion

        #region private methods
        private void MigrationImagePath(ImageModel item)
        {
            item.FilePath = Path.Combine(ParentImageFolder, item.FileName);
        }

        /// <summary>
        /// Replaces the deserialized class with the ClassList entry of equal Idx, so images share
        /// the list's instances; with no match the old object stays. RestoreLabelClass does the
        /// same for each label.
        /// </summary>
        private void RestoreClass(ImageModel item)
        {
            if (item.SelectedClass == null) return;
            var clazz = ClassList.FirstOrDefault(c => c.Idx == item.SelectedClass.Idx);
            if (clazz == null) return;
            item.SelectedClass = clazz;
        }

        private void RestoreUserLabel(ImageModel item)
        {
            foreach(var labelData in item.UserLabelList)
            {
                RestoreLabelClass(labelData);
            }
        }

        private void RestorePredictedLabel(ImageModel item)
        {
            foreach (var labelData in item.PredictedLabelList)
            {
                RestoreLabelClass(labelData);
            }
        }

        private void RestoreLabelClass(LabelModel labelData)
        {
            if (labelData.LabelClass == null) return;
            var clazz = ClassList.FirstOrDefault(c => labelData.LabelClass != null && c.Idx == labelData.LabelClass.Idx);
            if (clazz == null) return;
            labelData.LabelClass = clazz;
        }

        #endregion
    }

    public static class LinqExtention
    {
        /// <summary>
        /// Lazy: yields each element whose key is seen for the first time, in source order.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }
    }
}
