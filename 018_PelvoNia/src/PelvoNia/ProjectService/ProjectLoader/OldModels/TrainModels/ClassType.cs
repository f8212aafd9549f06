namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    /// <summary>
    /// Define Class Type
    /// </summary>
    public enum ClassType
    {
        /// <summary>
        /// Normal classes are drawn labels; Unlabeled marks images or regions left without a user
        /// label.
        /// </summary>
        Normal,
        Unlabeled,
    }
}
