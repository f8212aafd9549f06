/*
 * Read-only model wrappers for the runtime API: a model's name can be read but assigning it throws
 * NotSupportedException, and a node model exposes a search space while asking for its node list
 * throws.
 */
using System;

namespace BeldeVia.Runtime
{
    internal class Model : BeldeVia.Model
    {
        internal Model(ModelList parent, string name) : base(parent, name)
        {
        }

        public override string Name
        {
            get
            {
                return name;
            }

            set
            {
                throw new NotSupportedException("not supported in runtime API");
            }
        }
    }

    internal class NodeModel : Model, INodeModel
    {
        internal NodeModel(ModelList parent, string name) : base(parent, name)
        {
            // The search space is created once here and returned by both the public property and
            // the explicit INodeModel property.
            SearchSpace = new ModelSearchSpace(this);
        }

        IModelSearchSpace INodeModel.SearchSpace { get { return SearchSpace; } }
        public ModelSearchSpace SearchSpace { get; private set; }
        public INodeList Nodes { get { throw new NotSupportedException("NodeModel::INodeList is Not currently supported in Runtime API"); } }
    }
}
