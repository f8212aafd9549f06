/*
 * Holds one trained model of an old project: its name, guid and training summary, the loss curve,
 * evaluation results and confusion matrices for the train and test sets, the training parameters,
 * trained image counts and Tsne positions. One object serves four interfaces, one per concern.
 */
using System;
using System.Collections.Generic;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainModels;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    /// <summary>
    /// One trained model (data/*.dat). The flat confusion matrix fields and EvalResults are the
    /// older layout that ModelDataLoader moves into ConfusionMatrixOfTest and EvalResultsOfTest.
    /// </summary>
    public class TrainModel : IBaseTrain, IEvaluationResult, ITrainParameter, ITsneResult
    {
        public int Num { get; set; }
        public string ModelName { get; set; }
        public string Guid { get; set; }
        public double BestLoss { get; set; }
        /// <summary>
        /// BestEpoch is a double, unlike the int Epoch of TrainParameterModel.
        /// </summary>
        public double BestEpoch { get; set; }
        /// <summary>
        /// Kept as text, unlike the DateTime LatestDate of ProjectInfoModel.
        /// </summary>
        public string CreationDate { get; set; }
        public int TrainCount { get; set; }
        public int TestCount { get; set; }
        /// <summary>
        /// The train time is kept both as a TimeSpan and as text; nothing here keeps the two in
        /// step.
        /// </summary>
        public TimeSpan TrainTime { get; set; }
        public string TrainTimeString { get; set; }
        public bool IsImported { get; set; }
        public bool IsVisualDebugger { get; set; }
        /// <summary>
        /// Loss and Epochs are separate lists; nothing in this type ties their lengths together.
        /// </summary>
        public List<double> Loss { get; set; }
        public List<double> Epochs { get; set; }

        public List<EvalResultModel> EvalResultsOfTest { get; set; }
        public List<EvalResultModel> EvalResultsOfTrain { get; set; }
        public List<ClassBaseModel> ClassList { get; set; }
        public ConfusionMatrixModel ConfusionMatrixOfTrain { get; set; }
        public ConfusionMatrixModel ConfusionMatrixOfTest { get; set; }

        public PerturbationModel Perturbation { get; set; }
        public TrainParameterModel TrainParameter { get; set; }
        public TrainedInfoModel TrainedInfo { get; set; }
        public List<TsneModel> TsnePositions { get; set; }

        /// <summary>
        /// Test parameters are kept per set, one list for the train set and one for the test set.
        /// </summary>
        public List<TestParameterModel> TestParameterOfTrain { get; set; }
        public List<TestParameterModel> TestParameterOfTest { get; set; }
        public List<EvalResultModel> EvalResults { get; set; }

        /// <summary>
        /// These twelve fields carry the same names and types as the twelve of
        /// ConfusionMatrixModel, one for one, so each can be copied across by name.
        /// </summary>
        public List<string> ConfusionMatrixRowHeaders { get; set; }
        public List<string> ConfusionMatrixColumnHeaders { get; set; }
        public List<List<int>> ConfusionMatrixValues { get; set; }
        public List<string> CmLabelRowHeaders { get; set; }
        public List<string> CmLabelColumnHeaders { get; set; }
        public List<List<int>> CmLabelMatrixValues { get; set; }
        public List<string> CmImageRowHeaders { get; set; }
        public List<string> CmImageColumnHeaders { get; set; }
        public List<List<int>> CmImageMatrixValues { get; set; }
        public List<double> PrecisionRecalls { get; set; }
        public List<int> ActualClassTotalCount { get; set; }
        public List<int> PredictedClassTotalCount { get; set; }
    }
}
