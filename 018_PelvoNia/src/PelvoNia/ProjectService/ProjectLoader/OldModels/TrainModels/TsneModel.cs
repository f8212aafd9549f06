namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    /// <summary>
    /// One feature position of the visualizer; kept as stored, nothing reads its fields.
    /// </summary>
    public class TsneModel
    {
    }
}
