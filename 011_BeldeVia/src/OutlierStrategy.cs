using RalteFen.NET.Interfaces;

namespace BeldeVia
{
    /// <summary>
    /// Outlier Image Selection Strategy
    /// </summary>
    public enum OutlierStrategy
    {
        /// <summary>
        /// Numbering starts at 1, so a default (0) OutlierStrategy matches no named member; set it
        /// explicitly.
        /// </summary>
        Maximize = 1,

        /// <summary>
        /// Calculates the mean feature vector of all of the tagged images (this is a mean that acts globally over all features from all tagged images), then outlier search picks the sample in the database that is the least similar to that averaged feature vector..
        /// </summary>
        Average = 2,

        /// <summary>
        /// Selects the last view in the database. 
        /// </summary>
        Last = 3,

        First = 4
    }
}
