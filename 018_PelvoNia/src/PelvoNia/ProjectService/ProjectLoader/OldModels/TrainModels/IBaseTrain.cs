/*
 * Declares a trained model's record: its identity, best loss and epoch, creation date, train and
 * test counts, training time, import and debugger flags, and the loss history by epoch.
 */
using System;
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IBaseTrain
    {
        int Num { get; set; }
        string ModelName { get; set; }
        string Guid { get; set; }
        double BestLoss { get; set; }
        /// <summary>
        /// BestEpoch is a double, matching the double values in the Epochs list.
        /// </summary>
        double BestEpoch { get; set; }
        string CreationDate { get; set; }
        int TrainCount { get; set; }
        int TestCount { get; set; }
        /// <summary>
        /// Training time is stored twice, as a TimeSpan and as a separate string, and nothing here
        /// keeps the two in step.
        /// </summary>
        TimeSpan TrainTime { get; set; }
        string TrainTimeString { get; set; }

        bool IsImported { get; set; }
        bool IsVisualDebugger { get; set; }
        List<double> Loss { get; set; }
        List<double> Epochs { get; set; }
    }
}
