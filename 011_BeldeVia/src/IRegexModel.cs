#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Interface for Regex Models. Contains all relevant data and references to other objects for manipulating Regex Model.
    /// </summary>
    public interface IRegexModel : IModel
    {
        /// <summary>
        /// a regex string.
        /// </summary>
        string Regex { get; set;  }

        /// <summary>
        /// searchspace for regex.
        /// </summary>
        IModelSearchSpace SearchSpace { get; }
    }
}
