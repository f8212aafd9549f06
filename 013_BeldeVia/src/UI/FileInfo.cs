/*
 * Adapts a System.IO.FileInfo to IFileInfo, copying its name, full path and extension at
 * construction and keeping the wrapped object for callers that need more.
 */
using System.IO;

namespace BeldeVia.UI
{
    public class FileInfo : IFileInfo
    {
        public FileInfo(System.IO.FileInfo systemFileInfo)
        {
            Name = systemFileInfo.Name;
            FullName = systemFileInfo.FullName;
            Extension = systemFileInfo.Extension;
            SystemFileInfo = systemFileInfo;
        }

        public string Name { get; }
        public string FullName { get; }
        public string Extension { get; }
        public System.IO.FileInfo SystemFileInfo { get; }
    }
}
