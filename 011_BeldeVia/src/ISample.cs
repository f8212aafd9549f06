using System;
using System.Collections.Generic;


namespace BeldeVia
{
    /// <summary>
    /// Represents a sample. Consists of one or more images and one or more markings, where the markings are associated with exactly one image.
    /// </summary>
    public interface ISample : IDisposable
    {
        /// <summary>
        /// Name identifest the sample, usually the name of the image.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Appends an image to the sample.
        /// </summary>
        /// <param name="image">Image to append.</param>
        void AddImage(IImage image);

        /// <summary>
        /// Markings of the sample, a map containing a region name and a list of expected tags.
        /// </summary>
        Dictionary<string, IMarking> Markings { get; }


        /// <summary>
        ///Markings of the sample as a list, marking.Value represents a new frame. (requires Frame-Window >= 1). Reserved for future use and currently not supported.
        /// </summary>
        ICollection<Dictionary<string, IMarking>> Frames { get; }

        /// <summary>
        /// Image of the region of interest of the primary Red-Tool, generated during Stream.process(). This Image is cropped with the tool ROI.
        /// </summary>
        IImage Image { get; }

        /// <summary>
        /// Images, one per input image the Stream-Processor received (e.g. for multi-camera inspectors).
        /// </summary>
        ICollection<IImage> Images { get; }

        /// <summary>
        /// Processes the sample with a particular Tool, if Tool is null the stream chain is traversed from root and each child gets processed.
        /// </summary>
        /// <param name="Tool"></param>
        /// <param name="gpuDevices"></param>
        void Process(ITool Tool = null, List<int> gpuDevices = null);

        /// <summary>
        /// Adds a view without regions with a given tool size, tool pose, and mask.
        /// </summary>
        /// <param name="Tool">The tool the view was generated with.</param>
        /// <param name="size">The size of the view.</param> 
        /// <param name="Pose">Transform matrix of the view.</param>
        /// <param name="Mask">The mask of the view.</param>
        void AddView(ITool Tool, Size size, Matrix Pose, IImage Mask);

        /// <summary>
        /// Reference to the IToolList of the stream.
        /// </summary>
        IToolList<ITool> Tools { get; }
    }
}
