#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Represents a Read Match.
    /// </summary>
    public interface IReadModelMatch : IMatch
    {
        /// <summary>
        /// Readchain of match.
        /// </summary>
        string FeatureString { get; }

        /// <summary>
        /// Prettified Readchain of match.
        /// </summary>
        string PrettifiedString { get; }

        /// <summary>
        /// Detection location in window coordinates.
        /// </summary>
        Point Position { get; }
    }
}
