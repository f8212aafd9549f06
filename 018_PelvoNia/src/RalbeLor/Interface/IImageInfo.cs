/*
 * Declares one image's data for conversion: the file name, set and tag, the selected class colour,
 * name and opacity as strings, the ROI, mask and label lists, and the image size.
 */
using System.Collections.Generic;
using System.Windows;

namespace RalbeLor.Interface
{
    public interface IImageInfo
    {
        string ImageFilesName { get; set; }
        string Set { get; set; }
        string Tag { get; set; }
        
        string SelectedClassColor { get; set; }
        string SelectedClassName { get; set; }
        string SelectedClassOpacity { get; set; }

        /// <summary>
        /// The ROI is stored both as four ints and as the Rect below, plus an already-set flag, and
        /// nothing here links these values to each other.
        /// </summary>
        int InfoROIPosX { get; set; }
        int InfoROIPosY { get; set; }
        int InfoROIWidth { get; set; }
        int InfoROIHeight { get; set; }
        bool InfoROIAlreadySet { get; set; }
        Rect InfoROIData { get; set; }

        List<ILabelData> Masks { get; set; }
        List<ILabelData> Labels { get; set; }
        /// <summary>
        /// ImageSize is a WPF Size, which holds doubles, while the ROI fields above are ints.
        /// </summary>
        Size ImageSize { get; set; }
    }
}
