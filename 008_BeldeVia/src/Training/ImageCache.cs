/*
 * Keeps stream and tool images as files on disk. It fetches an image from the library when the
 * file is missing or stale, and deletes files on request or when the total size grows too large.
 * Get takes the shared reader lock plus a lock object for its one file path, so different images
 * load in parallel while only one thread at a time handles a given path. Every deletion route
 * (both Clear overloads and the periodic size check) takes the writer lock, which excludes all
 * Gets and lets it empty the per-path lock table. A background loop started by the constructor
 * enforces the size cap each period until Dispose stops it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BeldeVia.Training
{
    /// <summary>
    /// Disk cache of images under the temp folder, laid out as workspace/stream/tool/width/view.
    /// The reader-writer lock and the per-path locks are static, so every instance shares them;
    /// each instance runs its own cleanup task.
    /// </summary>
    public class ImageCache : IImageCache
    {
        private IImageFactory imageFactory;
        private ILibraryAccess libraryAccess;
        /// <summary>
        /// Cap compared against the summed byte length of every cached file; a pass that finds the
        /// total above it starts deleting.
        /// </summary>
        protected ulong maxSizeBytes;
        /// <summary>
        /// Wait between size-check passes, set to one minute by the constructor; Dispose pulses the
        /// monitor to cut a wait short.
        /// </summary>
        protected int cleanUpPeriodMs;

        /// <summary>
        /// Workspace skipped by the first clean-up step, which deletes whole workspaces; it is
        /// compared with the names of the cache's top-level folders.
        /// </summary>
        public string CurrentWorkspace { private get; set; } = null;

        protected static ReaderWriterLock cacheLock = new ReaderWriterLock();
        /// <summary>
        /// One lock object per cache file path. Entries are dropped only while the writer lock is
        /// held, when no Get can be inside one of them.
        /// </summary>
        private static ConcurrentDictionary<string, object> imageLocks = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// Loop condition of CleanUpSpace; Dispose writes it under cleanUpSpaceSync, and the loop
        /// reads it while holding that same monitor.
        /// </summary>
        protected bool cleanUpSpaceIsRunning = false;
        private object cleanUpSpaceSync = new object();
        private Task cleanUpSpaceTask = null;

        /// <summary>
        /// Per-workspace result of one size-check pass: the folder name, its total bytes and every
        /// file found under it.
        /// </summary>
        private struct WorkspaceCache
        {
            public string uniqueName;
            public ulong size;
            public List<ImageProperties> images;

            public WorkspaceCache(string uniqueName, ulong size, List<ImageProperties> images)
            {
                this.uniqueName = uniqueName;
                this.size = size;
                this.images = images;
            }
        }

        /// <summary>
        /// One cached file as seen by the size check; type decides which group is deleted first and
        /// lastWriteTimeUtc the order within a group.
        /// </summary>
        private struct ImageProperties
        {
            public string path;
            public ImageType type;
            public ulong size;
            public DateTime lastWriteTimeUtc;

            public ImageProperties(string path, ImageType type, ulong size, DateTime lastWriteTimeUtc)
            {
                this.path = path;
                this.type = type;
                this.size = size;
                this.lastWriteTimeUtc = lastWriteTimeUtc;
            }
        }

        /// <summary>
        /// Declared in deletion order, so full-resolution files go before previews; ImageTypeSize
        /// only bounds the loop over types.
        /// </summary>
        enum ImageType
        {
            FullResolution,
            Preview,
            ImageTypeSize
        }

        /// <summary>
        /// Starts by wiping the whole cache root on a background task, then launches the size-check
        /// loop. The flag must be true before the task starts, or the while loop would exit at
        /// once.
        /// </summary>
        public ImageCache(IImageFactory imageFactory, ILibraryAccess libraryAccess, ulong maxSizeBytes)
        {
            this.imageFactory = imageFactory;
            this.libraryAccess = libraryAccess;
            this.maxSizeBytes = maxSizeBytes;
            this.cleanUpPeriodMs = 60000;

            Clear();

            cleanUpSpaceIsRunning = true;
            cleanUpSpaceTask = Task.Factory.StartNew(() => CleanUpSpace());
        }

        /// <summary>
        /// Stops the loop, then empties the whole cache synchronously. Setting the flag needs
        /// cleanUpSpaceSync, which the loop holds during a pass, so this blocks until the loop is
        /// waiting. The pulse wakes it, it sees the flag false and returns, and Wait lets the final
        /// delete run only after no pass is in progress.
        /// </summary>
        public void Dispose()
        {
            lock (cleanUpSpaceSync)
            {
                cleanUpSpaceIsRunning = false;
                Monitor.Pulse(cleanUpSpaceSync);
            }

            cleanUpSpaceTask.Wait();

            Clear("", "", "", false);
        }

        /// <summary>
        /// Builds root/workspace/stream/tool/width/view under the temp folder. Path.Combine skips
        /// empty segments, so GetPath() is the cache root and GetPath(name) is one workspace
        /// folder. Width uint.MaxValue leaves out the width level, while width 0 becomes a folder
        /// named "0". The \\?\ prefix requests Windows extended-length paths.
        /// </summary>
        protected string GetPath(string workspaceName = "", string streamUuid = "", string toolUuid = "", string view = "", uint width = uint.MaxValue)
        {
            if (!string.IsNullOrEmpty(view))
            {
                // Each invalid file-name character becomes a dot; for example, a view "a/b" is
                // stored as "a.b".
                view = string.Join(".", view.Split(Path.GetInvalidFileNameChars()));
            }

            return Path.Combine(@"\\?\" + Path.GetTempPath(), "RalteFen", workspaceName, streamUuid, toolUuid, width == uint.MaxValue ? "" : width.ToString(), view);
        }

        /// <summary>
        /// Creates missing folders and overwrites any existing file. Width 0 is saved as PNG and
        /// any other width as JPEG, the same rule Get uses to read the file back.
        /// </summary>
        private void Add(IImage image, string path, uint width)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var fileStream = File.Create(path))
            {
                image.Save(fileStream, width == 0 ? ImageFormat.PNG : ImageFormat.JPEG);
            }
        }

        /// <summary>
        /// Returns the cached file if it was written after timeAdded. Otherwise it fetches the
        /// image from the library, saves it and returns the fetched object. A missing file reports
        /// the earliest file time, so it counts as older than timeAdded and is fetched.
        /// </summary>
        public IImage Get(IStream stream, FrameKey frameKey, DateTime timeAdded, string format = "", uint width = 0, ITool tool = null)
        {
            // Reader lock: any number of Gets run together, but none runs while a clean-up holds
            // the writer lock and deletes files.
            cacheLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                var view = (tool != null) ? (frameKey as ViewKey).ToString() : frameKey.ToString();
                var workspaceName = stream.Workspace.UniqueName;
                var streamUuid = stream.Uuid.ToString();
                var toolUuid = (tool != null) ? tool.Uuid.ToString() : "";

                var path = GetPath(workspaceName, streamUuid, toolUuid, view, width);
                // GetOrAdd gives the same object for the same path, so two Gets of one image take
                // turns, and the second can load the file the first saved.
                lock (imageLocks.GetOrAdd(path, new object()))
                {
                    if (File.GetLastWriteTimeUtc(path) > timeAdded)
                    {
                        using (FileStream file = File.Open(path, FileMode.Open))
                        {
                            // The stream is closed when the using block ends, so the factory has
                            // to finish reading inside Load.
                            return imageFactory.Load(file, width == 0 ? ImageFormat.PNG : ImageFormat.JPEG);
                        }
                    }

                    IImage result;

                    // Fetch the image from the training module
                    if (tool != null)
                    {
                        // Tool images are requested by the tool's own stream and workspace names,
                        // with the frame key read as a ViewKey.
                        result = libraryAccess.ToolGetImage(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, (frameKey as ViewKey).ToString(), format, width);
                    }
                    else
                    {
                        result = libraryAccess.StreamGetImage(stream.Workspace.UniqueName, stream.Name, frameKey.ToString(), format, width);
                    }

                    // Add the image to the cache
                    Add(result, path, width);

                    // The library result is returned here. Later calls load the saved file
                    // instead.
                    return result;
                }
            }
            finally
            {
                cacheLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Deletes the folder selected by the given names; empty names widen the scope, so Clear()
        /// removes the whole cache. With async true it returns before the deletion has run.
        /// </summary>
        public virtual void Clear(string workspaceUniqueName = "", string streamUuid = "", string toolUuid = "", bool async = true)
        {
            if (async)
            {
                Task.Factory.StartNew(() => CleanUpDirectory(workspaceUniqueName, streamUuid, toolUuid));
            }
            else
            {
                CleanUpDirectory(workspaceUniqueName, streamUuid, toolUuid);
            }
        }
        
        /// <summary>
        /// Removes only the files of the given samples below the selected folder; a null list
        /// clears the folder the way the other overload does.
        /// </summary>
        public virtual void Clear(IEnumerable<ViewKey> viewKeys, string workspaceUniqueName, string streamUuid = "", string toolUuid = "", bool async = true)
        {
            if (async)
            {
                Task.Factory.StartNew(() => CleanUpSamples(viewKeys, workspaceUniqueName, streamUuid, toolUuid));
            }
            else
            {
                CleanUpSamples(viewKeys, workspaceUniqueName, streamUuid, toolUuid);
            }
        }

        /// <summary>
        /// This method is also reached while the writer lock is already held, from CleanUpSamples
        /// and from the size check. ReaderWriterLock lets the owning thread take the lock again, so
        /// that nested call does not block.
        /// </summary>
        private void CleanUpDirectory(string workspaceUniqueName, string streamUuid, string toolUuid)
        {
            cacheLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                // Dropping every per-path lock is possible here because the writer lock excludes
                // all Gets; later Gets create fresh lock objects.
                imageLocks.Clear();
                string root = GetPath(workspaceUniqueName, streamUuid, toolUuid);
                try
                {
                    if (Directory.Exists(root))
                    {
                        // Deletion errors are only written to the console, so a partly deleted
                        // folder stays and the caller sees no exception.
                        Directory.Delete(root, true);
                    }
                }
                catch (UnauthorizedAccessException ua)
                {
                    Console.WriteLine("Unauthorized Access: {0}", ua.Message);
                }
                catch (IOException io)
                {
                    Console.WriteLine("IO error: {0}", io.Message);
                }
            }
            finally
            {
                cacheLock.ReleaseWriterLock();
            }
        }

        private void CleanUpSamples(IEnumerable<ViewKey> viewKeys, string workspaceUniqueName, string streamUuid = "", string toolUuid = "")
        {
            cacheLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                if (viewKeys == null)
                {
                    CleanUpDirectory(workspaceUniqueName, streamUuid, toolUuid);
                    return;
                }

                imageLocks.Clear();
                string root = GetPath(workspaceUniqueName, streamUuid, toolUuid);
                foreach (var key in viewKeys)
                {
                    // Matches the sample's base name with any extension, e.g. SampleName
                    // "part7.png" gives "part7.*". The search covers every width and view folder
                    // under root.
                    var pattern = Path.GetFileNameWithoutExtension(key.SampleName) + ".*";
                    RecursiveDeleteSample(root, pattern);
                }
            }
            finally
            {
                cacheLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Depth first: subfolders are handled before the files of this folder. Only access errors
        /// while deleting files are caught; other errors reach the caller.
        /// </summary>
        private void RecursiveDeleteSample(string directory, string sampleName)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            var subDirectories = Directory.EnumerateDirectories(directory);
            foreach (var subDirectory in subDirectories)
            {
                RecursiveDeleteSample(subDirectory, sampleName);
            }

            try
            {
                var fileNames = Directory.EnumerateFiles(directory, sampleName);
                foreach (var fileName in fileNames)
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
            }
            catch (UnauthorizedAccessException ua)
            {
                Console.WriteLine("Unauthorized Access: {0}", ua.Message);
            }
        }

        /// <summary>
        /// Runs on the constructor's task for the life of the cache. Each pass measures every
        /// workspace folder under the writer lock. While the total exceeds maxSizeBytes, it first
        /// deletes other workspaces, then individual files of the current one.
        /// </summary>
        private void CleanUpSpace()
        {
            // The monitor is held for the whole loop and released only inside Monitor.Wait, which
            // is what lets Dispose set the flag between passes.
            lock (cleanUpSpaceSync)
            {
                while (cleanUpSpaceIsRunning)
                {
                    cacheLock.AcquireWriterLock(Timeout.Infinite);
                    try
                    {
                        string root = GetPath();
                        if (Directory.Exists(root))
                        {
                            ulong size = 0;

                            var workspaceCaches = new List<WorkspaceCache>();
                            var workspaceNames = Directory.EnumerateDirectories(root);
                            foreach (var workspaceName in workspaceNames)
                            {
                                // The folder's last path segment is the workspace name, the form
                                // compared with CurrentWorkspace below.
                                var strArray = workspaceName.TrimEnd(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar);
                                string uniqueName = strArray[strArray.Length - 1];

                                var images = new List<ImageProperties>();
                                var workspaceSize = CalculateFolderSize(workspaceName, images);
                                size += workspaceSize;

                                workspaceCaches.Add(new WorkspaceCache(uniqueName, workspaceSize, images));
                            }

                            if (size > maxSizeBytes)
                            {
                                // 1. Remove content from the other workspaces, starting with the biggest one
                                var orderedCaches = workspaceCaches.OrderByDescending(w => w.size).ToList();
                                // Iterates a sorted copy, so entries can be removed from
                                // workspaceCaches inside the loop. Example with a cap of 100:
                                // sizes 80 (current), 60 and 30 total 170. The current one is
                                // skipped, the 60 one goes and leaves 110, then the 30 one leaves
                                // 80, and the loop stops.
                                foreach (var workspace in orderedCaches)
                                {
                                    if (workspace.uniqueName != CurrentWorkspace)
                                    {
                                        // A synchronous clear, so the folder is gone before the
                                        // next check; it re-enters the writer lock this thread
                                        // already holds.
                                        Clear(workspace.uniqueName, "", "", false);
                                        size -= workspace.size;
                                        workspaceCaches.Remove(workspace);

                                        if (size <= maxSizeBytes)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            if (size > maxSizeBytes)
                            {
                                // 2. Remove content from the current workspaces, starting by the full resolution ones
                                imageLocks.Clear();
                                try
                                {
                                    // Step 2 runs only if step 1 never reached its break, so every
                                    // other workspace is already gone from the list. The bytes
                                    // still above the cap belong to the current workspace, which
                                    // means the list is non-empty and First() is that workspace.
                                    var currentWorkspace = workspaceCaches.First();
                                    // Goes through FullResolution, then Preview, and stops once
                                    // the total is back under the cap. The inner break ends only
                                    // one type's loop; this condition ends the outer one.
                                    for (ImageType type = ImageType.FullResolution; type < ImageType.ImageTypeSize && size > maxSizeBytes; ++type)
                                    {
                                        // Oldest files first, by last write time.
                                        var images = currentWorkspace.images.Where(image => image.type == type).OrderBy(image => image.lastWriteTimeUtc);
                                        foreach (var image in images)
                                        {
                                            if (File.Exists(image.path))
                                            {
                                                File.Delete(image.path);
                                                size -= image.size;
                                                if (size <= maxSizeBytes)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (UnauthorizedAccessException ua)
                                {
                                    Console.WriteLine("Unauthorized Access: {0}", ua.Message);
                                }
                            }
                        }
                    }
                    finally
                    {
                        cacheLock.ReleaseWriterLock();
                    }

                    // Sleeps for cleanUpPeriodMs unless Dispose pulses first, and releases
                    // cleanUpSpaceSync meanwhile.
                    Monitor.Wait(cleanUpSpaceSync, cleanUpPeriodMs);
                }
            }
        }

        /// <summary>
        /// Sums file lengths under a folder recursively and records each file in images. After an
        /// access error, the sum covers only what was read before it.
        /// </summary>
        private ulong CalculateFolderSize(string directory, List<ImageProperties> images)
        {
            ulong folderSize = 0;
            if (!Directory.Exists(directory))
            {
                return folderSize;
            }

            try
            {
                // Get all subdirectories 
                var subDirectories = Directory.EnumerateDirectories(directory);
                foreach (string subDirectory in subDirectories)
                {
                    folderSize += CalculateFolderSize(subDirectory, images);
                }

                // Get all files 
                var files = Directory.EnumerateFiles(directory).Select(p => new FileInfo(p));
                foreach (var file in files)
                {
                    if (file.Exists)
                    {
                        long imageLength = file.Length;
                        folderSize += (ulong)imageLength;

                        string[] strArray = file.DirectoryName.Split(Path.DirectorySeparatorChar);
                        // Files in a folder named "0", the width level written for width 0, count
                        // as FullResolution; every other file counts as Preview.
                        ImageType type = (strArray[strArray.Length - 1] == "0") ? ImageType.FullResolution : ImageType.Preview;
                        images.Add(new ImageProperties(file.FullName, type, (ulong)imageLength, file.LastWriteTimeUtc));
                    }
                }
            }
            catch (UnauthorizedAccessException ua)
            {
                Console.WriteLine("Unauthorized Access: {0}", ua.Message);
            }

            return folderSize;
        }
    }
}
