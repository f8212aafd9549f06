using System.Collections.Generic;
using System.Collections.ObjectModel;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Defines a RedTool.
    /// </summary>
    public interface IRedTool : ITool
    {
        /// <summary>
        /// Instance of IRedParameters
        /// </summary>
        IRedParameters Parameters { get; }

        /// <summary>
        /// List of known classes of training samples
        /// </summary>
        ReadOnlyCollection<string> KnownClasses { get; }
    }
}
