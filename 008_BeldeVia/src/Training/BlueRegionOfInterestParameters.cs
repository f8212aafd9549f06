/*
 * Blue ROI parameters for training that hand value reads, writes, the XML list and both change
 * events to an inner CachedRegionOfInterestParameters for the same tool. Listeners and readers
 * therefore share the inner object's cached copy of the tool's roi group.
 */
using System.Xml;

namespace BeldeVia.Training
{
    internal class BlueRegionOfInterestParameters : BeldeVia.BlueRegionOfInterestParameters, IBlueRegionOfInterestParameters
    {
        protected CachedRegionOfInterestParameters cachedROI { get; }
        internal BlueRegionOfInterestParameters(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, tool)
        {
            cachedROI = new CachedRegionOfInterestParameters(libraryAccess, tool);
        }

        /// <summary>
        /// List is the inner object's CachedXml, which its loader narrows to the roi group element.
        /// </summary>
        public override XmlDocument List => cachedROI.CachedXml;

        public override string this[string name]
        {
            get
            {
                return cachedROI[name];
            }
            set
            {
                // The inner setter writes to the library and signals change first; this object
                // then raises List changed for its own listeners.
                cachedROI[name] = value;
                RaisePropertyChanged(nameof(List));
            }
        }

        public new event ParameterChangedHandler Changed
        {
            add
            {
                // Handlers are stored on the inner object, so they fire when its indexer calls
                // SignalChanged.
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
            // Both levels are invalidated; the inner call also marks the workspace modified.
            base.Invalidate();
            cachedROI.Invalidate();
        }
    }
}
