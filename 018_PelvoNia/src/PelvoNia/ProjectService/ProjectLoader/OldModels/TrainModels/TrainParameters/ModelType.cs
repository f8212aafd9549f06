namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters
{
    /// <summary>
    /// data 학습 방법 선정
    /// </summary>
    public enum ModelType
    {
        /// <summary>
        /// Network kinds of the old product; Unknown is used when no other member applies.
        /// </summary>
        Dolphin,
        Dragon,
        Sensitive,
        Contextual,
        Unknown
    }
}
