namespace BeldeVia
{
    /// <summary>
    /// Parameters for a generic RegionOfInterest.
    /// </summary>
    public interface IRegionOfInterestParameters
    {
        /// <summary>
        /// RegionOfInterest scaling. It is recommended to use a small value for training and a larger value for runtime.
        /// </summary>
        Size Scale { get; set; }
    }
}
