/*
 * Extends IImageBase for labeled images with user and predicted label lists, masks, an ROI and a
 * crop region.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Resources;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface ILabelTypeImage : IImageBase
    {
        List<LabelModel> UserLabelList { get; set; }
        List<LabelModel> PredictedLabelList { get; set; }
        List<MaskModel> MaskList { get; set; }
        ROIModel ROI { get; set; }
        ROIModel CROP { get; set; }
        /// <summary>
        /// Because this flag is separate from ROI, an ROI object can be present without being
        /// marked as set.
        /// </summary>
        bool IsSetROI { get; set; }
    }
}
