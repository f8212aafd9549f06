/*
 * Holds one image of an old project: where it sits in the list and in its group, its file, pixel
 * size, channels and depth, its use type and whether it has been trained on, the chosen and
 * predicted class, label and mask lists, two areas and the score and uncertainty results.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels;
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public class ImageModel : IClassificationTypeImage, ILabelTypeImage, UIImage
    {
        public int Num { get; set; }
        public int Idx { get; set; }
        public int GroupIdx { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public int ImageChannel { get; set; }
        public int ImageDepth { get; set; }
        public ImageUseType ImageUseType { get; set; }
        public bool IsTrained { get; set; }
        /// <summary>
        /// A list of the same type, so an image can hold other images of its group, each of which
        /// has its own GroupList.
        /// </summary>
        public List<ImageModel> GroupList { get; set; }
        public ClassBaseModel SelectedClass { get; set; }
        public ClassBaseModel PredictedClass { get; set; }
        /// <summary>
        /// The three lists start empty, so a newly built image can be added to without a null
        /// check.
        /// </summary>
        public List<LabelModel> UserLabelList { get; set; } = new List<LabelModel>();
        public List<LabelModel> PredictedLabelList { get; set; } = new List<LabelModel>();
        public List<MaskModel> MaskList { get; set; } = new List<MaskModel>();
        public ROIModel ROI { get; set; }
        /// <summary>
        /// ROI and CROP share the ROIModel type; IsSetROI is a separate flag and nothing here keeps
        /// it in step with ROI.
        /// </summary>
        public ROIModel CROP { get; set; }
        public bool IsSetROI { get; set; }
        public double MaxScore { get; set; }
        public List<double> ProbMap { get; set; }
        public double MaxUncertainty { get; set; }
        public List<double> UncertaintyMap { get; set; }
    }
}
