namespace BeldeVia
{
    /// <summary>
    /// Tool Training Status
    /// </summary>
    public enum ToolTrainingStatus
    {
        /// <summary>
        /// No internal information
        /// </summary>
        None = 0,

        /// <summary>
        /// Convergence delayed
        /// </summary>
        ConvergeDelayed = 1
    }
}
