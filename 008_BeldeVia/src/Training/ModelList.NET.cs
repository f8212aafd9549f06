/*
 * Editable node and model collections for a training tool, both backed by the workspace's library
 * access. NodeList sends node additions and removals to the library and invalidates its cached XML
 * under a lock on that document. It then raises collection-changed and marks the node parameters
 * and the tool as modified. Update reloads the node XML at most once per minute. ModelList caches
 * model objects as they are looked up by name, while Names always queries the library.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using BeldeVia.Local;

namespace BeldeVia.Training
{
    internal class NodeList : BeldeVia.NodeList, System.Collections.Specialized.INotifyCollectionChanged
    {
        Model model;

        internal NodeList(Model model) : base(model)
        {
            this.model = model;
        }

        internal ILibraryAccess Control { get { return model.Tool.Stream.Workspace.LibraryAccess; } }

        /// <summary>
        /// Adds a new node.
        /// </summary>
        /// <returns>The added node</returns>
        public override INode Add()
        {
            lock (doc)
            {
                this.Control.ModelAddNode(model.Tool.Stream.Workspace.Name, model.Tool.Stream.Name, model.Tool.Name, model.Name);
                Invalidate();
            }

            RaiseCollectionChanged();
            model.Tool.Parameters.SignalChanged("models/" + model.Name + "/nodes");
            this.model.Tool.SignalModified();

            // The new node is taken to be the last entry, so it is read back at Count - 1 after
            // the cache was invalidated.
            return this[this.Count - 1];
        }

        /// <summary>
        /// Removes the specified node.
        /// </summary>
        /// <param name="index">The index.</param>
        public override void Remove(int index)
        {
            lock (doc)
            {
                this.Control.ModelRemoveNode(model.Tool.Stream.Workspace.Name, model.Tool.Stream.Name, model.Tool.Name, model.name, index);
                Invalidate();

                // Later nodes shift down and their Index is renumbered to match, so removing index
                // 1 from four nodes gives the former nodes 2 and 3 the indexes 1 and 2.
                list.RemoveAt(index);
                for (int c = index; c < list.Count; c++) ((Node)this[c]).Index = c;
            }

            RaiseCollectionChanged();
            model.Tool.Parameters.SignalChanged("models/" + model.Name + "/nodes");
            this.model.Tool.SignalModified();
        }

        internal override void Update()
        {
            lock (timeStampMutex)
            {
                // If the last reload was less than 60 seconds ago, the cached document is kept, so
                // a call 30 seconds after a reload returns without contacting the library.
                if (DateTime.Now - timeStamp < TimeSpan.FromSeconds(60)) return;
            }

            lock (doc)
            {
                string s = Control.ModelListNodes(model.Tool.Stream.Workspace.Name, this.model.Tool.Stream.Name, this.model.Tool.Name, this.model.Name);
                doc.LoadXml(this.Control.ModelListNodes(model.Tool.Stream.Workspace.Name, this.model.Tool.Stream.Name, this.model.Tool.Name, this.model.Name));
            }

            lock (timeStampMutex)
            {
                // The timestamp is set only after the document has been reloaded, under its own
                // mutex, which is separate from the document lock.
                timeStamp = DateTime.Now;
            }
        }        
    }

    internal class ModelList : BeldeVia.ModelList
    {
        internal BlueTool tool;

        internal ModelList(BlueTool tool)
        {
            this.tool = tool;
        }

        internal override IBlueTool Tool { get { return this.tool; } }

        internal ILibraryAccess Control { get { return tool.Stream.Workspace.LibraryAccess; } }

        public override IModel Add(string name, ModelType type)
        {
            this.Control.BlueAddModel(tool.Stream.Workspace.Name, tool.Stream.Name, tool.Name, name);
            tool.SignalModified();
            tool.Parameters.SignalChanged("models");
            RaiseCollectionChanged();

            // The indexer builds and caches the model from the library listing when the name is
            // not cached yet.
            return this[name];
        }

        public override void Remove(string name)
        {
            this.Control.BlueRemoveModel(tool.Stream.Workspace.Name, tool.Stream.Name, tool.Name, name);
            tool.SignalModified();
            tool.Parameters.SignalChanged("models");
            // Every cached model with that name is dropped after the library removal, so a later
            // lookup rebuilds it from the library.
            list.RemoveAll(model => model.Name == name);
            RaiseCollectionChanged();
        }

        public override ReadOnlyCollection<string> Names
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(this.Control.BlueListModels(tool.Stream.Workspace.Name, tool.Stream.Name, tool.Name));

                List<string> names = new List<string>();
                // Names come from each model element's id attribute in a fresh library listing,
                // not from the cache.
                foreach (XmlElement e in doc.SelectNodes("models/model").Cast<XmlElement>()) names.Add(e.GetAttribute("id"));

                return new ReadOnlyCollection<string>(names);
            }
        }

        public override IModel this[string name]
        {
            get
            {
                IModel model = list.Where(m => m.Name == name).FirstOrDefault();
                if (model == null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(this.Control.BlueListModels(tool.Stream.Workspace.Name, tool.Stream.Name, tool.Name));

                    XmlElement element = doc.SelectNodes("models/model").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("id") == name);
                    if (element == null) throw new InvalidArgumentException(String.Format("failed to find model '{0}'", name));

                    // Type "node" yields a NodeModel and anything else a plain Model, and the new
                    // object is cached so that later lookups skip the library.
                    if (element.GetAttribute("type") == "node") model = new NodeModel(this, name);
                    else model = new Model(this, name);

                    list.Add(model);
                }

                return model;
            }
        }
    }
}
