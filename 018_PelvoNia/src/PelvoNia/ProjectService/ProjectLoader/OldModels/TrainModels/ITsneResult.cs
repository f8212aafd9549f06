/*
 * Declares a t-SNE result as a list of TsneModel positions.
 */
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface ITsneResult
    {
        List<TsneModel> TsnePositions { get; set; }
    }
}
