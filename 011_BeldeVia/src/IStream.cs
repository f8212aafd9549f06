using System;
using System.Collections.Generic;


namespace BeldeVia
{
    /// <summary>
    /// An L-shape chain of tools which operate on a specific input image.
    /// </summary>
    public interface IStream
    {
        /// <summary>
        /// Name ot the stream
        /// </summary>
        string Name { get; }

        /// <summary>
        /// UniqueIdentifier of the Stream.
        /// </summary>
        Guid Uuid { get; }

        /// <summary>
        /// UniqueIdentifier of the Stream.
        /// </summary>
        Guid ObjectId { get; }

        /// <summary>
        /// Number of frames to be processed with this stream, should be 1 unless on line-scan.
        /// </summary>
        int FrameWindow { get; }

        /// <summary>
        /// Child-Tools of this stream.
        /// </summary>
        IToolList<ITool> Tools { get; }

        /// <summary>
        /// Owning workspace.
        /// </summary>
        IWorkspace Workspace { get; }

        /// <summary>
        /// Processes the input image with the stream and returns the sample with results.
        /// </summary>
        /// <param name="image">Input image with the stream is processed.</param>
        /// <param name="parameters"> May be "DeviceIds=0,1" to select one or more gpus to be used, or "" to automatically select a single gpu.</param>
        /// <param name="gpuDevices">List of device ids this sample was processed on for CUDA devices</param>
        /// <returns>A sample with the results of the stream operating on the image.</returns>
        ISample Process(IImage image, string parameters = "", List<int> gpuDevices = null);

        /// <summary>
        /// Creates a <see cref="ISample"/> instance belonging to a stream without Image or Output 
        /// </summary>
        /// <returns>A (empty) sample specific for this ITool.</returns>
        ISample CreateSample();

        /// <summary>
        /// Creates a <see cref="ISample"/> instance belonging to a stream with Image and Output 
        /// </summary>
        /// <param name="image">An IImage for the sample</param>
        /// <returns>A (filled) sample specific for this ITool</returns>
        ISample CreateSample(IImage image);
    }
}
