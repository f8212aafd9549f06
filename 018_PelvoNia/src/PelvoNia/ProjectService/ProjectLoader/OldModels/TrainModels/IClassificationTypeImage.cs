namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    /// <summary>
    /// Image of a classification project, labelled as a whole rather than by regions.
    /// </summary>
    public interface IClassificationTypeImage: IImageBase
    {
        /// <summary>
        /// 이미지 유저 라벨
        /// </summary>
        ClassBaseModel SelectedClass { get; set; }
        /// <summary>
        /// 이미지 예측 라벨
        /// </summary>
        ClassBaseModel PredictedClass { get; set; }
    }
}
