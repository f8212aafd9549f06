/*
 * Training-side model whose name can be changed. The setter renames the model through the tool's
 * library access, then updates the local name and notifies the tool, its parameters, the parent
 * list and property listeners. NodeModel adds a search space and an editable node list, both
 * created in its constructor.
 */
using System.ComponentModel;
using BeldeVia.Local;

namespace BeldeVia.Training
{
    internal class Model : BeldeVia.Model, INotifyPropertyChanged
    {
        public override string Name
        {
            get
            {
                return name;
            }

            set
            {
                // The library rename receives the old name before the field is overwritten, so if
                // this call throws the local name stays as it was.
                this.Tool.LibraryAccess.BlueRenameModel(this.Tool.Stream.Workspace.Name, this.Tool.Stream.Name, this.Tool.Name, name, value);
                name = value;
                this.Tool.SignalModified();
                this.Tool.Parameters.SignalChanged("models");
                this.parent.RaiseCollectionChanged();
                RaisePropertyChanged("Name");
            }
        }

        internal Model(ModelList parent, string name) : base(parent, name)
        {
        }

        public BlueTool Tool { get { return base.Tool as BlueTool; } }
    }

    internal class NodeModel : Model, INodeModel
    {
        internal NodeModel(ModelList parent, string name) : base(parent, name)
        {
            SearchSpace = new ModelSearchSpace(this);
            this.nodeList = new NodeList(this);
        }

        IModelSearchSpace INodeModel.SearchSpace { get { return SearchSpace; } }
        public ModelSearchSpace SearchSpace { get; private set; }
        public INodeList Nodes { get { return nodeList; } }
    }
}
