/*
 * Declares the fields shared by project images: numbering and group index, file name and path,
 * width, height, channel and depth, the set the image is used in, and a trained flag.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IImageBase
    {
        int Num { get; set; }
        int Idx { get; set; }
        int GroupIdx { get; set; }
        string FileName { get; set; }
        string FilePath { get; set; }
        int ImageWidth { get; set; }
        int ImageHeight { get; set; }
        int ImageChannel { get; set; }
        int ImageDepth { get; set; }
        ImageUseType ImageUseType { get; set; }
        bool IsTrained { get; set; }
        /// <summary>
        /// Each image carries its own list of ImageModel entries for its group.
        /// </summary>
        List<ImageModel> GroupList { get; set; }
    }
}
