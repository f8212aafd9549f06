using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BeldeVia.Training
{
    /// <summary>
    /// The image cache interface. This interface describes the cache used by the trainer in order to quickly access images during the training.
    /// You should NEVER use the cache manually. 
    /// </summary>
    public interface IImageCache : IDisposable
    {
        /// <summary>
        /// Define the workspace being deleted, and so remove it's values from the cache.
        /// </summary>
        /// <value>The current workspace.</value>
        string CurrentWorkspace { set; }

        /// <summary>
        /// Retrieve an image from the cache and load it if required. If the image is already in memory, returns it immediately, otherwise loads it / parse it.
        /// </summary>
        /// <param name="stream">The stream the image should be retrieved from.</param>
        /// <param name="frameKey">the frame from this stream.</param>
        /// <param name="timeAdded">the date the image was added, is used to test validity of the cache.</param>
        /// <param name="format">The format the image should be returned.</param>
        /// <param name="width">The wished width (in px) of the image. 0 means original size.</param>

        IImage Get(IStream stream, FrameKey frameKey, DateTime timeAdded, string format = "", uint width = 0, ITool tool = null);

        /// <summary>
        /// Empty strings are the defaults for workspace, stream and tool; async defaults to true.
        /// </summary>
        void Clear(string workspaceUniqueName = "", string streamUuid = "", string toolUuid = "", bool async = true);
        /// <summary>
        /// Clears only the given views; the workspace name is required here, while stream and tool
        /// default to empty strings and async defaults to true.
        /// </summary>
        void Clear(IEnumerable<ViewKey> viewKeys, string workspaceUniqueName, string streamUuid = "", string toolUuid = "", bool async = true);
    }
}
