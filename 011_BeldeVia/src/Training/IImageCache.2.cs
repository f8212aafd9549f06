using System;
using System.Collections.Generic;

namespace BeldeVia.Training
{
    /// <summary>
    /// Manages Images created by applying different formats and sizes on cached images.
    /// It is purely an optimization-feature, so you should treat undefined old entries gracefully.
    /// </summary>
    public interface IImageCache : IDisposable
    {
        /// <summary>
        /// Write-only; tells the cache which workspace is current.
        /// </summary>
        string CurrentWorkspace { set; }

        /// <summary>
        /// Gets an image with the specified format and size.  If it is not cached, download original image & convert to specified format/size
        /// </summary>
        /// <param name="frameKey">The frame key</param>
        /// <param name="timeAdded">The time the frame was added to the database; used as a unique companion to FrameKey for cache invalidation when database is cleared</param>
        /// <param name="format">Output format</param>
        /// <param name="width">Width in pixels (height will be scaled to maintain aspect ratio)</param>
        /// <param name="tool">If not null, keeps the cache separate by tool; this is used for per-sample images from RED, BlueRead, etc, to insulate them from changes like marking edits</param>
        /// <returns>Image with specified format and size</returns>
        IImage Get(IStream stream, FrameKey frameKey, DateTime timeAdded, string format = "", uint width = 0, ITool tool = null);
        
        /// <summary>
        /// Empty strings widen the scope of what is cleared; with async true, the clear may finish
        /// after the call returns.
        /// </summary>
        void Clear(string workspaceUniqueName = "", string streamUuid = "", string toolUuid = "", bool async = true);

        /// <summary>
        /// Clears only the given views within the named workspace; the stream and tool scopes are
        /// optional, as in the other overload.
        /// </summary>
        void Clear(IEnumerable<ViewKey> viewKeys, string workspaceUniqueName, string streamUuid = "", string toolUuid = "", bool async = true);
    }
}
