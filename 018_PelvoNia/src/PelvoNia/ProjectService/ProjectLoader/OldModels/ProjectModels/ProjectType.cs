/*
 * Lists the project kinds, each pairing an input image count with a task.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.ProjectModels
{
    /// <summary>
    /// StringEnumConverter makes Newtonsoft.Json write and read these values by name, so renaming a
    /// member breaks existing JSON but reordering does not.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ProjectType
    {
        OneSegmentation,
        OneClassification,
        OneDetection,
        TwoSegmentation,
        TwoClassification,
        MultiSegmentation,
        MultiClassification,
        OneClassSegmentation,
        OneClassClassification
    }
}
