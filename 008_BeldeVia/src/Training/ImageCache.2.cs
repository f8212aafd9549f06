/*
 * Keeps a disk cache of images under the temp folder, laid out as workspace, stream, tool, width
 * and view folders, and keeps its total size under a limit. Get serves a cached file if it was
 * written after the given time, and otherwise fetches the image through the library access object
 * and writes it to disk. A reader/writer lock lets many Get calls run together while every
 * deletion runs alone, and a per-path lock stops two callers from fetching the same file at once.
 * A background task started by the constructor measures the cache about once a minute and deletes
 * files when it grows past the limit. Dispose stops that task and then removes the whole cache
 * folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BeldeVia.Training
{
  [SuppressMessage("Microsoft.CodeQuality", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Task does not need to be disposed")]
  public class ImageCache : IImageCache
  {
    // Locking strategy:
    //  - Get (including downloading of the image) requires read access 
    //  - Clear from memory cache/file system cache requires write access
    //  - When writing to the file cache, an additional lock is taken for the unique ID
    protected static ReaderWriterLock cacheLock = new ReaderWriterLock();
    /// <summary>
    /// Maps each image path to the object that Get locks on. It is static, so all instances share
    /// it. Deletions clear it while holding the writer lock, when no Get is inside one of these
    /// locks, so the old entries are simply dropped.
    /// </summary>
    static ConcurrentDictionary<string, object> imageLocks = new ConcurrentDictionary<string, object>();

    private IImageFactory imageFactory;
    private ILibraryAccess libraryAccess;
    /// <summary>
    /// Size limit in bytes for the whole cache root. CleanUpSpace compares the sum of all file
    /// lengths below the root against it.
    /// </summary>
    protected ulong maxSizeBytes;
    /// <summary>
    /// Delay between two size checks of the background task. The constructor sets it to 60000 ms,
    /// which is one minute.
    /// </summary>
    protected int cleanUpPeriodMs;
    
    /// <summary>
    /// Workspace that the first cleanup step spares while it empties other workspaces. If it is
    /// null or unset, no workspace name matches it, so every workspace may be cleared.
    /// </summary>
    public string CurrentWorkspace { private get; set; }

    /// <summary>
    /// The enum order is the deletion order in CleanUpSpace: full-resolution files are deleted
    /// before previews. ImageTypeSize only marks where that loop ends.
    /// </summary>
    private enum ImageType
    {
      FullResolution,
      Preview,
      ImageTypeSize
    }

    /// <summary>
    /// Snapshot of one workspace folder taken by CleanUpSpace: its folder name, its total bytes and
    /// every file found below it.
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
    /// One cached file as found by CalculateFolderSize. Within a type, the oldest write time is
    /// deleted first.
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

    public ImageCache(IImageFactory imageFactory, ILibraryAccess libraryAccess, ulong maxSizeBytes)
    {
      this.imageFactory = imageFactory;
      this.libraryAccess = libraryAccess;
      this.maxSizeBytes = maxSizeBytes;
      this.cleanUpPeriodMs = 60000;

      // Starts an asynchronous deletion of the whole cache root, which removes files left from
      // before. It takes the writer lock, so early Get calls wait until it is done.
      Clear();
      // The flag must be set before the task starts, or the loop in CleanUpSpace could see false
      // and end at once.
      cleanUpSpaceIsRunning = true;
      cleanUpSpaceTask = Task.Factory.StartNew(() => CleanUpSpace());
    }

    // Wait for cleanUpSpaceTask to finish
    public void Dispose()
    {
      // Clearing the flag under the same monitor and pulsing it wakes CleanUpSpace from
      // Monitor.Wait at once, instead of after up to a minute. If a cleanup pass is running, this
      // waits until that pass reaches its wait.
      lock (cleanUpSpaceSync)
      {
        cleanUpSpaceIsRunning = false;
        Monitor.Pulse(cleanUpSpaceSync);
      }

      // The root is deleted only after the task has ended, so this final delete cannot overlap a
      // cleanup pass.
      cleanUpSpaceTask.Wait();

      //clean up our cache folder when the cache is disposed.
      Clear("", "", "", false);
    }

    /// <summary>
    /// Path.Combine skips empty segments, so GetPath() with no arguments gives the cache root. A
    /// width of uint.MaxValue adds no width folder. GetPath("ws","s","t","v",0) gives
    /// &lt;temp&gt;\RalteFen\ws\s\t\0\v.
    /// </summary>
    protected string GetPath(string workspaceName = "", string streamUuid = "", string toolUuid = "", string view = "", uint width = uint.MaxValue)
    {
      if (!string.IsNullOrEmpty(view))
      {
        // Each character that a file name may not contain splits the name, and the parts are
        // joined with dots, e.g. a view "a/b" is stored as "a.b".
        view = String.Join(".", view.Split(Path.GetInvalidFileNameChars())); // Get rid of weird characters in view name
      }

      // Prepend \\?\ to get rid of the max path length limitation
      return Path.Combine("\\\\?\\" + Path.GetTempPath(), "RalteFen", workspaceName, streamUuid, toolUuid, width == uint.MaxValue ? "" : width.ToString(), view);
    }

    /// <summary>
    /// Creates any missing folders, then overwrites any existing file at path.
    /// </summary>
    private void Add(IImage image, string path, uint width)
    {
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      // Save in original format if width == 0 (default parameter is 0), else PNG.
      using (var stream = File.Create(path))
        image.Save(stream, width == 0 ? ImageFormat.RAW : ImageFormat.PNG);
    }

    /// <summary>
    /// The path is built from the workspace, stream, tool (empty when there is no tool), width
    /// folder and key text, so each width of an image is a separate file. Without a tool the image
    /// is fetched by StreamGetImage; with a tool the key is used as a ViewKey and ToolGetImage is
    /// called.
    /// </summary>
    public IImage Get(IStream stream, FrameKey frameKey, DateTime timeAdded, string format = "", uint width = 0, ITool tool = null)
    {
      cacheLock.AcquireReaderLock(Timeout.Infinite);
      try
      {
        string view = tool is null ? frameKey.ToString() : (frameKey as ViewKey).ToString();
        string workspace = stream.Workspace.UniqueName;
        string streamUuid = stream.Uuid.ToString();
        string toolUuid = tool?.Uuid.ToString() ?? "";
        string path = GetPath(workspace, streamUuid, toolUuid, view, width);

        // Prevent simultaneous downloads of the same image
        lock (imageLocks.GetOrAdd(path, new object()))
        {
          // If an image with the same ID already exists and it is up-to-date, return it. Else, try to
          // create the image ourselves by downloading it:
          if (File.GetLastWriteTimeUtc(path) > timeAdded)
          {
            // This branch runs only when the file exists and was written after timeAdded.
            // File.GetLastWriteTimeUtc reports a 1601 date for a missing file, so a missing file
            // goes to the download branch.
            using (var stream1 = File.Open(path, FileMode.Open))
              return imageFactory.Load(stream1, ImageFormat.AUTO);
          }
          else
          {
            // Check if request is for a Tool e.g. for a green sample:
            var img = tool is null ? libraryAccess.StreamGetImage(stream.Workspace.UniqueName, stream.Name, frameKey.ToString(), format, width) :
              libraryAccess.ToolGetImage(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, (frameKey as ViewKey).ToString(), format, width);
            // The fetched image is written to disk before it is returned, so a later Get with an
            // older timeAdded reads the file instead. The per-path lock is still held here, so no
            // other caller writes the same file at the same time.
            Add(img, path, width);
            return img;
          }
        }
      }
      finally
      {
        cacheLock.ReleaseReaderLock();
      }
    }

    /// <summary>
    /// Empty arguments widen the scope: Clear() removes the whole cache root and Clear(ws) removes
    /// one workspace folder. With async true the call returns at once and the deletion runs on a
    /// pool task.
    /// </summary>
    public virtual void Clear(string workspaceUniqueName = "", string streamUuid = "", string toolUuid = "", bool async = true)
    {
      if (async)
        Task.Factory.StartNew(() => CleanUpDirectory(workspaceUniqueName, streamUuid, toolUuid));
      else
        CleanUpDirectory(workspaceUniqueName, streamUuid, toolUuid);
    }

    /// <summary>
    /// Deletes only the files of the given samples below the chosen folder. A null list falls back
    /// to deleting the whole folder.
    /// </summary>
    public virtual void Clear(IEnumerable<ViewKey> viewKeys, string workspaceUniqueName, string streamUuid = "", string toolUuid = "", bool async = true)
    {
      if (async)
        Task.Factory.StartNew(() => CleanUpSamples(viewKeys, workspaceUniqueName, streamUuid, toolUuid));
      else
        CleanUpSamples(viewKeys, workspaceUniqueName, streamUuid, toolUuid);
    }

    /// <summary>
    /// Holding the writer lock means no Get is running, so no file is deleted while it is being
    /// read or written. Access and IO errors are only printed, and the folder may then be left
    /// partly deleted.
    /// </summary>
    private void CleanUpDirectory(string workspaceUniqueName, string streamUuid, string toolUuid)
    {
      cacheLock.AcquireWriterLock(Timeout.Infinite);
      try
      {
        imageLocks.Clear();
        string path = GetPath(workspaceUniqueName, streamUuid, toolUuid);
        try
        {
          if (Directory.Exists(path))
            Directory.Delete(path, true);
        }
        catch (System.UnauthorizedAccessException ex)
        {
          Console.WriteLine("Unauthorized Access: {0}", ex.Message);
        }
        catch (IOException ex)
        {
          Console.WriteLine("IO error: {0}", ex.Message);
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
        // CleanUpDirectory takes the writer lock again. ReaderWriterLock lets the thread that
        // already holds the writer lock acquire it again, and only frees it after both releases.
        if (viewKeys is null)
        {
          CleanUpDirectory(workspaceUniqueName, streamUuid, toolUuid);
          return;
        }

        imageLocks.Clear();
        string path = GetPath(workspaceUniqueName, streamUuid, toolUuid);
        foreach (var viewKey in viewKeys)
        {
          // The pattern matches the sample name with any extension, e.g. sample "cat.jpg" gives
          // "cat.*". This finds the raw and PNG copies in every width folder.
          string sampleName = Path.GetFileNameWithoutExtension(viewKey.SampleName) + ".*";
          RecursiveDeleteSample(path, sampleName);
        }
      }
      finally
      {
        cacheLock.ReleaseWriterLock();
      }
    }

    /// <summary>
    /// Works depth-first, so subfolders are cleared before the files of this folder. Only access
    /// errors are caught here.
    /// </summary>
    private void RecursiveDeleteSample(string directory, string sampleName)
    {
      if (!Directory.Exists(directory))
        return;

      foreach (var subFolder in Directory.EnumerateDirectories(directory))
        RecursiveDeleteSample(subFolder, sampleName);

      try
      {
        foreach (var file in Directory.EnumerateFiles(directory, sampleName))
        {
          if (File.Exists(file))
            File.Delete(file);
        }
      }
      catch (System.UnauthorizedAccessException ex)
      {
        Console.WriteLine("Unauthorized Access: {0}", ex.Message);
      }
    }

    protected bool cleanUpSpaceIsRunning = false;
    private object cleanUpSpaceSync = new object();
    private Task cleanUpSpaceTask = null;

    /// <summary>
    /// Holds cleanUpSpaceSync for its whole run except while inside Monitor.Wait, which is the only
    /// point where Dispose can take it.
    /// </summary>
    private void CleanUpSpace()
    {
      lock (cleanUpSpaceSync)
      {
        while (cleanUpSpaceIsRunning)
        {
          cacheLock.AcquireWriterLock(Timeout.Infinite);
          try
          {
            // Calculate folder size of whole cache (by workspace):
            string path = GetPath();
            if (Directory.Exists(path))
            {
              ulong cacheSize = 0;
              var workspaceList = new List<WorkspaceCache>();
              foreach (var workspaceFolder in Directory.EnumerateDirectories(path))
              {
                // The last path segment is the workspace folder name, the first level GetPath
                // creates below the root. That lets it be compared with CurrentWorkspace and
                // passed to Clear.
                var folderName = workspaceFolder.TrimEnd(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar);
                string uniqueName = folderName[folderName.Length - 1];

                // Collect information about the cached images:
                var images = new List<ImageProperties>();
                ulong folderSize = CalculateFolderSize(workspaceFolder, images);
                cacheSize += folderSize;
                workspaceList.Add(new WorkspaceCache(uniqueName, folderSize, images));
              }

              // Example: limit 100 MB, current workspace A with 70 MB and workspace B with 50 MB.
              // The total is 120 MB, so step 1 clears B, the total drops to 70 MB and step 2 is
              // skipped.
              if (cacheSize > maxSizeBytes)
              {
                // 1.- Try to empty the cache of other workspaces first, except for the current one:
                foreach (var workspace in workspaceList.ToList()) // unsorted list, for now
                {
                  if (workspace.uniqueName != CurrentWorkspace)
                  {
                    // A synchronous clear. This thread already holds the writer lock, and
                    // ReaderWriterLock lets it take the lock again.
                    Clear(workspace.uniqueName, "", "", false);
                    cacheSize -= workspace.size;
                    // Removing the entry leaves only workspaces still on disk for step 2.
                    workspaceList.Remove(workspace);
                    if (cacheSize <= maxSizeBytes) break;
                  }
                }

                // 2.- If the problem persists, delete images inside the first remaining workspace:
                if (cacheSize > maxSizeBytes)
                {
                  // The per-path lock objects are dropped while the writer lock is held, when no
                  // Get holds any of them.
                  imageLocks.Clear();
                  try
                  {
                    // Try to delete full-resolution images first:
                    for (ImageType type = ImageType.FullResolution; type < ImageType.ImageTypeSize && cacheSize > maxSizeBytes; type++)
                    {
                      // Delete oldest images of this type:
                      var oldestImages = workspaceList.First().images.Where(image => image.type == type).OrderBy(image => image.lastWriteTimeUtc);
                      foreach (var image in oldestImages)
                      {
                        if (File.Exists(image.path))
                        {
                          File.Delete(image.path);
                          cacheSize -= image.size;
                          if (cacheSize <= maxSizeBytes) break;
                        }
                      }
                    }
                  }
                  catch (System.UnauthorizedAccessException ex)
                  {
                    Console.WriteLine("Unauthorized Access: {0}", ex.Message);
                  }
                }
              }
            }
          }
          finally
          {
            cacheLock.ReleaseWriterLock();
          }

          // Wait, but react if the wait is cancelled:
          Monitor.Wait(cleanUpSpaceSync, cleanUpPeriodMs);
        }
      }
    }

    /// <summary>
    /// Adds up the bytes of all files below directory, recursing into subfolders, and appends one
    /// ImageProperties per file to images. A file whose parent folder is named "0" counts as full
    /// resolution (e.g. ...\t\0\v), and any other width folder such as ...\t\256\v counts as a
    /// preview. Files that disappear between listing and reading are skipped.
    /// </summary>
    private ulong CalculateFolderSize(string directory, List<ImageProperties> images)
    {
      ulong folderSize = 0;
      if (!Directory.Exists(directory)) // File or Directory could have been deleted right before this
        return folderSize;

      try
      {
        foreach (var subFolder in Directory.EnumerateDirectories(directory))
          folderSize += CalculateFolderSize(subFolder, images);

        foreach (var file in Directory.EnumerateFiles(directory))
        {
          var fileInfo = new FileInfo(file);
          if (fileInfo.Exists)
          {
            var split = file.Split(Path.DirectorySeparatorChar);
            var type = split[split.Length - 2] == "0" ? ImageType.FullResolution : ImageType.Preview; // preview stored in other folder
            ulong size = (ulong)fileInfo.Length;
            folderSize += size;
            images.Add(new ImageProperties(file, type, size, fileInfo.LastWriteTimeUtc));
          }
        }
      }
      catch (System.UnauthorizedAccessException ex)
      {
        Console.WriteLine("Unauthorized Access: {0}", ex.Message);
      }

      return folderSize;
    }
  }
}
