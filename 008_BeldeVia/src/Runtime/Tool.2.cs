/*
 * Base for a tool built from an XML element, where the id, type and uuid come from attributes.
 * Each tool keeps its stream, an optional parent and its own child list rooted at itself, which
 * lets tools nest. Subclass constructors assign the shared parameters field after this constructor
 * has run. Processing one tool wraps an image in a new sample from the stream and runs only that
 * tool. The region of interest is built lazily on first access, with its kind chosen by the parent
 * tool's type.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace BeldeVia.Runtime
{
    class Tool : ITool, BeldeVia.ITool
    {
        /// <summary>
        /// Null until a subclass constructor assigns it, and until then the parameter getters
        /// return null.
        /// </summary>
        protected Parameters? parameters;
        private IRegionOfInterest? regionOfInterest;
        internal Tool(Stream stream, Tool? parent, XmlElement element)
        {
            Name = element.GetAttribute("id");
            // The type attribute is lower-cased so that parsing sees one case whatever spelling
            // the XML uses.
            Type = ToolTypeExt.Parse(element.GetAttribute("type").ToLower());
            Uuid = Guid.Parse(element.GetAttribute("uuid"));
            Stream = stream;
            Parent = parent;
            Children = new ToolList(stream, this);
        }

        public ISample Process(IImage image, string parameters, List<Int32> gpuDevices)
        {
            var sample = Stream.CreateSample(image);
            sample.Process(this, gpuDevices);
            return sample;
        }

        public string Name { get; private set; }
        public ToolType Type { get; private set; }
        public Guid Uuid { get; private set; }
        public Stream Stream { get; private set; }

        IStream ITool.Stream { get { return Stream; } }
        BeldeVia.IStream BeldeVia.ITool.Stream { get { return Stream; } }

        internal ToolList Children { get; private set; }
        IToolList<ITool> ITool.Children { get { return Children; } }
        IToolList<BeldeVia.ITool> BeldeVia.ITool.Children { get { return Children; } }

        internal Tool? Parent { get; private set; }
        ITool? ITool.Parent { get { return Parent; } }
        BeldeVia.ITool? BeldeVia.ITool.Parent { get { return Parent; } }

        /// <summary>
        /// Returns null when the assigned parameters do not implement IToolParameters.
        /// </summary>
        IToolParameters? BeldeVia.ITool.Parameters { get { return parameters as IToolParameters; } }
        IParameters? BeldeVia.ITool.ParametersBase { get { return parameters; } }

        IRegionOfInterest BeldeVia.ITool.RegionOfInterest
        {
            get
            {
                // The region is cached after it is first created, so the parent's type at that
                // moment fixes its kind. A root tool gets a manual region, and a child gets one
                // that matches its parent's family; for example, a tool under a FrequencyRed
                // parent gets a red region.
                if (regionOfInterest == null)
                {
                    if (Parent == null)
                    {
                        regionOfInterest = new ManualRegionOfInterest(Stream.Workspace.LibraryAccess, this, true);
                    }
                    else
                    {
                        switch (Parent.Type)
                        {
                            case ToolType.Blue:
                            case ToolType.BlueHighDetail:
                                regionOfInterest = new BlueRegionOfInterest(Stream.Workspace.LibraryAccess, this, true);
                                break;
                            case ToolType.Red:
                            case ToolType.FrequencyRed:
                            case ToolType.UnsupervisedRed:
                                regionOfInterest = new RedRegionOfInterest(Stream.Workspace.LibraryAccess, this, true);
                                break;
                            case ToolType.Green:
                            case ToolType.GreenHighDetail:
                            case ToolType.GreenPixelHighDetail:
                                regionOfInterest = new GreenRegionOfInterest(Stream.Workspace.LibraryAccess, this, true);
                                break;
                            // Any other parent type throws, and no region is cached in that case.
                            default:
                                throw new InvalidArgumentException("tool type is unknown");
                        }
                    }
                }

                return regionOfInterest;
            }
        }
    }
}
