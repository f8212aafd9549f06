/*
 * Manual ROI parameters for training that forward value access, the XML list and both change
 * events to an inner CachedRegionOfInterestParameters for the same tool. As a result, subscribers
 * and readers of this object and the inner one share the same roi data.
 */
using System.Xml;

namespace BeldeVia.Training
{
    internal class ManualRegionOfInterestParameters : BeldeVia.ManualRegionOfInterestParameters, IManualRegionOfInterestParameters
    {
        protected CachedRegionOfInterestParameters cachedROI { get; }

        internal ManualRegionOfInterestParameters(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, tool)
        {
            cachedROI = new CachedRegionOfInterestParameters(libraryAccess, tool);
        }

        /// <summary>
        /// List exposes the inner object's List, the document its indexer getter walks.
        /// </summary>
        public override XmlDocument List => cachedROI.List;

        public override string this[string name]
        {
            get
            {
                return cachedROI[name];
            }
            set
            {
                // The inner setter writes to the library and signals change; this object then
                // raises List changed for its own listeners.
                cachedROI[name] = value;
                RaisePropertyChanged(nameof(List));
            }
        }

        public new event ParameterChangedHandler Changed
        {
            add
            {
                // Subscriptions are kept on the inner object and fire from its SignalChanged.
                cachedROI.Changed += value;
            }
            remove
            {
                cachedROI.Changed -= value;
            }
        }

        public new event ParameterChangedHandler ChangedAsync
        {
            add
            {
                cachedROI.ChangedAsync += value;
            }
            remove
            {
                cachedROI.ChangedAsync -= value;
            }
        }

        internal override void Invalidate()
        {
            // The base and the inner object are both invalidated, and the inner call also marks
            // the workspace modified.
            base.Invalidate();
            cachedROI.Invalidate();
        }
    }
}
