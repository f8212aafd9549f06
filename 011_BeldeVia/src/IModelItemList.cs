using System;
using System.Collections.Generic;


namespace BeldeVia
{
    /// <summary>
    /// Interface to access and manipulate items of a model, e.g. nodes, characters, ... of a model.
    /// Elements can be added to the end of the list via <see cref="Add()"/>, 
    /// removed via <see cref="Remove(int)"/>
    /// or modified via the indexer <see cref="this[int]"/>.
    /// For models with multiple items, the order of items usually matters (training order of nodes, order of regex results ...), 
    /// but deleting items changes the order of the members after the deleted item.
    /// </summary>
    /// <typeparam name="T">Type of the model-members (NodeModelItem, RegexModelItem, ...)</typeparam>
    public interface IModelItemList<T> : IEnumerable<T>
    {
        /// <summary>
        /// Adds a new item to the end of the list. This member is returned by the indexer.
        /// </summary>
        T Add();

        /// <summary>
        /// Removes an existing item from the list. All items after it are moved up by one index.
        /// </summary>
        /// <param name="index">Zero-based index of the item to be removed.</param>
        /// <exception cref="IndexOutOfRangeException"> if the the index does not point to an existing item.</exception>
        void Remove(int index);

        /// <summary>
        /// Count of existing items in the list.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Indexer property to read and edit existing members of a list.
        /// </summary>
        /// <param name="index">Zero-based index of items.</param>
        /// <exception cref="IndexOutOfRangeException"> if the the index does not point to an existing item.</exception>
        T this[int index] { get; }

        /// <summary>
        /// Defers the signal of the outerscope model that a property has changed, e.g. when a node is modified.
        /// The outer model is notified as soon the returned object is disposed. Nested usage is not supported.
        /// </summary>
        /// <returns>
        /// Returns a object that notifies the outerscope model of the list when disposed.
        /// Use this in combination with the using-statement.
        /// </returns>
        /// <example>
        /// <code>
        /// using(nodeModel.DeferChangedSignal())
        /// {
        ///     nodeModel.Nodes.Add();
        ///     nodeModel.Nodes[0].Angle = 3.14159f;
        ///     nodeModel.Nodes[0].Position = new BeldeVia.Point(200, 300);
        ///     nodeModel.Nodes[0].Size = 48;
        /// }
        /// </code>
        /// </example>
        IDisposable DeferChangedSignal();
    }
}
