using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Lists the files to add to a database: a named file as it is (no folder), a named folder with
    /// every file below it, each with the folder path from the named folder down (for "D:\a\cats" holding
    /// "sub\x.png" the folder is "cats\sub"), so the image names keep the folder structure.
    /// </summary>
    public class ImageFileProvider : IImageFileProvider
    {
        public List<Tuple<string, IFileInfo>> GetAllImageFiles(IEnumerable<string> fileNames)
        {
            var result = new List<Tuple<string, IFileInfo>>();
            foreach (var name in fileNames ?? Enumerable.Empty<string>())
            {
                if (Directory.Exists(name))
                {
                    var root = new DirectoryInfo(name);
                    var parent = root.Parent?.FullName ?? root.FullName;
                    foreach (var file in root.EnumerateFiles("*", SearchOption.AllDirectories).OrderBy(f => f.FullName, StringComparer.Ordinal))
                        result.Add(Tuple.Create(RelativePath(parent, file.DirectoryName), (IFileInfo)new BeldeVia.UI.FileInfo(file)));
                }
                else if (File.Exists(name))
                {
                    result.Add(Tuple.Create(string.Empty, (IFileInfo)new BeldeVia.UI.FileInfo(new System.IO.FileInfo(name))));
                }
            }
            return result;
        }

        private static string RelativePath(string parent, string directory) =>
            directory.Substring(parent.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
    }
}
