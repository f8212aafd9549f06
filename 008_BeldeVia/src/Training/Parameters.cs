using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace BeldeVia.Training
{
    internal class LossGraphData : ILossGraphData
    {
        public uint Index { get; set; }
        public int ElapsedTime { get; set; }
        public double MinLoss { get; set; }
        public double MinEpoch { get; set; }
        public double CurrentLoss { get; set; }
        public double CurrentEpoch { get; set; }
    }

    /// <summary>
    /// Helper base class for parameter lists
    /// </summary>
    internal abstract class Parameters : IParameters, ICachedXmlDocument
    {
        // INotifyPropertyChanged implementation:
        public event PropertyChangedEventHandler PropertyChanged;
        internal void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        // implementation end

        protected INotifyPropertyChanged owner;

        /// <summary>
        /// Applied on every read of the cached document. It is the identity when no filter is
        /// given.
        /// </summary>
        private Func<XmlDocument, XmlDocument> filterCache;

        private SingleValueCache<XmlDocument> cache;
        /// <summary>
        /// Explicit implementation, exposing the raw cache without the filter.
        /// </summary>
        SingleValueCache<XmlDocument> ICachedXmlDocument.Cache { get { return cache; } }

        internal Parameters(ILibraryAccess libraryAccess, SingleValueCache<XmlDocument> cache, Func<XmlDocument, XmlDocument> filter = null)
        {
            LibraryAccess = libraryAccess;
            this.cache = cache;

            if (filter == null)
            {
                filterCache = (c) => c;
            }
            else
            {
                filterCache = filter;
            }
        }

        private int deferCounter = 0;
        private bool signalPending = false;
        private string signalName;

        /// <summary>
        /// Counts nesting under a lock on the Parameters object itself. Only the Dispose that
        /// brings the count to zero can emit the held-back signal.
        /// </summary>
        private class Deferrer : IDisposable
        {
            Parameters parameters;
            public Deferrer(Parameters parameters)
            {
                lock (parameters)
                {
                    this.parameters = parameters;
                    parameters.deferCounter++;
                }
            }

            public void Dispose()
            {
                lock (parameters)
                {
                    parameters.deferCounter--;
                    // Changes made while deferred collapse into one signal that carries only the
                    // last recorded name.
                    if (parameters.signalPending && parameters.deferCounter == 0)
                    {
                        parameters.SignalChanged(parameters.signalName);
                    }
                    if (parameters.deferCounter == 0)
                        parameters.signalPending = false;
                }
            }
        }

        public event ParameterChangedHandler Changed;
        public event ParameterChangedHandler ChangedAsync;

        /// <summary>
        /// Invalidates the parameter cache.
        /// </summary>
        internal virtual void Invalidate()
        {
            cache.Invalidate(null);
        }

        internal ILibraryAccess LibraryAccess { get; }

        public virtual string this[string name]
        {
            // BasePath ends with a slash, so name is taken relative to the group.
            get { return LibraryAccess.GetParameter(BasePath + name); }
            set { LibraryAccess.SetParameter(BasePath + name, value); }
        }

        private XmlDocument list;

        /// <summary>
        /// A document a derived class sets is kept; otherwise the cached one is read.
        /// </summary>
        public XmlDocument List
        {
            get
            {
                return list ?? CachedXml;
            }
            protected set { list = value; }
        }

        public XmlDocument CachedXml
        {
            get
            {
                return filterCache(cache.GetValue());
            }
        }

        /// <summary>
        /// Suppresses reporting of changes of a parameter group.
        /// </summary>
        /// <returns>Return a handle to the parameters, dispose it to reenable reporting.</returns>
        public IDisposable DeferChangedSignal()
        {
            return new Deferrer(this);
        }

        /// <summary>
        /// Notifies about parameter a change.
        /// </summary>
        /// <param name="name">The name of the parameter that was changed.</param>
        internal void SignalChanged(string name)
        {
            // Invalidate runs even while deferred, so reads inside a deferral already see new
            // values. Only the notification waits.
            Invalidate();

            if (deferCounter > 0)
            {
                signalPending = true;
                signalName = name;
                return;
            }

            if (ChangedAsync != null)
            {
                // Each async handler gets its own task, so a slow or throwing one neither delays
                // the others nor reaches the caller.
                foreach (ParameterChangedHandler handler in ChangedAsync.GetInvocationList())
                {
                    Task.Run(() => handler(name));
                }
            }

            // Synchronous handlers run on the caller's thread after the async ones are queued.
            // There is no guaranteed order between the two groups.
            Changed?.Invoke(name);
        }

        /// <summary>
        /// Full path to the root node of the parameter group, ending with a slash.
        /// </summary>
        protected abstract string BasePath { get; }
    }
    
    /// <summary>
    /// Information about a product set. A product set contains samples that all have a common product class assigned,
    /// e.g. "OK" or "nok". Product sets give information about the available
    /// samples in the system and improve performance when applying a tool with custom labels.
    /// </summary>
    public struct ProductSetInfo : IProductSetInfo
    {
        /// <summary>
        /// Constructs a ProductSetInfo from a supplied XmlElement.
        /// </summary>
        /// <param name="element">Xml element that contains the product set info.</param>
        public ProductSetInfo(XmlElement element)
        {
            Name = element.GetAttribute("name");

            Count = 0;
            if (element.HasAttribute("count"))
            {
                // int.Parse throws on a non-numeric count. A missing attribute gives 0.
                Count = int.Parse(element.GetAttribute("count"));                
            }

            Color = "";
            // An empty color attribute is treated like a missing one.
            if (element.HasAttribute("color") && element.GetAttribute("color") != "")
            {
                Color = element.GetAttribute("color");
            }

            Trained = false;
            if (element.HasAttribute("trained"))
            {
                // Only the exact lowercase "true" counts; "True" or "1" give false.
                Trained = element.GetAttribute("trained") == "true";
            }
        }

        /// <summary>
        /// Constructs a ProductSetInfo from supplied parameters
        /// </summary>
        /// <param name="name">Name of the product set</param>
        /// <param name="count">Number of samples that contain this product set</param>
        /// <param name="color">Color used for overlaying the product set</param>
        /// <param name="trained">True if the associated tool was trained with this product set, otherwise false.</param>
        public ProductSetInfo(string name, int count, string color, bool trained)
        {
            Name = name;
            Count = count;
            Color = color;
            Trained = trained;
        }

        /// <summary>
        /// Name of the product set
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Number of samples that contain this product set
        /// </summary>
        public int Count { get; }

        /// <summary>
        /// Color used for overlaying the product set.
        /// </summary>
        public string Color { get; }

        /// <summary>
        /// True if the associated tool was trained with this product set, otherwise false.
        /// </summary>
        public bool Trained { get; }
    }
}
