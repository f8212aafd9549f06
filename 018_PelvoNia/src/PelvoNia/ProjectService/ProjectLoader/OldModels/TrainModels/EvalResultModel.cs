/*
 * Holds the evaluation of one image: its name and path, its highest score and uncertainty,
 * probability and uncertainty maps as flat lists of doubles, the labeled and predicted class, the
 * labeled and predicted label lists and heatmap file paths. One object serves four result
 * interfaces, so each kind of evaluation reads only the fields it needs.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels;
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public class EvalResultModel : IBaseEvalResult, IClassificationTypeEvalResult, ILabelTypeEvalResult, IVisualLabelerEvalResult
    {
        public string ImageName { get; set; }
        public string ImagePath { get; set; }
        public double MaxScore { get; set; }
        public double MaxUncertainty { get; set; }
        public List<double> ProbMap { get; set; }
        public ClassBaseModel LabeledClass { get; set; }
        public ClassBaseModel PredictedClass { get; set; }
        public List<double> UncertaintyMap { get; set; }
        public List<LabelModel> LabeledList { get; set; }
        public List<LabelModel> PredictedLabelList { get; set; }
        public List<string> HeatmapPaths { get; set; }
    }
}
