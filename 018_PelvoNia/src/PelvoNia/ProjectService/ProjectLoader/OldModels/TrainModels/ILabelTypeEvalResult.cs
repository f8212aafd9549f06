/*
 * Declares a label-based evaluation result as two LabelModel lists, one labeled and one predicted.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels;
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface ILabelTypeEvalResult
    {
        List<LabelModel> LabeledList { get; set; }
        List<LabelModel> PredictedLabelList { get; set; }
    }
}
