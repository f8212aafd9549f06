/*
 * Loads the training records of an older project and upgrades them in place to the current layout.
 * GetTrainModelList reads the records from the project's data folder and returns null when the
 * version is below the threshold or anything fails. MigrateConfusionMatrix, MigrateTestParameters
 * and MigrateTrainImagePath each take such a list and rewrite its entries. The constructor fixes
 * Version, the "image" subfolder used for result paths, and InspectionType, which decides whether
 * model types are rewritten. The confusion-matrix and evaluation steps skip records that already
 * have Test data, so running them twice leaves a migrated record unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels;
using PelvoNia.ProjectService.ProjectLoader.OldModels.ProjectModels;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters;

namespace PelvoNia.ProjectService.ProjectLoader.Loader
{
    public class ModelDataLoader : IModelDataLoader
    {
        #region fields
        public string Version { get; set; }
        public string ProjectFolder { get; set; }
        public string ImageFolder { get; set; }
        public InspectionType InspectionType { get; set; }
        public ProjectType ProjectType { get; set; }

        #endregion

        #region constructor
        public ModelDataLoader(string version, string projectFolder, InspectionType inspectionType, ProjectType projectType)
        {
            Version = version;
            ProjectFolder = projectFolder;
            ImageFolder = Path.Combine(projectFolder, "image");
            InspectionType = inspectionType;
            ProjectType = projectType;
        }
        #endregion

        #region public methods
        /// <summary>
        /// (2.21.3.0)의 confusion matrix에서 Test를 계산하지 않았기 때문에 trainInfo의 값 그대로 TestCm으로 migration하고, TrainCm을 할당하지 않음.
        /// </summary>
        /// <param name="trainModels"></param>
        public void MigrateConfusionMatrix(IList<TrainModel> trainModels)
        {
            if (trainModels == null)
            {
                return;
            }

            // For each record this migrates the matrices, then the evaluation results, then the
            // model type; the three steps touch separate fields.
            foreach (var item in trainModels)
            {
                MigrateConfusionMatrix(item);
                MigrateEvaluateResults(item);
                MigrateModelType(item);
            }
        }

        public List<TrainModel> GetTrainModelList()
        {
            var version = Version;
            if (string.IsNullOrEmpty(version)) return null;
            var values = version.Split('.');
            if (values.Length < 4) return null;
            // Parsing runs before the try, so a non-numeric part throws to the caller instead of
            // returning null.
            int ed = Int32.Parse(values[0]);
            int com = Int32.Parse(values[1]);
            int at = Int32.Parse(values[2]);
            int ward = Int32.Parse(values[3]);
            int mergeVesion = ed * 10000 + com * 1000 + at * 100 + ward;
            if (mergeVesion < 21220) return null;

            try
            {
                var dataFolder = Path.Combine(ProjectFolder, "data");
                if (!Directory.Exists(dataFolder)) return null;
                List<TrainModel> allTrainModels = new List<TrainModel>();
                // Only .dat files directly in the data folder are read, each holding one
                // TrainModel as JSON; a failure on any file discards the whole list.
                foreach (var dataFile in Directory.GetFiles(dataFolder, "*.dat", SearchOption.TopDirectoryOnly))
                {
                    using (var fs = new FileStream(dataFile, FileMode.Open))
                    {
                        using (var sr = new StreamReader(fs))
                        {
                            var json = sr.ReadToEnd();
                            var model = JsonConvert.DeserializeObject<TrainModel>(json);
                            allTrainModels.Add(model);
                        }
                    }
                }
                // Sorted by Num so the result does not depend on the order in which the file
                // system lists the files.
                return new List<TrainModel>(allTrainModels.OrderBy(t => t.Num));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Fills a missing or empty train or test parameter list from the record's ClassList and
        /// leaves lists that already have entries alone. Each CreateTestParameter call builds new
        /// objects, so the train and test lists never share entries.
        /// </summary>
        public void MigrateTestParameters(IList<TrainModel> trainModels)
        {
            foreach (var trainData in trainModels)
            {
                if (trainData.TestParameterOfTrain == null || trainData.TestParameterOfTrain.Count == 0)
                {
                    trainData.TestParameterOfTrain = CreateTestParameter(trainData);
                }

                if (trainData.TestParameterOfTest == null || trainData.TestParameterOfTest.Count == 0)
                {
                    trainData.TestParameterOfTest = CreateTestParameter(trainData);
                }
            }
        }

        /// <summary>
        /// The plain and vl_ lists get the same treatment, and either may be null.
        /// </summary>
        public void MigrateTrainImagePath(IList<TrainModel> trainModels, IList<TrainModel> vl_trainModels)
        {
            MigrateTrainImagePath(trainModels);
            MigrateTrainImagePath(vl_trainModels);
        }
        #endregion

        #region private methods
        /// <summary>
        /// (2.21.3.0) 에 아래 필드가 없다. TestCm에 복사한다.
        /// CmLabelRowHeaders, CmLabelColumnHeaders, CmLabelMatrixValues, CmImageRowHeaders, CmImageColumnHeaders, CmImageMatrixValues
        /// </summary>
        /// <param name="trainInfo"></param>
        private void MigrateConfusionMatrix(TrainModel trainInfo)
        {
            //version problem
            if (trainInfo.ConfusionMatrixOfTest != null) return;
            // A record that already has a Test matrix counts as migrated and is skipped. Otherwise
            // the Train matrix is left empty and every non-null flat matrix field is copied into
            // the Test matrix.
            trainInfo.ConfusionMatrixOfTrain = new PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.ConfusionMatrixModel();
            trainInfo.ConfusionMatrixOfTest = new PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.ConfusionMatrixModel();
            if (trainInfo.ConfusionMatrixRowHeaders != null)
            {
                trainInfo.ConfusionMatrixOfTest.ConfusionMatrixRowHeaders = trainInfo.ConfusionMatrixRowHeaders;
            }
            if (trainInfo.ConfusionMatrixColumnHeaders != null)
            {
                trainInfo.ConfusionMatrixOfTest.ConfusionMatrixColumnHeaders = trainInfo.ConfusionMatrixColumnHeaders;
            }
            if (trainInfo.ConfusionMatrixValues != null)
            {
                trainInfo.ConfusionMatrixOfTest.ConfusionMatrixValues = trainInfo.ConfusionMatrixValues;
            }
            if (trainInfo.CmLabelRowHeaders != null)
            {
                trainInfo.ConfusionMatrixOfTest.CmLabelRowHeaders = trainInfo.CmLabelRowHeaders;
            }
            if (trainInfo.CmLabelColumnHeaders != null)
            {
                trainInfo.ConfusionMatrixOfTest.CmLabelColumnHeaders = trainInfo.CmLabelColumnHeaders;
            }
            if (trainInfo.CmLabelMatrixValues != null)
            {
                trainInfo.ConfusionMatrixOfTest.CmLabelMatrixValues = trainInfo.CmLabelMatrixValues;
            }
            if (trainInfo.CmImageRowHeaders != null)
            {
                trainInfo.ConfusionMatrixOfTest.CmImageRowHeaders = trainInfo.CmImageRowHeaders;
            }
            if (trainInfo.CmImageColumnHeaders != null)
            {
                trainInfo.ConfusionMatrixOfTest.CmImageColumnHeaders = trainInfo.CmImageColumnHeaders;
            }
            if (trainInfo.CmImageMatrixValues != null)
            {
                trainInfo.ConfusionMatrixOfTest.CmImageMatrixValues = trainInfo.CmImageMatrixValues;
            }
            if (trainInfo.PrecisionRecalls != null)
            {
                trainInfo.ConfusionMatrixOfTest.PrecisionRecalls = trainInfo.PrecisionRecalls;
            }

            // The totals are copied without the null checks applied to the fields above.
            trainInfo.ConfusionMatrixOfTest.ActualClassTotalCount = trainInfo.ActualClassTotalCount;
            trainInfo.ConfusionMatrixOfTest.PredictedClassTotalCount = trainInfo.PredictedClassTotalCount;
        }

        private void MigrateEvaluateResults(TrainModel trainInfo)
        {
            //version problem
            if (trainInfo.EvalResultsOfTest != null) return;
            // Same marker rule as the matrices: an existing Test list means the record is already
            // migrated. The Train list starts empty and the Test list takes the old EvalResults,
            // or an empty list, so both lists are non-null afterwards.
            trainInfo.EvalResultsOfTrain = new List<EvalResultModel>();
            if (trainInfo.EvalResults == null)
            {
                trainInfo.EvalResultsOfTest = new List<EvalResultModel>();
                return;
            }
            trainInfo.EvalResultsOfTest = trainInfo.EvalResults;
        }

        /// <summary>
        /// Applies only to Defect inspections: any model type other than Sensitive or Contextual
        /// becomes Sensitive, and records without a TrainParameter are skipped.
        /// </summary>
        private void MigrateModelType(TrainModel trainInfo)
        {
            if (InspectionType != InspectionType.Defect) return;
            if (trainInfo.TrainParameter == null) return;
            if (trainInfo.TrainParameter.ModelType == ModelType.Sensitive || trainInfo.TrainParameter.ModelType == ModelType.Contextual) return;
            trainInfo.TrainParameter.ModelType = ModelType.Sensitive;
        }

        /// <summary>
        /// Builds one entry per class in the record, seeded from that class's own settings; an
        /// empty class list gives an empty list.
        /// </summary>
        private List<TestParameterModel> CreateTestParameter(TrainModel trainInfo)
        {
            List<TestParameterModel> testParameters = new List<TestParameterModel>();
            foreach (var classInfo in trainInfo.ClassList)
            {
                testParameters.Add(new TestParameterModel
                {
                    Num = classInfo.Num,
                    ClassType = classInfo.ClassType,
                    ClassName = classInfo.ClassName,
                    Color = classInfo.Color,
                    Weight = classInfo.Weight,
                    MinWidth = classInfo.MinWidth,
                    MinHeight = classInfo.MinHeight,
                    MinScore = classInfo.MinScore,
                    Uncertainty = classInfo.Uncertainty
                });

            }
            return testParameters;
        }



        /// <summary>
        /// Rebuilds each result's ImagePath from ImageFolder and its ImageName, so paths follow the
        /// project's current location. IsVisualDebugger is set true when either result list has
        /// entries and is never reset to false here.
        /// </summary>
        private void MigrateTrainImagePath(IList<TrainModel> trainModels)
        {
            if (trainModels != null)
            {
                foreach (var model in trainModels)
                {
                    if (model.EvalResultsOfTest != null)
                    {
                        if (model.EvalResultsOfTest.Count > 0)
                        {
                            model.IsVisualDebugger = true;
                        }
                        foreach (var er in model.EvalResultsOfTest)
                        {
                            er.ImagePath = Path.Combine(ImageFolder, er.ImageName);
                        }
                    }

                    if (model.EvalResultsOfTrain != null)
                    {
                        if (model.EvalResultsOfTrain.Count > 0)
                        {
                            model.IsVisualDebugger = true;
                        }

                        foreach (var er in model.EvalResultsOfTrain)
                        {
                            er.ImagePath = Path.Combine(ImageFolder, er.ImageName);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
