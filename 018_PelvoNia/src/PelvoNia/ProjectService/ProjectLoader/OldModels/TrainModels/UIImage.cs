/*
 * Declares display values for an image: the highest score and uncertainty, along with probability
 * and uncertainty maps as lists of doubles.
 */
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface UIImage
  {
    double MaxScore { get; set; }
    List<double> ProbMap { get; set; }
    double MaxUncertainty { get; set; }
    List<double> UncertaintyMap { get; set; }
  }
}
