namespace PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels
{
    /// <summary>
    /// One mask drawn on an old image; only its shape is read.
    /// </summary>
    public class MaskModel
    {
        public ShapeModel Shape { get; set; }
    }
}
