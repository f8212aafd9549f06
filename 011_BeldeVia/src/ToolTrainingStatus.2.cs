namespace BeldeVia
{
    /// <summary>
    /// None is 0, meaning no special status.
    /// </summary>
    public enum ToolTrainingStatus
    {
        None = 0,
        ConvergeDelayed = 1,
        /// <summary>
        /// Training has run the set number of epochs.
        /// </summary>
        Stop = 2
    }
}
