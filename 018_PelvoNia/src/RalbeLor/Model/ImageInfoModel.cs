/*
 * Carries one image's label data for conversion. Masks and Labels start as empty lists rather than
 * null. Set and SelectedClassName form the image's sample group name.
 */
using RalbeLor.Interface;
using System.Collections.Generic;
using System.Windows;

namespace RalbeLor.Model
{
    public class ImageInfoModel : IImageInfo
    {
        public string ImageFilesName { get; set; }
        public List<ILabelData> Masks { get; set; } = new List<ILabelData>();
        public List<ILabelData> Labels { get; set; } = new List<ILabelData>();
        public string Set { get; set; }
        public string Tag { get; set; }
        public string SelectedClassColor { get; set; }
        public string SelectedClassName { get; set; }
        public string SelectedClassOpacity { get; set; }
        public int InfoROIPosX { get; set; }
        public int InfoROIPosY { get; set; }
        public int InfoROIWidth { get; set; }
        public int InfoROIHeight { get; set; }
        /// <summary>
        /// When true, GetROI reads the ROI from InfoROIData; when false, it reads the four integer
        /// InfoROI fields above.
        /// </summary>
        public bool InfoROIAlreadySet { get; set; }
        public Rect InfoROIData { get; set; }

        public Size ImageSize { get; set; }

    }
}
