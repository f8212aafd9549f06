using System;
using System.Collections.Generic;


namespace BeldeVia
{
    /// <summary>
    /// Represents a Tool instance.
    /// A Tool is part of a Stream and may consist of child tools.
    /// </summary>
    public interface ITool
    {
        /// <summary>
        /// Common name of the tool. A stream can have multiple tools with the same name but with a different UniqueIdentifier (uuid).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The owning stream.
        /// </summary>
        IStream Stream { get; }

        /// <summary>
        /// Type of the tool, either Red-Tool, String-Tool, Extraction.
        /// </summary>
        ToolType Type { get; }

        /// <summary>
        /// UniqueIdentifier of the tool. A stream can have multiple tools with the same name but with a different UniqueIdentifier (uuid).
        /// </summary>
        Guid Uuid { get; }

        /// <summary>
        /// Child-Tools of this tool.
        /// </summary>
        IToolList<ITool> Children { get; }

        /// <summary>
        /// Parent-Tool of this tool, null if owned by Stream. 
        /// </summary>
        ITool Parent { get; }

        /// <summary>
        /// Instance of Tools type-specific parameters.
        /// </summary>
        [Obsolete("Tool.Parameters is deprecated, please use BaseParameters", false)]
        IToolParameters Parameters { get; }
        
        /// <summary>
        /// Instance of base class IParameters.
        /// </summary>
        IParameters ParametersBase { get; }

        /// <summary>
        /// Region of interest to cut input image.
        /// </summary>
        IRegionOfInterest RegionOfInterest { get; }

        /// <summary>
        /// Processes an Input image with this specific tool. 
        /// </summary>
        /// <param name="image">Image for stream processing.</param>
        /// <param name="parameters"> May be "DeviceIds=0,1" to select one or more gpus to be used, or "" to automatically select a single gpu.</param>
        /// <param name="gpuDevices">List of device ids this sample was processed on for CUDA devices</param>
        /// <returns>Sample containing View(s) and Tag(s).</returns>
        ISample Process(IImage image, string parameters = "", List<int> gpuDevices = null);

        /// <summary>
        /// Training status of a Tool. Use this to determine whether or not the Tool needs training and if the Tool is ready to be exported and used.
        /// </summary>
        ToolTrainingStatus TrainingStatus { get; }
    }
}
