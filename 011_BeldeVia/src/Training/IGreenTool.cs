namespace BeldeVia.Training
{
    public interface IGreenTool : ITool, BeldeVia.ITool, IToolPillObservable, BeldeVia.IGreenTool, IProductVariantTool
    {
        new IGreenToolParameters Parameters { get; }
        /// <summary>
        /// Rerun CalculateMaxBuffSize after the database images change, since its result is based
        /// on them.
        /// </summary>
        IGreenDatabase Database { get; }

        /// <summary>
        /// Calculate the max buffer size for training based on the images in the database.
        /// </summary>
        void CalculateMaxBuffSize();
        void TrainSimilarityModel();
    }
}
