/*
 * Name list of tools that adds a sequence of Descendants.
 */
using System.Collections.Generic;

namespace BeldeVia
{
    public interface IToolList<T> : INameList<T>
    {
        IEnumerable<T> Descendants { get; }
    }
}
