/*
 * Presents a model's nodes as a collection backed by an XML document that the library access layer
 * returns and that is cached for up to 60 seconds. Add and Remove call the library, reset the
 * cache timestamp so the next Count reloads, then raise a Reset notification and signal the tool.
 * Node wrappers are created lazily by the indexer and kept by position. DeferChangedSignal returns
 * a disposable that holds back notifications until every open deferrer is disposed.
 */
namespace BeldeVia
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Xml;
    using global::System.ComponentModel;

    internal class NodeList : INodeList
    {
        internal Model model;

        internal ILibraryAccess LibraryAccess => this.model.parent.LibraryAccess;

        protected List<INode> list = new List<INode>();
        /// <summary>
        /// A default value marks the cache as stale; it is guarded by its own mutex rather than by
        /// the document lock.
        /// </summary>
        protected DateTime timeStamp;
        protected readonly object timeStampMutex = new object();

        /// <summary>
        /// Holds the last fetched node listing and also serves as the lock for every change to the
        /// wrapper list.
        /// </summary>
        internal XmlDocument doc = new XmlDocument();

        internal NodeList(Model model)
        {
            this.model = model;
        }

        #region INodeList

        public INode Add()
        {
            lock (this.doc)
            {
                this.LibraryAccess.ModelAddNode((WorkspaceName)((ITool)this.model.Tool).Stream.Workspace.UniqueName, (StreamName)((ITool)this.model.Tool).Stream.Name, (ToolName)((ITool)this.model.Tool).Name, this.model.Name, null);
                this.Invalidate();
            }

            this.RaiseCollectionChanged();
            (this.model.Tool as BeldeVia.Training.BlueTool)?.Parameters?.SignalChanged("models/" + this.model.Name + "/nodes");
            (this.model.Tool as BeldeVia.Training.BlueTool)?.SignalModified();
            // Count reloads here because Invalidate reset the timestamp, so the last index is the
            // new node, assuming the library appends it.
            return this[this.Count - 1];
        }

        public void Remove(int index)
        {
            lock (this.doc)
            {
                this.LibraryAccess.ModelRemoveNode((WorkspaceName)((ITool)this.model.Tool).Stream.Workspace.UniqueName, (StreamName)((ITool)this.model.Tool).Stream.Name, (ToolName)((ITool)this.model.Tool).Name, this.model.name, index, null);
                this.Invalidate();
                // The wrapper for this index may never have been created, so removal only happens
                // when the list reaches that far.
                if (index < this.list.Count)
                    this.list.RemoveAt(index);
                // Renumbers the wrappers after the removed slot; removing index 1 from four
                // wrappers turns the old indexes 2 and 3 into 1 and 2.
                for (var i = index; i < this.list.Count; ++i)
                    ((Node)this[i]).Index = i;
            }

            this.RaiseCollectionChanged();
            (this.model.Tool as BeldeVia.Training.BlueTool)?.Parameters?.SignalChanged("models/" + this.model.Name + "/nodes");
            (this.model.Tool as BeldeVia.Training.BlueTool)?.SignalModified();
        }

        #endregion

        internal void Invalidate()
        {
            lock (this.timeStampMutex)
            {
                this.timeStamp = default(DateTime);
            }
        }

        internal void Update()
        {
            lock (this.timeStampMutex)
            {
                // A default timestamp makes this difference far larger than 60 seconds, so an
                // invalidated cache always reloads.
                if (DateTime.Now - this.timeStamp < TimeSpan.FromSeconds(60))
                    return;
            }
            lock (this.doc)
            {
                var modelNodes = this.LibraryAccess.ModelListNodes((WorkspaceName)((ITool)this.model.Tool).Stream.Workspace.UniqueName, (StreamName)((ITool)this.model.Tool).Stream.Name, (ToolName)((ITool)this.model.Tool).Name, this.model.Name, null);
                this.doc.LoadXml(this.LibraryAccess.ModelListNodes((WorkspaceName)((ITool)this.model.Tool).Stream.Workspace.UniqueName, (StreamName)((ITool)this.model.Tool).Stream.Name, (ToolName)((ITool)this.model.Tool).Name, this.model.Name, null));
            }
            lock (this.timeStampMutex)
            {
                // Stamped only after LoadXml returns, so a failed load leaves the cache stale.
                this.timeStamp = DateTime.Now;
            }
        }

        public int Count
        {
            get
            {
                lock (this.doc)
                {
                    this.Update();
                    // The count comes from the XML listing, not from the wrapper list, which may
                    // be shorter or longer.
                    return this.doc.SelectNodes("/nodes/node").Count;
                }
            }
        }

        public INode this[int index]
        {
            get
            {
                // Creates a wrapper for every missing position up to the index without consulting
                // Count.
                while (this.list.Count <= index)
                    this.list.Add(new Node(this, this.list.Count));
                return this.list[index];
            }
        }

        public System.Collections.Generic.IEnumerator<BeldeVia.INode> GetEnumerator()
        {
            // Count is read again on each pass, so a reload during enumeration can change where
            // the loop stops.
            lock (this.doc) { for (int i = 0; i < this.Count; ++i) yield return this[i]; }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IDisposable DeferChangedSignal()
        {
            return new Deferrer(this);
        }

        protected void RaiseCollectionChanged()
        {
            // While any deferrer is open, only the pending flag is recorded.
            if (this.deferCounter > 0)
            {
                this.signalPending = true;
            }
            else
            {
                if (this.CollectionChanged != null)
                    this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                this.signalPending = false;
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private int deferCounter = 0;
        private bool signalPending = false;
        private class Deferrer : IDisposable
        {
            private NodeList nodeList;

            public Deferrer(NodeList nodeList)
            {
                this.nodeList = nodeList;
                ++this.nodeList.deferCounter;
            }

            public void Dispose()
            {
                --this.nodeList.deferCounter;
                // Only the outermost deferrer raises; with two open, the first Dispose leaves the
                // counter at 1 and the second raises one notification.
                if (this.nodeList.signalPending
                    && this.nodeList.deferCounter == 0)
                    this.nodeList.RaiseCollectionChanged();
                if (this.nodeList.deferCounter == 0)
                    this.nodeList.signalPending = false;
            }
        }
    }
}
