/*
 * Represents one runtime tool in a stream's tool tree, holding its stream, its parent (null for a
 * root tool) and a child list over the same stream. Its type is resolved once at construction from
 * a tool_type parameter read through the workspace's library access. The region of interest is
 * built on first read from the parent's type and then cached. Processing and TensorRT optimisation
 * are forwarded to the stream and the library access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace BeldeVia.Runtime
{
    [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instance is created through deserialization.")]
    internal class Tool : ITool, BeldeVia.ITool
    {
        /// <summary>
        /// Both Parameters views below read this field. The Parameters view uses an as cast, so it
        /// yields null whenever this object is not a BeldeVia.IToolParameters.
        /// </summary>
        protected Parameters parameters = null;

        /// <summary>
        /// Stream and Name are set before GetCoreType runs because it builds its parameter path
        /// from them. Children comes last and receives this already-typed tool as its owner.
        /// </summary>
        internal Tool(Stream stream, Tool parent, ToolModel tool)
        {
            this.Stream = stream;
            this.Parent = parent;

            this.Name = tool.Id;
            this.Type = this.GetCoreType();
            this.Uuid = Guid.Parse(tool.Uuid);
            this.Children = new ToolList(stream, this);
        }

        public string Name { get; }

        public BeldeVia.ToolType Type { get; private set; }

        public Guid Uuid { get; private set; }

        public BeldeVia.ToolTrainingStatus TrainingStatus { get; }

        public Stream Stream { get; }

        IStream ITool.Stream => Stream;

        BeldeVia.IStream BeldeVia.ITool.Stream => this.Stream;

        internal ToolList Children { get; }

        BeldeVia.IToolList<ITool> ITool.Children => Children;

        BeldeVia.IToolList<BeldeVia.ITool> BeldeVia.ITool.Children => this.Children;

        internal Tool Parent { get; }

        ITool ITool.Parent => Parent;

        BeldeVia.ITool BeldeVia.ITool.Parent => this.Parent;

        BeldeVia.IToolParameters BeldeVia.ITool.Parameters => this.parameters as BeldeVia.IToolParameters;

        BeldeVia.IParameters BeldeVia.ITool.ParametersBase => this.parameters;

        /// <summary>
        /// Creates a sample for the image on this tool's stream, processes it with this tool on the
        /// given GPU devices, and returns that sample.
        /// </summary>
        public BeldeVia.ISample Process(BeldeVia.IImage image, string parameters, List<int> gpuDevices)
        {
            var sample = this.Stream.CreateSample(image);
            sample.Process(this, gpuDevices);
            return sample;
        }

        private BeldeVia.IRegionOfInterest regionOfInterest = null;

        BeldeVia.IRegionOfInterest BeldeVia.ITool.RegionOfInterest
        {
            get
            {
                if (this.regionOfInterest != null)
                {
                    return this.regionOfInterest;
                }
                // A root tool gets a manual region of interest. A child's region type follows its
                // parent's type, so a parent of type BlueRead gives a BlueRegionOfInterest.
                if (this.Parent == null)
                {
                    this.regionOfInterest = new BeldeVia.ManualRegionOfInterest(this.Stream.Workspace.LibraryAccess, this, true);
                }
                else
                {
                    switch (this.Parent.Type)
                    {
                        case BeldeVia.ToolType.Blue:
                        case BeldeVia.ToolType.BlueRead:
                            this.regionOfInterest = new BeldeVia.BlueRegionOfInterest(this.Stream.Workspace.LibraryAccess, this, true);
                            break;
                        case BeldeVia.ToolType.RedStandard:
                        case BeldeVia.ToolType.RedProductVariant:
                        case BeldeVia.ToolType.RedLegacy:
                        case BeldeVia.ToolType.AnomalyDetection:
                        case BeldeVia.ToolType.RedHighDetailQuick:
                            this.regionOfInterest = new BeldeVia.RedRegionOfInterest(this.Stream.Workspace.LibraryAccess, this, true);
                            break;
                        case BeldeVia.ToolType.GreenStandard:
                        case BeldeVia.ToolType.GreenLegacy:
                        case BeldeVia.ToolType.GreenProductVariant:
                        case BeldeVia.ToolType.GreenHighDetailQuick:
                            this.regionOfInterest = new BeldeVia.GreenRegionOfInterest(this.Stream.Workspace.LibraryAccess, this, true);
                            break;
                        // An unlisted parent type throws before anything is cached, so each later
                        // read throws again.
                        default:
                            throw new BeldeVia.InvalidArgumentException("tool type is unknown");
                    }
                }
                return this.regionOfInterest;
            }
        }

        /// <summary>
        /// Only RedStandard and GreenStandard are refined after parsing. They become the
        /// product-variant type when product_knowledge and input_data_type are true with single, or
        /// false with multi. For RedStandard, true with single gives RedProductVariant, while true
        /// with multi stays RedStandard. The matches are exact string comparisons, so any other
        /// spelling keeps the parsed type.
        /// </summary>
        private BeldeVia.ToolType GetCoreType()
        {
            var typeParam = "workspaces/" + this.Stream.Workspace.UniqueName + "/streams/" + this.Stream.Name + "/tools/" + this.Name + "/tool_type";
            var type = BeldeVia.ToolTypeExt.Parse(this.Stream.Workspace.LibraryAccess.GetParameter(typeParam));
            if (type == BeldeVia.ToolType.RedStandard)
            {
                var pk = this.Stream.Workspace.LibraryAccess.GetParameter(ProductVariantProductKnowledgeParamPath);
                var input_data_type = this.Stream.Workspace.LibraryAccess.GetParameter(ProductVariantInputDataTypeParamPath);
                if ((pk == "true" && input_data_type == "single") || (pk == "false" && input_data_type == "multi"))
                {
                    type = BeldeVia.ToolType.RedProductVariant;
                }
            }
            else if (type == BeldeVia.ToolType.GreenStandard)
            {
                var pk = this.Stream.Workspace.LibraryAccess.GetParameter(ProductVariantProductKnowledgeParamPath);
                var input_data_type = this.Stream.Workspace.LibraryAccess.GetParameter(ProductVariantInputDataTypeParamPath);
                if ((pk == "true" && input_data_type == "single") || (pk == "false" && input_data_type == "multi"))
                {
                    type = BeldeVia.ToolType.GreenProductVariant;
                }
            }
            return type;
        }

        /// <summary>
        /// Rebuilt on each access from the current workspace, stream and tool names, in the same
        /// layout as the tool_type path.
        /// </summary>
        private string ProductVariantProductKnowledgeParamPath => "workspaces/" + this.Stream.Workspace.UniqueName + "/streams/" + this.Stream.Name + "/tools/" + this.Name + "/runtime_parameters/product_knowledge";

        private string ProductVariantInputDataTypeParamPath => "workspaces/" + this.Stream.Workspace.UniqueName + "/streams/" + this.Stream.Name + "/tools/" + this.Name + "/runtime_parameters/input_data_type";

        private string TrainingModeParamPath => "workspaces/" + this.Stream.Workspace.UniqueName + "/streams/" + this.Stream.Name + "/tools/" + this.Name + "/runtime_parameters/training_mode";

        /// <summary>
        /// Identifies the tool to the library access by workspace unique name, stream name and tool
        /// name; batch_size defaults to 1.
        /// </summary>
        public void OptimizeTensorRT(BeldeVia.TensorRTMode mode, int gpuIndex, int width, int height, int batch_size = 1)
        {
            this.Stream.Workspace.LibraryAccess.OptimizeTensorRT(this.Stream.Workspace.UniqueName, this.Stream.Name, this.Name, mode, gpuIndex, width, height, batch_size, null);
        }
    }
}
