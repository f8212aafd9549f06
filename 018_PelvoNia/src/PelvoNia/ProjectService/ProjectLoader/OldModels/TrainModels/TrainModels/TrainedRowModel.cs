namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainModels
{
    /// <summary>
    /// Trained image counts of one image set; kept as stored, nothing reads its fields.
    /// </summary>
    public class TrainedRowModel
    {
    }
}
