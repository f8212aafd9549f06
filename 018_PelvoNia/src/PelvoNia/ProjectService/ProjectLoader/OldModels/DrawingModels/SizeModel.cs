namespace PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels
{
    /// <summary>
    /// One anchor size of a detection model; kept as stored, nothing reads its fields.
    /// </summary>
    public class SizeModel
    {
    }
}
