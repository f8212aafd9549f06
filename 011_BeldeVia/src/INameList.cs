using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace BeldeVia
{
    /// <summary>
    /// Root interface for all types with a name property.
    /// </summary>
    /// <typeparam name="T">Type of the named objects in the list (IModel, IStream, IView ...)</typeparam>
    public interface INameList<T> : IEnumerable<T>
    {
        /// <summary>
        /// Number of items in INameList.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Read-only list of the items <see cref="BeldeVia.INameList{T}.Names"/> inside <see cref="BeldeVia.INameList{T}"/>.
        /// </summary>
        ReadOnlyCollection<string> Names { get; }

        /// <summary>
        /// Indexer supporting lookup by non-continuous name field.
        /// </summary>
        /// <param name="name">Name of the element.</param>
        /// <returns>References of type <typeparamref name="T"/>.</returns>
        /// <seealso cref="BeldeVia.INameList{T}.Count"/>
        /// <seealso cref="BeldeVia.INameList{T}.Names"/>
        T this[string name] { get;  }
    }
}
