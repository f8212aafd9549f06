/*
 * Holds the total image count and one row of trained image counts per image set.
 */
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainModels
{
    public class TrainedInfoModel : ITrainedInfo
    {
        public int TotalImageCnt { get; set; }
        public List<TrainedRowModel> TrainSetList { get; set; }
    }
}
