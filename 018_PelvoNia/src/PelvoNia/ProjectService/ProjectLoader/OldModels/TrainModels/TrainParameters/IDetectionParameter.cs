/*
 * Declares the detection settings as a list of SizeModel anchors.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels;
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters
{
    public interface IDetectionParameter
    {
        List<SizeModel> AnchorList { get; set; }
    }
}
