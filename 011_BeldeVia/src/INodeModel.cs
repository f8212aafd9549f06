#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Interface for the node pattern. Node pattern defines the structure and order of nodes. 
    /// Contains all nodes and logic for node pattern.
    /// </summary>
    public interface INodeModel : IModel
    {
        /// <summary>
        /// Defines the search space for the node model.
        /// </summary>
        INodeModelSearchSpace SearchSpace { get; }

        /// <summary>
        /// Nodes in the Node-Model.
        /// </summary>
        /// <seealso cref="BeldeVia.IModelItemList{T}"/>
        INodeList Nodes { get; }
    }
}
