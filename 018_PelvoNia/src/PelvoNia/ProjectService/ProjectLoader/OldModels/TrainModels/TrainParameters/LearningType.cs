namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters
{
    /// <summary>
    /// Beginning starts training fresh; Continuous builds on an earlier model.
    /// </summary>
    public enum LearningType
    {
        Beginning,
        Continuous,
    }
}
