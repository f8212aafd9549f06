/*
 * Wraps a tool's region-of-interest parameters and previews. Each colour-specific parameter class
 * passes reads, writes, the XML list and its change events to a CachedRegionOfInterestParameters.
 * That object loads the tool's roi parameter group from the library into a cached XML document. A
 * write goes to the library first, then SignalChanged drops that document and marks the workspace
 * modified, so the next read reloads it. The Blue and Green region classes create these parameter
 * objects and hand preview, apply and discard to RegionOfInterestHelper, dropping the cached
 * parameters after a discard and, for Blue, after a preview.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace BeldeVia.Training
{
    /// <summary>
    /// Indexer, List and both events go to CachedROI; Invalidate calls both the base class's
    /// invalidation and CachedROI's.
    /// </summary>
    internal class BlueRegionOfInterestParameters : BeldeVia.BlueRegionOfInterestParameters, IBlueRegionOfInterestParameters
    {
        /// <summary>
        /// Separate cache object for the same tool's roi group; every read and write through this
        /// wrapper uses it.
        /// </summary>
        protected CachedRegionOfInterestParameters CachedROI { get; }

        internal BlueRegionOfInterestParameters(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, tool)
        {
            CachedROI = new CachedRegionOfInterestParameters(libraryAccess, tool);
        }

        /// <summary>
        /// Read straight from the cache, so a value written through the indexer shows up once
        /// SignalChanged has dropped the old document.
        /// </summary>
        public override XmlDocument List
        {
            get
            {
                return CachedROI.CachedXml;
            }
        }

        /// <summary>
        /// CachedROI raises List only to its own subscribers, so the setter raises it again on this
        /// wrapper for the wrapper's subscribers.
        /// </summary>
        public override string this[string name]
        {
            get
            {
                return CachedROI[name];
            }
            set
            {
                CachedROI[name] = value;
                RaisePropertyChanged("List");
            }
        }

        /// <summary>
        /// Hides the base event: handlers added through this type attach to CachedROI, the object
        /// whose setter calls SignalChanged.
        /// </summary>
        public new event ParameterChangedHandler Changed
        {
            add { CachedROI.Changed += value; }
            remove { CachedROI.Changed -= value; }
        }

        public new event ParameterChangedHandler ChangedAsync
        {
            add { CachedROI.ChangedAsync += value; }
            remove { CachedROI.ChangedAsync -= value; }
        }

        /// <summary>
        /// Also raises Size and Offset so their listeners re-read those values after the reload.
        /// </summary>
        internal override void Invalidate()
        {
            base.Invalidate();
            CachedROI.Invalidate();
            RaisePropertyChanged("Size");
            RaisePropertyChanged("Offset");
        }
    }

    internal class CachedRegionOfInterestParameters : Parameters
    {
        private readonly Tool tool;

        /// <summary>
        /// The loader runs whenever the cache needs a value. It asks the library for the parameters
        /// below the tool's roi path and keeps only the matching roi group.
        /// </summary>
        internal CachedRegionOfInterestParameters(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, new SingleValueCache<XmlDocument>(() =>
        {
            var list = new XmlDocument();
            var roiListXmlString = libraryAccess.ListParameters($"workspaces/{tool.Stream.Workspace.UniqueName}/streams/{tool.Stream.Name}/tools/{tool.Name}/roi");
            list.LoadXml(roiListXmlString);

            // Reloads the document from the roi group's outer XML, so DocumentElement is that
            // group rather than the whole workspaces tree.
            list.LoadXml(list.SelectSingleNode($"/parameters/group[@name='workspaces']/workspace[@name='{tool.Stream.Workspace.UniqueName}']/group[@name='streams']/stream[@name='{tool.Stream.Name}']/group[@name='tools']/tool[@name='{tool.Name}']/group[@name='roi']").OuterXml);

            return list;
        }, libraryAccess.UseCaching))
        {
            this.tool = tool;
        }

        /// <summary>
        /// Walks the name one segment at a time. For example, "a/b" goes from the roi group to its
        /// child with name="a", then to that child's child with name="b", then to its value
        /// element, and returns that element's text.
        /// </summary>
        public override string this[string name]
        {
            get
            {
                XmlElement result = List.DocumentElement;
                foreach (string part in name.Split('/'))
                {
                    result = result?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("name") == part);
                }
                result = result?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.LocalName == "value");

                // Any step that found nothing leaves result null through the ?. chain, so an
                // unknown segment and a missing value element both end here.
                if (result == null)
                {
                    throw new InvalidArgumentException("Unknown parameter name: " + name);
                }

                return result.InnerText;
            }

            // The library is updated first. SignalChanged then drops the cached document and
            // notifies Changed handlers; while a DeferChangedSignal handle is open, it only
            // records the name for later.
            set
            {
                LibraryAccess.SetParameter(BasePath + name, value);
                SignalChanged(name);
                RaisePropertyChanged("List");
            }
        }

        /// <summary>
        /// Ends in a slash so the indexer can append a parameter name, e.g. "a/b" becomes
        /// .../roi/a/b.
        /// </summary>
        protected override string BasePath => $"workspaces/{tool.Stream.Workspace.UniqueName}/streams/{tool.Stream.Name}/tools/{tool.Name}/roi/";

        /// <summary>
        /// Every invalidation also marks the workspace as modified, including the one SignalChanged
        /// makes after a write.
        /// </summary>
        internal override void Invalidate()
        {
            base.Invalidate();
            tool.Stream.Workspace.SignalModified();
        }
    }

    /// <summary>
    /// Same delegation as the blue variant, without the extra Size and Offset notifications.
    /// </summary>
    internal class GreenRegionOfInterestParameters : BeldeVia.GreenRegionOfInterestParameters, IGreenRegionOfInterestParameters
    {
        protected CachedRegionOfInterestParameters CachedROI { get; }

        internal GreenRegionOfInterestParameters(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, tool)
        {
            CachedROI = new CachedRegionOfInterestParameters(libraryAccess, tool);
        }

        public override XmlDocument List
        {
            get
            {
                return CachedROI.CachedXml;
            }
        }

        public override string this[string name]
        {
            get
            {
                return CachedROI[name];
            }
            set
            {
                CachedROI[name] = value;
                RaisePropertyChanged("List");
            }
        }

        public new event ParameterChangedHandler Changed
        {
            add { CachedROI.Changed += value; }
            remove { CachedROI.Changed -= value; }
        }

        public new event ParameterChangedHandler ChangedAsync
        {
            add { CachedROI.ChangedAsync += value; }
            remove { CachedROI.ChangedAsync -= value; }
        }

        internal override void Invalidate()
        {
            base.Invalidate();
            CachedROI.Invalidate();
        }
    }

    internal class ManualRegionOfInterestParameters : BeldeVia.ManualRegionOfInterestParameters, IManualRegionOfInterestParameters
    {
        protected CachedRegionOfInterestParameters CachedROI { get; }

        internal ManualRegionOfInterestParameters(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, tool)
        {
            CachedROI = new CachedRegionOfInterestParameters(libraryAccess, tool);
        }

        /// <summary>
        /// Uses CachedROI.List, which falls back to CachedXml because
        /// CachedRegionOfInterestParameters itself never assigns its own document.
        /// </summary>
        public override XmlDocument List
        {
            get
            {
                return CachedROI.List;
            }
        }

        public override string this[string name]
        {
            get
            {
                return CachedROI[name];
            }
            set
            {
                CachedROI[name] = value;
                RaisePropertyChanged("List");
            }
        }

        public new event ParameterChangedHandler Changed
        {
            add { CachedROI.Changed += value; }
            remove { CachedROI.Changed -= value; }
        }

        public new event ParameterChangedHandler ChangedAsync
        {
            add { CachedROI.ChangedAsync += value; }
            remove { CachedROI.ChangedAsync -= value; }
        }

        internal override void Invalidate()
        {
            base.Invalidate();
            CachedROI.Invalidate();
        }
    }

    /// <summary>
    /// Same delegation pattern as the other colours, through a property spelled cachedROI.
    /// </summary>
    internal class RedRegionOfInterestParameters : BeldeVia.RedRegionOfInterestParameters, IRedRegionOfInterestParameters
    {
        protected CachedRegionOfInterestParameters cachedROI { get; }

        internal RedRegionOfInterestParameters(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, tool)
        {
            cachedROI = new CachedRegionOfInterestParameters(libraryAccess, tool);
        }

        public override XmlDocument List
        {
            get
            {
                return cachedROI.CachedXml;
            }
        }

        public override string this[string name]
        {
            get
            {
                return cachedROI[name];
            }
            set
            {
                cachedROI[name] = value;
                RaisePropertyChanged("List");
            }
        }

        public new event ParameterChangedHandler Changed
        {
            add { cachedROI.Changed += value; }
            remove { cachedROI.Changed -= value; }
        }

        public new event ParameterChangedHandler ChangedAsync
        {
            add { cachedROI.ChangedAsync += value; }
            remove { cachedROI.ChangedAsync -= value; }
        }

        internal override void Invalidate()
        {
            base.Invalidate();
            cachedROI.Invalidate();
        }
    }

    /// <summary>
    /// The base constructor gets false, and the parameters field is then filled with the blue
    /// wrapper for this tool.
    /// </summary>
    internal class BlueRegionOfInterest : BeldeVia.BlueRegionOfInterest, IBlueRegionOfInterest
    {
        internal BlueRegionOfInterest(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, tool, false)
        {
            parameters = new BlueRegionOfInterestParameters(libraryAccess, tool);
        }

        /// <summary>
        /// In model-regions mode, when the parent is a blue tool with no models, it throws before
        /// calling the helper; a parent of any other kind skips this check.
        /// </summary>
        public List<IView> Preview(FrameKey key)
        {
            IBlueTool parentBlueTool = tool.Parent as IBlueTool;

            var parameters = this.parameters as BlueRegionOfInterestParameters;
            if (parameters.TargetMode == BlueRegionOfInterestTargetMode.ModelRegions &&
                parentBlueTool != null && parentBlueTool.Models.Count < 1)
            {
                throw new InvalidOperationException(Properties.Resources.NoModelDefinedInPrecedingBlueTool);
            }

            List<IView> views = RegionOfInterestHelper.Preview(key, tool as Tool);
            // Drops cached parameters so later reads come from the library. This runs before the
            // empty-result check, so it happens even when an exception follows.
            parameters.Invalidate();
            // An empty preview becomes an exception whose message matches the target mode; any
            // other mode gets a generic exception.
            if (views.Count < 1)
            {
                // Create a more descriptive exception if possible
                switch (parameters.TargetMode)
                {
                    case BlueRegionOfInterestTargetMode.ModelRegions:
                        throw new ArgumentException(Properties.Resources.CannotDefineROIPrecedingBlueToolHasNoMatches);
                    case BlueRegionOfInterestTargetMode.Analysis:
                        throw new ArgumentException(Properties.Resources.CannotDefineROIPrecedingBlueToolHasNoFeatures);
                    case BlueRegionOfInterestTargetMode.NodesRegions:
                        throw new ArgumentException(Properties.Resources.CannotDefineROIPrecedingBlueToolHasNoNodesRegions);
                    default:
                        throw new Exception("created 0 views");
                }
            }

            return views;
        }

        public void ApplyPreview()
        {
            RegionOfInterestHelper.ApplyPreview(tool as Tool);
        }

        /// <summary>
        /// Invalidates after discarding, so the next parameter read reloads from the library.
        /// </summary>
        public void DiscardPreview()
        {
            RegionOfInterestHelper.DiscardPreview(tool as Tool);
            parameters.Invalidate();
        }

        /// <summary>
        /// Passes straight through to the tool's Mask.
        /// </summary>
        public IImage Mask
        {
            get { return (tool as Tool).Mask; }
            set { (tool as Tool).Mask = value; }
        }

        IBlueRegionOfInterestParameters IBlueRegionOfInterest.Parameters => parameters as IBlueRegionOfInterestParameters;

        IRegionOfInterestParameters IRegionOfInterest.Parameters => parameters as IRegionOfInterestParameters;
    }

    internal class GreenRegionOfInterest : BeldeVia.GreenRegionOfInterest, IGreenRegionOfInterest
    {
        internal GreenRegionOfInterest(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, tool, false)
        {
            parameters = new GreenRegionOfInterestParameters(libraryAccess, tool);
        }

        /// <summary>
        /// Returns the helper's views as they are: unlike the blue variant, there is no model
        /// check, no invalidation and no exception for an empty list.
        /// </summary>
        public List<IView> Preview(FrameKey key)
        {
            return RegionOfInterestHelper.Preview(key, tool as Tool);
        }

        public void ApplyPreview()
        {
            RegionOfInterestHelper.ApplyPreview(tool as Tool);
        }

        public void DiscardPreview()
        {
            RegionOfInterestHelper.DiscardPreview(tool as Tool);
            parameters.Invalidate();
        }

        public IImage Mask
        {
            get { return (tool as Tool).Mask; }
            set { (tool as Tool).Mask = value; }
        }

        IGreenRegionOfInterestParameters IGreenRegionOfInterest.Parameters => parameters as IGreenRegionOfInterestParameters;

        IRegionOfInterestParameters IRegionOfInterest.Parameters => parameters as IRegionOfInterestParameters;
    }
}
