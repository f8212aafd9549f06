using System.Collections.ObjectModel;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// A marking defines the expected results of a tool per sample as list of expected tags.
    /// </summary>
    public interface IRedMarking : IMarking
    {
        /// <summary>
        /// Returns the views of the marking
        /// </summary>
        ReadOnlyCollection<IRedView> Views { get; }
    }
}
