/*
 * Keeps a client-side view of one stream's image database, or of one tool's when a derived class
 * supplies a tool name, on top of the workspace's library access. Summaries, view listings and
 * markings come back as XML and are held in three caches keyed by their query arguments. Each
 * change made through the library is followed by cache invalidation and a change signal to the
 * stream's own database and to the database of every descendant tool, so all views stay in step.
 * Signals can be held back with DeferChangedSignal; keys gathered meanwhile are merged and raised
 * once the outermost deferral is disposed.
 */
namespace BeldeVia.Training
{
  using NLog;
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Xml;

  internal class Database : IDatabase
  {
    internal static readonly ILogger Logger = Logging.RalteFenLogManager.GetLogger(typeof(Database));

    /// <summary>
    /// Guards the deferral state read and written by SignalChanged.
    /// </summary>
    private readonly object mutex = new object();

    /// <summary>
    /// Number of live Deferrer objects; signals are held back while it is above zero.
    /// </summary>
    private int deferCounter;

    /// <summary>
    /// Set when a signal arrived during deferral and still has to be raised on the flush.
    /// </summary>
    private bool signalPending;

    /// <summary>
    /// Keys gathered during deferral; null means every key is affected.
    /// </summary>
    private List<ViewKey> signalList;

    internal Database(Stream stream)
    {
      // Must be assigned first, because libraryAccess, and so UseCaching below, is reached through
      // Stream.Workspace.
      this.Stream = stream;

      // Each cache loads lazily through its delegate, so the library is only called when a key is
      // first requested or after Invalidate.
      this.summaryCache = new Cache<string, XmlDocument>(filter =>
      {
        var result = new XmlDocument();
        result.LoadXml(this.libraryAccess.GetDatabaseSummary(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, filter));
        return result;
      }, this.libraryAccess.UseCaching);

      this.listDatabaseCache = new Cache<Tuple<string, string, bool>, string>(
        triple => this.libraryAccess.ListDatabase(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, triple.Item1, triple.Item2, triple.Item3), this.libraryAccess.UseCaching);

      this.markingsCache = new Cache<Tuple<string, string>, XmlDocument>(tuple =>
      {
        try
        {
          // XML data might be invalid on strange UTF8 characters.
          string markingData = this.libraryAccess.GetMarking(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, tuple.Item1, tuple.Item2);
          XmlDocument xmlDoc = new XmlDocument();
          xmlDoc.LoadXml(markingData);
          return xmlDoc;
        }
        catch (Exception e)
        {
          // A parse failure yields a null document, which GetMarking passes on to Marking.Create.
          Database.Logger.Error("Could not parse XML get from GetMarking, Exception: " + e.Message);
          return null;
        }
      }, this.libraryAccess.UseCaching);
    }

    protected ILibraryAccess libraryAccess 
    {
      get { return this.Stream.Workspace.LibraryAccess; }
    }

    public Stream Stream { get; private set; }

    IStream IDatabase.Stream
    {
      get { return this.Stream; }
    }

    public bool IsScanning { get; private set; }

    /// <summary>
    /// Empty in the base class; the value is passed as the tool argument of every library call, so
    /// overriding it scopes this database to one tool.
    /// </summary>
    protected virtual string ToolName
    {
      get { return String.Empty; }
    }

    public string AddImage(IImage image, string fileName)
    {
      var result = libraryAccess.StreamAddImage(this.Stream.Workspace.UniqueName, this.Stream.Name, image, fileName);

      // A null key list marks every view as changed, since the new image's keys are not known
      // here.
      this.Stream.Database.SignalChanged(null, true);
      foreach (var tool in this.Stream.Tools.Descendants)
        tool.Database.SignalChanged(null, true);

      return result;
    }

    public string AddImage(System.IO.Stream imageData, string fileName)
    {
      var result = libraryAccess.StreamAddEncodedImage(this.Stream.Workspace.UniqueName, this.Stream.Name, imageData, fileName);

      this.Stream.Database.SignalChanged(null, true);
      foreach (var tool in this.Stream.Tools.Descendants)
        tool.Database.SignalChanged(null, true);

      return result;
    }

