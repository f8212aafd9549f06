using System.Collections.Generic;


namespace BeldeVia
{
    /// <summary>
    /// List of Tools.
    /// </summary>
    public interface IToolList<T> : INameList<T> where T : ITool
    {
        /// <summary>
        /// Iterates over IToolList and its IToolList's children and return an IEnumerable.
        /// </summary>
        IEnumerable<T> Descendants { get;  }
    }
}
