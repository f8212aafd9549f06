/*
 * Disposable image cache. Get fetches an image by stream, frame key and time added, with optional
 * format, width and tool. Clear works either by names or by view keys, and async defaults to true.
 */
using System;
using System.Collections.Generic;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Training
{
    public interface IImageCache : IDisposable
    {
        string CurrentWorkspace { set; }

        IImage Get(IStream stream, FrameKey frameKey, DateTime timeAdded, string format = "", uint width = 0, ITool tool = null);

        void Clear(string workspaceUniqueName = "", string streamUuid = "", string toolUuid = "", bool async = true);

        void Clear(IEnumerable<ViewKey> viewKeys, string workspaceUniqueName, string streamUuid = "", string toolUuid = "", bool async = true);
    }
}