    public ICollection<SortedViewKey> List(string filter = "", string sort = "", bool ascend = true)
    {
      if (filter == null)
      {
        // The logged value is always null here; the call then proceeds as an unfiltered listing.
        Logging.RalteFenLogManager.GetLogger(this.GetType()).Warn("Database.List() filter: " + filter);
        filter = "";
      }

      using (var stringReader = new StringReader(this.listDatabaseCache.GetValue(Tuple.Create(filter, sort, ascend))))
      using (var reader = XmlReader.Create(stringReader, new XmlReaderSettings() { CheckCharacters = false }))
      {
        reader.ReadToFollowing("database");

        // The filtered_views attribute only sets the initial capacity; the result holds as many
        // view elements as are read.
        var viewsOfSameFrame = new List<SortedViewKey>(Int32.Parse(reader.GetAttribute("filtered_views")));
        this.IsScanning = reader.GetAttribute("scanning") == "true";
        // While the library is still scanning, the listing is dropped from the cache so the next
        // call fetches a fresh one.
        if (IsScanning) listDatabaseCache.Invalidate();

        while (reader.ReadToFollowing("view"))
        {
          var key = reader.GetAttribute("key");
          // Sizes arrive as "WxH" text, e.g. "640x480" gives width 640 and height 480, parsed with
          // the invariant culture so the decimal point does not depend on locale.
          var size = reader.GetAttribute("size").Split('x');
          // A view without sort_value gets NaN.
          var sortValue = reader.MoveToAttribute("sort_value") ? Double.Parse(reader.Value, CultureInfo.InvariantCulture) : Double.NaN;
          var imageSize = reader.GetAttribute("image_size").Split('x');

          viewsOfSameFrame.Add(new SortedViewKey(
            ViewKey.Parse(key),
            new Size(Double.Parse(size[0], CultureInfo.InvariantCulture), Double.Parse(size[1], CultureInfo.InvariantCulture)),
            sortValue,
            new Size(Double.Parse(imageSize[0], CultureInfo.InvariantCulture), Double.Parse(imageSize[1], CultureInfo.InvariantCulture))));
        }

        return viewsOfSameFrame;
      }
    }

    /// <summary>
    /// Width and height are maximized separately, so views of 640x480 and 320x960 give 640x960; an
    /// empty database gives 0x0.
    /// </summary>
    public Size GetMaxImageSize()
    {
      double maxWidth = 0;
      double maxHeight = 0;
      foreach (var entry in List("")) {
        Size imageSize = new Size(entry.ImageSize.Width, entry.ImageSize.Height);
        if (maxWidth < imageSize.Width) maxWidth = imageSize.Width;
        if (maxHeight < imageSize.Height) maxHeight = imageSize.Height;
      }
      return new Size(maxWidth, maxHeight);
    }

    public IMarking GetMarking(FrameKey frameKey)
    {
      return GetMarking(frameKey, "");
    }

    public virtual IMarking GetMarking(FrameKey frameKey, string axisFilter)
    {
      // The marking XML comes from the cache keyed by frame key and axis filter; the delegates let
      // Marking load images and overlays on demand.
      return Marking.Create(
        this.markingsCache.GetValue(Tuple.Create(frameKey.ToString(), axisFilter)),
        uuid => this.libraryAccess.ResourceGetImage(uuid.ToString(), true),
        (toolName, viewIndex) => (viewIndex < 0 ? this.Stream.Workspace.ImageCache?.Get(this.Stream, frameKey, this.GetMarking(frameKey).Added) : null) ?? this.libraryAccess.ToolGetImage(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, new ViewKey(frameKey, viewIndex).ToString(), "", 0),
        (toolName, viewIndex, options) => this.Stream.Workspace.LibraryAccess.ToolGetOverlay(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, new ViewKey(frameKey, viewIndex).ToString(), 0, options));
    }

    public IImage GetImage(FrameKey frameKey, string format, uint width)
    {
      // Served from the workspace image cache when present, otherwise fetched from the library.
      return this.Stream.Workspace.ImageCache?.Get(this.Stream, frameKey, this.GetMarking(frameKey).Added, format, width)
        ?? this.Stream.Workspace.LibraryAccess.StreamGetImage(this.Stream.Workspace.UniqueName, this.Stream.Name, frameKey.ToString(), format, width);
    }

    /// <summary>
    /// With no filter every database is signaled with a null list, meaning all keys; with a filter,
    /// including an empty one, the sample names matching it here are collected and each database is
    /// signaled with its own keys for those samples.
    /// </summary>
    protected void NotifyAllDatabasesOfSetChanges(string filter = null)
    {
      if (filter == null)
      {
        Stream.Database.SignalChanged();
        foreach (var tool in Stream.Tools.Descendants)
          tool.Database.SignalChanged();
      }
      else
      {
        var setOfSampleNames = new HashSet<string>(List(filter).Cast<ViewKey>().Select(key => key.SampleName));
        Stream.Database.SignalChanged(GetAllViewKeysForGivenSampleNames(this.Stream.Database, setOfSampleNames));
        foreach (var tool in Stream.Tools.Descendants)
          tool.Database.SignalChanged(GetAllViewKeysForGivenSampleNames(tool.Database, setOfSampleNames));
      }
    }
    
