/*
 * Defines a node model and its list of nodes. The list forwards add, remove and listing requests
 * to the library, naming the model by its workspace unique name, stream, tool and model name, and
 * wraps each position in a Node. NodeModel creates its search space and node list when it is
 * constructed and reports its type as Node.
 */
using System;

namespace BeldeVia
{
    internal class NodeModelNodeList : ModelItemList<INode>, INodeList
    {
        internal NodeModelNodeList(Model model) : base(model, "node")
        {
        }


        protected override void AddItem()
        {
            LibraryAccess.ModelAddNode(
                (WorkspaceName)model.Tool.Stream.Workspace.UniqueName,
                (StreamName)model.Tool.Stream.Name,
                (ToolName)model.Tool.Name,
                model.Name);
        }


        /// <summary>
        /// The index is the item's position in the library's listing, the same position the base
        /// Remove uses to drop and renumber wrappers.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            LibraryAccess.ModelRemoveNode(
                (WorkspaceName)model.Tool.Stream.Workspace.UniqueName,
                (StreamName)model.Tool.Stream.Name,
                (ToolName)model.Tool.Name,
                model.name,
                index);
        }


        /// <summary>
        /// Returns the XML text that the base class parses into its cached document and counts by
        /// its node elements.
        /// </summary>
        protected override string ListItems()
        {
            return LibraryAccess.ModelListNodes(
                (WorkspaceName)model.Tool.Stream.Workspace.UniqueName,
                (StreamName)model.Tool.Stream.Name,
                (ToolName)model.Tool.Name,
                model.Name);
        }



        /// <summary>
        /// Called by the base indexer with consecutive positions, starting from the current wrapper
        /// count.
        /// </summary>
        protected override INode CreateItem(int index)
        {
            return new Node(this, index);
        }
    }

    internal class NodeModel : Model, INodeModel
    {

        INodeModelSearchSpace INodeModel.SearchSpace => SearchSpace;
        public ModelSearchSpace SearchSpace { get; private set; }


        INodeList nodeList;
        public INodeList Nodes => nodeList;

        internal NodeModel(ModelList parent, string name) : base(parent, name)
        {
            SearchSpace = new ModelSearchSpace(this);
            nodeList = new NodeModelNodeList(this);
        }


        public override ModelType Type { get { return ModelType.Node; } }
    }
}
