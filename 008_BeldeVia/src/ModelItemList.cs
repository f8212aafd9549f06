/*
 * Keeps a lazily built list of item wrappers for one model. The item count comes from an XML
 * listing that is fetched through the library and held in a cache. Subclasses supply the library
 * calls to add, remove and list items, and create the wrapper for a position. Add and Remove run
 * those calls under a lock on the cache and invalidate it, so the next Count reloads the listing;
 * they then raise a Reset collection change and signal the tool's parameters. DeferChangedSignal
 * batches those notifications until every outstanding deferrer is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;

namespace BeldeVia
{
    internal abstract class ModelItemList<T> : IModelItemList<T>, ICachedXmlDocument, INotifyCollectionChanged
    {
        /// <summary>
        /// Wrappers made so far, in position order; it can be shorter than Count, since the indexer
        /// fills it only up to the highest position asked for.
        /// </summary>
        protected List<T> list = new List<T>();
        internal Model model;
        private string tagName;


        internal ModelItemList(Model model, string tagName)
        {
            this.model = model;
            this.tagName = tagName;
           
            // The document is rebuilt from ListItems on demand after Invalidate; whether it is
            // kept between reads follows the library's caching setting.
            Cache = new SingleValueCache<XmlDocument>(
              () =>
              {
                  var doc = new XmlDocument();
                  doc.LoadXml(ListItems());
                  return doc;
              }, LibraryAccess.UseCaching);
        }


        internal ILibraryAccess LibraryAccess
        {
            get { return model.parent.LibraryAccess; }
        }


        protected abstract void AddItem();
        public T Add()
        {
            lock (Cache)
            {
                AddItem();
                Invalidate();
            }

            RaiseCollectionChanged();

            (model.Tool as Training.BlueTool)?.ParametersBase?.SignalChanged("models/" + model.Name + "/" + tagName);
            (model.Tool as Training.BlueTool)?.SignalModified();

            // Takes the new item to be the last one in the refreshed listing; the indexer creates
            // any missing wrappers up to it.
            return this[Count - 1];
        }


        protected abstract void RemoveItem(int index);
        
        public void Remove(int index)
        {
            lock (Cache)
            {
                RemoveItem(index);
                Invalidate();

                // The guard skips positions that were never wrapped; later wrappers shift down and
                // are renumbered so each Index matches its position, e.g. removing 1 from wrappers
                // 0..3 leaves the old 2 and 3 with Index 1 and 2. The cast requires every wrapper
                // to derive from ModelItem.
                if (index < list.Count)
                    list.RemoveAt(index);
                for (int i = index; i < list.Count; ++i)
                    ((ModelItem)(object)this[i]).Index = i;
            }

            RaiseCollectionChanged();

            (model.Tool as Training.BlueTool)?.ParametersBase?.SignalChanged("models/" + model.Name + "/" + tagName);
            (model.Tool as Training.BlueTool)?.SignalModified();
        }


        protected abstract string ListItems();
        public SingleValueCache<XmlDocument> Cache { get; private set; }
        public XmlDocument CachedXml
        {
            get
            {
                return Cache.GetValue();
            }
        }
        internal void Invalidate()
        {
            Cache.Invalidate();
        }
        public int Count
        {
            get
            {
                // Each call reads the cached XML and counts every element with the list's tag name
                // anywhere in the document.
                return CachedXml.SelectNodes("//" + tagName).Count;
            }
        }


        protected abstract T CreateItem(int index);
        public T this[int index]
        {
            get
            {
                // For a position at or beyond Count nothing is created, and list[index] throws
                // unless a wrapper already exists there.
                if (index < Count)
                    while (list.Count <= index)
                        list.Add(CreateItem(list.Count));
                return list[index];
            }
        }


        public IEnumerator<T> GetEnumerator()
        {
            // The lock is held across the yields for the whole enumeration, so Add and Remove on
            // other threads wait until it finishes or is disposed.
            lock (Cache)
            {
                for (int i = 0; i < Count; i++)
                    yield return this[i];
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        public IDisposable DeferChangedSignal()
        {
            return new Deferrer(this);
        }
        /// <summary>
        /// Number of live deferrers; while it is above zero, RaiseCollectionChanged only records
        /// that a signal is pending.
        /// </summary>
        int deferCounter = 0;
        bool signalPending = false;

        private class Deferrer : IDisposable
        {
            ModelItemList<T> itemList;
            public Deferrer(ModelItemList<T> itemList)
            {
                lock (itemList)
                {
                    this.itemList = itemList;
                    itemList.deferCounter++;
                }
            }

            public void Dispose()
            {
                lock (itemList)
                {
                    itemList.deferCounter--;
                    // Only the last deferrer to be disposed raises the pending Reset, once,
                    // however many changes were made in the meantime.
                    if (itemList.signalPending && itemList.deferCounter == 0)
                        itemList.RaiseCollectionChanged();
                    if (itemList.deferCounter == 0)
                        itemList.signalPending = false;
                }
            }
        }


        public event NotifyCollectionChangedEventHandler CollectionChanged;
        protected void RaiseCollectionChanged()
        {
            if (deferCounter > 0)
            {
                signalPending = true;
                return;
            }

            // The event is always sent as Reset, so listeners must reread the whole list rather
            // than apply an item change.
            CollectionChanged?.Invoke(this,
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            signalPending = false;
        }

    }
}