    private List<ViewKey> GetAllViewKeysForGivenSampleNames(IDatabase database, ISet<string> setOfSampleNames)
    {
      // Cast requires each listed SortedViewKey to be a ViewKey at run time.
      return database.List("").Cast<ViewKey>().Where(key => setOfSampleNames.Contains(key.SampleName)).ToList();
    }

    public void AddSamplesToSet(string filter, string set)
    {
      libraryAccess.AddSamplesToSet(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, filter, set);
      NotifyAllDatabasesOfSetChanges(filter);
    }

    public void RemoveSamplesFromSet(string filter, string set)
    {
      libraryAccess.RemoveSamplesFromSet(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, filter, set);

      // A filter made only of a set constraint, matched case-insensitively, e.g. "Sets=red",
      // becomes the empty filter, which selects every sample.
      string resetFilter = filter ?? "";
      //As we need all databases to be updated, it is enough to do a complete reset, if filter is only a set constraint
      if (resetFilter.ToLower().StartsWith("sets="))
        resetFilter = "";
      NotifyAllDatabasesOfSetChanges(resetFilter);
    }

    public void ChangeSetColor(string setName, string color)
    {
      libraryAccess.ChangeSetColor(this.Stream.Workspace.UniqueName, this.Stream.Name, setName, color);
      NotifyAllDatabasesOfSetChanges();
    }

    public void RemoveImages(string filter)
    {
      // Taken before the removal, since afterwards the listing would no longer contain these keys;
      // they feed the image cache clearing and the ImagesRemoved event.
      ICollection<SortedViewKey> removed = List(filter, string.Empty);
      libraryAccess.RemoveImages(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, filter);

      // All caches are dropped before any signal is raised, so a handler of one database that
      // reads another already sees fresh data.
      this.Stream.Database.summaryCache.Invalidate();
      this.Stream.Database.markingsCache.Invalidate();
      this.Stream.Database.listDatabaseCache.Invalidate();

      foreach (Tool tool in this.Stream.Tools.Descendants)
      {
        tool.Database.summaryCache.Invalidate();
        tool.Database.markingsCache.Invalidate();
        tool.Database.listDatabaseCache.Invalidate();
      }

      this.Stream.Workspace.ImageCache?.Clear(
        removed.Select(v => (ViewKey)v), this.Stream.Workspace.UniqueName, this.Stream.Uuid.ToString());

      this.Stream.Database.SignalChanged();
      foreach (var tool in this.Stream.Tools.Descendants)
        tool.Database.SignalChanged();

      this.ImagesRemoved?.Invoke(removed);
    }

    public void RenameImages(string filter, string prefix, RenameMode mode)
    {
      this.Stream.Workspace.ImageCache?.Clear(this.Stream.Workspace.UniqueName, this.Stream.Uuid.ToString());

      char[] invalidPrefixChars = { '\n', '<', '>', ':', '*', '|', '"', '?' };
      // Rejects prefixes holding a newline or any of the listed punctuation, e.g. "a:b".
      if (prefix.IndexOfAny(invalidPrefixChars) >= 0)
        throw new InvalidArgumentException(Properties.Resources.Error_InvalidPrefix);

      this.libraryAccess.RenameImages(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, filter, prefix, (uint)mode);

      this.Stream.Database.summaryCache.Invalidate();
      this.Stream.Database.markingsCache.Invalidate();
      this.Stream.Database.listDatabaseCache.Invalidate();

      foreach (Tool tool in this.Stream.Tools.Descendants)
      {
        tool.Database.summaryCache.Invalidate();
        tool.Database.markingsCache.Invalidate();
        tool.Database.listDatabaseCache.Invalidate();
      }

      this.Stream.Database.SignalChanged();
      foreach (var tool in this.Stream.Tools.Descendants)
        tool.Database.SignalChanged();
    }

    public IDisposable DeferChangedSignal()
    {
      // The Deferrer raises the counter now and lowers it on Dispose; nested deferrals flush only
      // when the outermost one is disposed.
      return new Database.Deferrer(this);
    }

