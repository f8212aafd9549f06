/*
 * Defines MVVM Light messages that carry a new expert-mode or preview-mode flag, and an IFileInfo
 * wrapper around System.IO.FileInfo.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.UI
{
    public class IsExpertModeChangedMessage:MessageBase
    {
        public IsExpertModeChangedMessage(bool isExpertMode)
        {
            IsExpertMode = isExpertMode;
        }

        public bool IsExpertMode { get; }
    }

    public class IsPreviewModeChangedMessage : MessageBase
    {
        public IsPreviewModeChangedMessage(bool isPreviewMode)
        {
            IsPreviewMode = isPreviewMode;
        }

        public bool IsPreviewMode { get; }
    }

    public class FileInfo : IFileInfo
    {
        /// <summary>
        /// Name, FullName and Extension are read once here, and the wrapped object stays available
        /// through SystemFileInfo for anything else a caller needs.
        /// </summary>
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
