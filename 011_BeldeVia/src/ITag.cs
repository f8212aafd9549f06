using System;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Respresents a tag of a view. 
    /// Tags can be Nodes&lt;NodeModel&gt;, Reads&lt;ReadModel&gt; ...
    /// </summary>
    public interface ITag
    {
        /// <summary>
        /// Extraction or string name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Obsolete alias for Name.
        /// </summary>
        [Obsolete("Key is deprecated, please use Name instead", true)]
        string Key { get; }

        /// <summary>
        /// Color of the tag.
        /// </summary>
        string Color { get; }

        /// <summary>
        /// Score of the tag.
        /// </summary>
        double Score { get; }

        /// <summary>
        /// Obsolete alias of Score.
        /// </summary>
        [Obsolete("Value is deprecated, please use Score instead", true)]
        double Value { get; }
    }
}
