/*
 * Declares an evaluation result that holds a list of heatmap paths.
 */
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IVisualLabelerEvalResult
    {
        List<string> HeatmapPaths { get; set; }
    }
}
