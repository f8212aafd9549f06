/*
 * Holds three confusion matrices, each kept as a list of row headers, a list of column headers and
 * a list of lists of integer counts. Alongside them sit a list of precision and recall values and
 * the actual and predicted totals per class, all as plain lists with nothing here tying their
 * lengths together.
 */
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    /// <summary>
    /// Confusion matrices of one model over one image set: by class, by label and by image.
    /// </summary>
    public class ConfusionMatrixModel
    {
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
