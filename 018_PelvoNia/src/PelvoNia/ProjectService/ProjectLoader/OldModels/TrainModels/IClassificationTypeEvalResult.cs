/*
 * Declares a classification result for one image: the labeled and predicted classes, plus
 * probability and uncertainty maps as lists of doubles.
 */
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IClassificationTypeEvalResult
    {
        List<double> ProbMap { get; set; }
        ClassBaseModel LabeledClass { get; set; }
        ClassBaseModel PredictedClass { get; set; }
        List<double> UncertaintyMap { get; set; }
    }
}
