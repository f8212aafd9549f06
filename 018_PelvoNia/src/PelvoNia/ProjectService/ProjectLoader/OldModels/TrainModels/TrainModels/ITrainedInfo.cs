/*
 * Declares the total image count and a list of TrainedRowModel rows.
 */
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainModels
{
    public interface ITrainedInfo
    {
        int TotalImageCnt { get; set; }
        List<TrainedRowModel> TrainSetList { get; set; }
    }
}
