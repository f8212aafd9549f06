/*
 * Declares the reading side of a migration. It locates the project path and its version, lists
 * model rows and image info, returns the image folder, and builds class data and class lists. It
 * also holds the tool mode, project name and type, an ROI flag and the total image count.
 */
using RalbeLor.Model;
using System.Collections.Generic;
using System.IO;

namespace RalbeLor.Interface
{
    public interface IMigration
    {
        SupportedMode ToolMode { get; set; }
        string ProjectName { get; set; }
        string ProjectType { get; set; }
        bool RoiApplied { get; set; }
        int AllImageCount { get; set; }

        string GetProjectFullPath();
        string GetVersion(string projectFullPath);
        List<IHighDetailModel> GetSuaModelInfo();
        List<IImageInfo> GetImageInfo();
        DirectoryInfo GetImagePath();
        bool Exists(string path);
        /// <summary>
        /// Versions come in as strings, and this method turns one into an int.
        /// </summary>
        int ConvertVersionToInt(string version);
        bool CheckVersion(string version);
        Dictionary<string, string> GetClassData();
        List<MultiRedInfoModel> CheckClassList();
        /// <summary>
        /// Takes an existing list plus a total count and returns a new list, with no change shown
        /// to the input.
        /// </summary>
        List<MultiRedInfoModel> CreateRaltefenClassList(List<MultiRedInfoModel> originDatas, int allCount);
        string GetPath();
    }

    /// <summary>
    /// Lists the tool modes, classification and segmentation, with NotSupported as the remaining
    /// value.
    /// </summary>
    public enum SupportedMode
    {
        Classification,
        Segmentation,
        NotSupported
    }
}
