/*
 * Holds the training parameters of one model; one object serves six interfaces, so it carries the
 * fields of several kinds of training side by side: model and learning type, validation ratio,
 * stride, iteration, epochs and patience, patch size, anchor sizes, perplexity, a
 * continued-training summary and one-class threshold and minimum size.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels;
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters
{
    public class TrainParameterModel : ITrainBaseParameter, ISegmentationParameter, IDetectionParameter, IFeatureVisualizerParameter, IClassTestParameter, IOneClassLearningTrainParameter
    {
        public ModelType ModelType { get; set; }
        public int ValidationRatio { get; set; }
        public int Stride { get; set; }
        public int Iteration { get; set; }
        public LearningType LearningType { get; set; }
        public int Epoch { get; set; }
        /// <summary>
        /// An index, not a value; the list it indexes lies outside this type, as for
        /// SelectedPatchSizeIndex.
        /// </summary>
        public int SelectedNetworkCapacityIndex { get; set; }
        public int ModelSelectionCount { get; set; }
        public int Patience { get; set; }
        /// <summary>
        /// A double, while Epoch is an int.
        /// </summary>
        public double MinEpoch { get; set; }
        public int SelectedPatchSizeIndex { get; set; }
        public List<SizeModel> AnchorList { get; set; }
        public int Perplexity { get; set; }
        public TrainContinuousModel TrainContinuous { get; set; }
        public double OneClassThreshold { get; set; }
        public int OneClassMinHeight { get; set; }
        public int OneClassMinWidth { get; set; }
    }
}