    internal virtual void SignalChanged(List<ViewKey> vks = null, bool workspaceIsModified = true)
    {
      // Caches are invalidated at once even when the signal itself is deferred.
      this.summaryCache.Invalidate();
      this.markingsCache.Invalidate();
      this.listDatabaseCache.Invalidate();

      lock (this.mutex)
      {
        if (this.deferCounter > 0)
        {
          // A null list replaces any gathered keys and stays until the flush, and the first list after
          // a flush replaces whatever was left from an earlier deferral; later lists are merged without duplicates.
          if (vks == null)
            this.signalList = null;
          else if (!this.signalPending)
            this.signalList = vks;
          else if (this.signalList != null)
            this.signalList = this.signalList.Union(vks).ToList();

          this.signalPending = true;
          return;
        }
      }

      // Each async handler runs on its own thread-pool task and is not awaited, so its order
      // against the synchronous Changed handlers is not fixed.
      if (this.ChangedAsync != null)
        foreach (DatabaseChangedHandler invocationList in this.ChangedAsync.GetInvocationList())
        {
          DatabaseChangedHandler handler = invocationList;
          System.Threading.Tasks.Task.Run(() => handler(vks));
        }
    
      Changed?.Invoke(vks);

      // A deferred signal is flushed with the default of true, whatever flag the held-back calls
      // carried.
      if (workspaceIsModified)
      {
        this.Stream.Workspace.SignalModified();
      }
    }

    /// <summary>
    /// Results are cached per options string.
    /// </summary>
    public XmlDocument Summary(string options = "")
    {
      return this.summaryCache.GetValue(options);
    }

    public event DatabaseChangedHandler Changed;

    public event DatabaseChangedHandler ChangedAsync;

    public event ImagesRemovedEventHandler ImagesRemoved;

    private class Deferrer : IDisposable
    {
      /// <summary>
      /// Deferrer takes its lock on the Database instance itself rather than on its mutex field.
      /// </summary>
      private Database database;

      public Deferrer(Database database)
      {
        lock (database)
        {
          this.database = database;
          database.deferCounter++;
        }
      }
      public void Dispose()
      {
        lock (database)
        {
          database.deferCounter--;
          // Only the last Dispose flushes, and only if a signal arrived; signalPending is cleared
          // after the flush so the next deferral starts a fresh list.
          if (database.signalPending && database.deferCounter == 0)
          {
            database.SignalChanged(database.signalList);
            database.signalPending = false;
          }
        }
      }
    }

    //Product Set Interface

    public IEnumerable<IProductSetInfo> ProductSets
    {
      // Read from the cached unfiltered summary; each product_set element under the
      // database_summary root becomes one entry, materialized into a list.
      get
      {
        return this.summaryCache.GetValue("")
        .SelectNodes("/database_summary/product_set")
        .Cast<XmlElement>()
        .Select(e => (IProductSetInfo)new ProductSetInfo(e))
        .ToList();
      }
    }

    public void AddSamplesToProductSet(string filter, string set)
    {
      libraryAccess.AddSamplesToProductSet(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, filter, set);
      NotifyAllDatabasesOfSetChanges(filter);
      // After the change signals, every descendant tool is also told it was modified, with false
      // as the argument.
      foreach (var tool in Stream.Tools.Descendants)
          tool.SignalModified(false);
    }
    public void RemoveSamplesFromProductSet(string filter)
    {
      libraryAccess.RemoveSamplesFromProductSet(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, filter);

      // A pure product_set constraint is reset to the empty filter, like the sets= case in
      // RemoveSamplesFromSet.
      string resetFilter = filter ?? "";
      //As we need all databases to be updated, it is enough to do a complete reset, if filter is only a set constraint
      if (resetFilter.ToLower().StartsWith("product_set="))
        resetFilter = "";
      NotifyAllDatabasesOfSetChanges(resetFilter);
      foreach (var tool in Stream.Tools.Descendants)
        tool.SignalModified(false);
    }

    public void ChangeProductSetColor(string setName, string color)
    {
      libraryAccess.ChangeProductSetColor(this.Stream.Workspace.UniqueName, this.Stream.Name, setName, color);
      // Color changes affect no particular keys, so all databases are signaled with a null list.
      NotifyAllDatabasesOfSetChanges();
    }

    public void RenameProductSet(string oldSet, string newSet)
    {
      libraryAccess.RenameProductSet(this.Stream.Workspace.UniqueName, this.Stream.Name, this.ToolName, oldSet, newSet);
      NotifyAllDatabasesOfSetChanges();
    }

    private readonly Cache<string, XmlDocument> summaryCache;

    /// <summary>
    /// Keyed by filter, sort expression and ascending flag, holding the raw listing XML that List
    /// parses.
    /// </summary>
    private readonly Cache<Tuple<string, string, bool>, string> listDatabaseCache;

    /// <summary>
    /// Keyed by frame key string and axis filter.
    /// </summary>
    protected readonly Cache<Tuple<string, string>, XmlDocument> markingsCache;
  }
}
