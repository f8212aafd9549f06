/*
 * Declares evaluation output split into train and test, each with a result list and a confusion
 * matrix, plus the class list they share.
 */
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IEvaluationResult
    {
        List<EvalResultModel> EvalResultsOfTest { get; set; }
        List<EvalResultModel> EvalResultsOfTrain { get; set; }
        List<ClassBaseModel> ClassList { get; set; }
        ConfusionMatrixModel ConfusionMatrixOfTrain { get; set; }
        ConfusionMatrixModel ConfusionMatrixOfTest { get; set; }
    }
}
