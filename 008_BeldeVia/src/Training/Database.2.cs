/*
 * Serves one stream's image database through its library access, with ToolName choosing the tool
 * (empty here, the tool's name in ToolDatabase). Summaries, view lists and markings are fetched
 * through three caches keyed by their query arguments. Each mutating call forwards to the library,
 * then invalidates caches and raises change signals on the stream's database and on every
 * descendant tool's database. DeferChangedSignal holds signals back while a counter is positive
 * and emits one merged signal when the last deferrer is disposed. List parses the library's view
 * list, and other members call it to find the view keys an operation touches.
 */
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BeldeVia.Training
{
    internal class Database : IDatabase
    {
        #region fields

        /// <summary>
        /// Keyed by the options string passed to Summary; the loader parses the library's summary
        /// XML into a document.
        /// </summary>
        private Cache<string, XmlDocument> summaryCache;
        /// <summary>
        /// Keyed by (filter, sort, ascend) and holding the raw list XML, which List parses again on
        /// every call.
        /// </summary>
        private Cache<Tuple<string, string, bool>, string> listDatabaseCache;
        /// <summary>
        /// Keyed by (frame key string, axis filter); each pair is loaded once until the cache is
        /// invalidated.
        /// </summary>
        private Cache<Tuple<string, string>, XmlDocument> markingsCache;

        #endregion

        #region constructor

        internal Database(Stream stream)
        {
            // Must come before the caches are built: libraryAccess reads Stream.Workspace, and
            // UseCaching is read right away in each constructor call below.
            Stream = stream;
            // The loaders read ToolName when they run, not when they are built, so a subclass's
            // ToolName override is used even though these lambdas are created in the base
            // constructor.
            summaryCache = new Cache<string, XmlDocument>(filter =>
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(libraryAccess.GetDatabaseSummary(Stream.Workspace.UniqueName,
                    Stream.Name, ToolName, filter));
                return xmlDoc;
            }, libraryAccess.UseCaching);
            listDatabaseCache = new Cache<Tuple<string, string, bool>, string>(triple =>
            {
                return libraryAccess.ListDatabase(Stream.Workspace.UniqueName, Stream.Name, ToolName, triple.Item1, triple.Item2, triple.Item3);
            }, libraryAccess.UseCaching);
            markingsCache = new Cache<Tuple<string, string>, XmlDocument>(tuple =>
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(libraryAccess.GetMarking(Stream.Workspace.UniqueName, Stream.Name, ToolName,
                    tuple.Item1, tuple.Item2));
                return xmlDoc;
            }, libraryAccess.UseCaching);
        }

        #endregion

        #region properties

        protected ILibraryAccess libraryAccess => Stream.Workspace.LibraryAccess;
        public Stream Stream { get; private set; }
        IStream IDatabase.Stream => Stream;
        public bool IsScanning { get; private set; }
        /// <summary>
        /// An empty tool name makes the library queries address the stream itself rather than a
        /// tool.
        /// </summary>
        protected virtual string ToolName => "";

        #endregion

        #region methods

        /// <summary>
        /// A new image is visible to the stream and all its tools, so every database is signalled;
        /// the key comes from the library.
        /// </summary>
        public string AddImage(IImage image, string fileName)
        {
            string key;
            key = libraryAccess.StreamAddImage(Stream.Workspace.UniqueName, Stream.Name, image, fileName);
            Stream.Database.SignalChanged();
            foreach (Tool tool in Stream.Tools.Descendants)
            {
                tool.Database.SignalChanged();
            }

            return key;
        }

        public string AddImage(System.IO.Stream imageData, string fileName)
        {
            string key;
            key = libraryAccess.StreamAddEncodedImage(Stream.Workspace.UniqueName, Stream.Name, imageData, fileName);
            Stream.Database.SignalChanged();
            foreach (Tool tool in Stream.Tools.Descendants)
            {
                tool.Database.SignalChanged();
            }

            return key;
        }

        /// <summary>
        /// The list XML has one database element whose filtered_views attribute sizes the result,
        /// followed by one view element per view.
        /// </summary>
        public ICollection<SortedViewKey> List(string filter, string sort = "", bool ascend = true)
        {
            string databaseList = listDatabaseCache.GetValue(new Tuple<string, string, bool>(filter, sort, ascend));
            XmlReader xmlReader = XmlReader.Create(new StringReader(databaseList), new XmlReaderSettings() { CheckCharacters = false });
            xmlReader.ReadToFollowing("database");
            var result = new List<SortedViewKey>(int.Parse(xmlReader.GetAttribute("filtered_views")));
            // While the library is still scanning, the list is only a snapshot, so the cached copy
            // is dropped and the next call queries again.
            IsScanning = (xmlReader.GetAttribute("scanning") == "true");
            if (IsScanning)
            {
                // set databaseCache to be invalidated next time
                listDatabaseCache.Invalidate();
            }

            while (xmlReader.ReadToFollowing("view"))
            {
                string viewKey = xmlReader.GetAttribute("key");
                // A size of "640x480" splits into "640" and "480", giving Size(640, 480);
                // invariant parsing keeps "." as the decimal separator in every locale.
                string[] imageSize = xmlReader.GetAttribute("size").Split('x');
                // Views without a sort_value attribute get NaN as their sort value.
                var sortValue = xmlReader.MoveToAttribute("sort_value")
                    ? double.Parse(xmlReader.Value, CultureInfo.InvariantCulture)
                    : double.NaN;
                result.Add(new SortedViewKey(ViewKey.Parse(viewKey),
                    new Size(double.Parse(imageSize[0], CultureInfo.InvariantCulture),
                        double.Parse(imageSize[1], CultureInfo.InvariantCulture)), sortValue));
            }

            return result;
        }

        /// <summary>
        /// An empty axis filter selects the unfiltered marking.
        /// </summary>
        public IMarking GetMarking(FrameKey frameKey)
        {
            return GetMarking(frameKey,"");
        }

        public IMarking GetMarking(FrameKey frameKey, string axisFilter)
        {
            XmlDocument markingXmlDoc = markingsCache.GetValue(new Tuple<string, string>(frameKey.ToString(), axisFilter));

            // The image loader queries with this database's ToolName. The image cache holds frame
            // images only, so it serves the whole frame (view index -1) when there is one and it
            // returns an image; views and misses come from the library.
            return Marking.Create(markingXmlDoc, 
                uuid => libraryAccess.ResourceGetImage(uuid.ToString()),
                (toolName, viewIndex) => (viewIndex < 0 ? Stream.Workspace.ImageCache?.Get(Stream, frameKey, GetMarking(frameKey).Added, "", 0, null) : null)
                    ?? libraryAccess.ToolGetImage(Stream.Workspace.UniqueName, Stream.Name, ToolName, new ViewKey(frameKey, viewIndex).ToString(), "", 0),
                (toolName, viewIndex, options) => libraryAccess.ToolGetOverlay(Stream.Workspace.UniqueName, Stream.Name, ToolName, new ViewKey(frameKey, viewIndex).ToString(), 0, options));
        }


        /// <summary>
        /// The workspace image cache is tried first, keyed partly by the marking's Added value;
        /// with no cache, or a null result, the library renders the frame.
        /// </summary>
        public IImage GetImage(FrameKey frameKey, string format, uint width)
        {
            return Stream.Workspace.ImageCache?.Get(Stream, frameKey, GetMarking(frameKey).Added, format, width, null)
                ?? libraryAccess.StreamGetImage(Stream.Workspace.UniqueName, Stream.Name, frameKey.ToString(), format, width);
        }

        /// <summary>
        /// With no filter every database gets a full refresh (a null key list). With a filter, this
        /// database's matching views give a set of sample names, and each database is then sent the
        /// keys of all its own views that share one of those sample names.
        /// </summary>
        private void NotifyAllDatabasesOfSetChanges(string filter = null)
        {
            if (filter == null)
            {
                Stream.Database.SignalChanged();
                foreach (Tool tool in Stream.Tools.Descendants)
                {
                    tool.Database.SignalChanged();
                }
            }
            else
            {
                List<ViewKey> keys = List(filter).Cast<ViewKey>().ToList();
                IEnumerable<string> sampleNames = keys.Select(key => key.SampleName);
                HashSet<string> setOfSampleNames = new HashSet<string>(sampleNames);

                Stream.Database.SignalChanged(GetAllViewKeysForGivenSampleNames(Stream.Database, setOfSampleNames));
                foreach (Tool tool in Stream.Tools.Descendants)
                {
                    tool.Database.SignalChanged(GetAllViewKeysForGivenSampleNames(tool.Database, setOfSampleNames));
                }
            }
        }

        /// <summary>
        /// Lists every view of the given database, then keeps those whose sample name is in the
        /// set.
        /// </summary>
        private List<ViewKey> GetAllViewKeysForGivenSampleNames(IDatabase database, ISet<string> setOfSampleNames)
        {
            return database
                .List("", "", true)
                .Cast<ViewKey>()
                .Where(key => setOfSampleNames.Contains(key.SampleName))
                .ToList();
        }

        public void AddSamplesToSet(string filter, string set)
        {
            libraryAccess.AddSamplesToSet(Stream.Workspace.UniqueName, Stream.Name, ToolName, filter, set);
            NotifyAllDatabasesOfSetChanges(filter);
        }

        public void RemoveSamplesFromSet(string filter, string set)
        {
            libraryAccess.RemoveSamplesFromSet(Stream.Workspace.UniqueName, Stream.Name, ToolName, filter, set);
            // A null filter, or one starting with "sets=" in any case, becomes the empty filter,
            // so the keyed notification covers the views of every listed sample rather than only
            // those the set filter matches.
            var expression = filter ?? "";
            if (expression.ToLower().StartsWith("sets="))
                expression = "";
            NotifyAllDatabasesOfSetChanges(expression);
        }

        public void ChangeSetColor(string setName, string color)
        {
            libraryAccess.ChangeSetColor(Stream.Workspace.UniqueName, Stream.Name, setName, color);
            NotifyAllDatabasesOfSetChanges();
        }

        /// <summary>
        /// The removed keys are listed before the library call, because afterwards the filter no
        /// longer matches them; they feed the image cache clear and the ImagesRemoved event.
        /// </summary>
        public void RemoveImages(string filter)
        {
            var removedViewKeys = List(filter, string.Empty);
            libraryAccess.RemoveImages(Stream.Workspace.UniqueName, Stream.Name, ToolName, filter);
            Stream.Database.summaryCache.Invalidate();
            Stream.Database.markingsCache.Invalidate();
            Stream.Database.listDatabaseCache.Invalidate();
            foreach (Tool tool in Stream.Tools.Descendants)
            {
                tool.Database.summaryCache.Invalidate();
                tool.Database.markingsCache.Invalidate();
                tool.Database.listDatabaseCache.Invalidate();
            }

            // Only cache entries for the removed views are cleared, scoped to this workspace and
            // stream.
            Stream.Workspace.ImageCache?.Clear(removedViewKeys.Select(v => (ViewKey)v), 
                Stream.Workspace.UniqueName, Stream.Uuid.ToString(), "", true);

            Stream.Database.SignalChanged();
            foreach (Tool tool in Stream.Tools.Descendants)
            {
                tool.Database.SignalChanged();
            }

            ImagesRemoved?.Invoke(removedViewKeys);
        }

        public void RenameImages(string filter, string prefix, RenameMode mode)
        {
            // Every cached image of the stream is cleared first, since renamed views would no
            // longer match their cached entries; this happens before the prefix check, so it also
            // happens when that check throws.
            Stream.Workspace.ImageCache?.Clear(Stream.Workspace.UniqueName, Stream.Uuid.ToString(), "", true);

            char[] invalidChars = {'\n', '<', '>', ':', '*', '|', '"', '?'};
            // A prefix containing a line break or any of < > : * | " ? is rejected before anything
            // reaches the library.
            if (prefix.IndexOfAny(invalidChars) >= 0)
            {
                throw new InvalidArgumentException(Properties.Resources.Error_InvalidPrefix);
            }

            libraryAccess.RenameImages(Stream.Workspace.UniqueName, Stream.Name, ToolName, filter, prefix, (uint)mode);
            Stream.Database.summaryCache.Invalidate();
            Stream.Database.markingsCache.Invalidate();
            Stream.Database.listDatabaseCache.Invalidate();
            foreach (Tool tool in Stream.Tools.Descendants)
            {
                tool.Database.summaryCache.Invalidate();
                tool.Database.markingsCache.Invalidate();
                tool.Database.listDatabaseCache.Invalidate();
            }

            Stream.Database.SignalChanged();
            foreach (Tool tool in Stream.Tools.Descendants)
            {
                tool.Database.SignalChanged();
            }
        }

        #region deferring SignalChanged
        /// <summary>
        /// Each live Deferrer adds one to the database's counter; nested DeferChangedSignal calls
        /// stack, and only the Dispose that brings the counter back to zero emits the pending
        /// signal.
        /// </summary>
        private class Deferrer : IDisposable
        {
            Database database;
            public Deferrer(Database database)
            {
                lock(database)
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
                    if (database.signalPending && database.deferCounter == 0)
                    {
                        // The counter is now zero, so this call is not deferred again and emits at
                        // once with the collected keys, where null means a full refresh.
                        database.SignalChanged(database.signalList);
                        database.signalPending = false;
                    }
                }
            }
        }

        public IDisposable DeferChangedSignal()
        {
            return new Deferrer(this);
        }
        #endregion

        /// <summary>
        /// Caches are invalidated at once even while signals are deferred, so reads inside a
        /// deferred block still see fresh data.
        /// </summary>
        internal virtual void SignalChanged(List<ViewKey> vks = null, bool workspaceIsModified = true)
        {
            summaryCache.Invalidate();
            markingsCache.Invalidate();
			listDatabaseCache.Invalidate();

            lock (mutex)
            {
                if (deferCounter > 0)
                {
                    // A null key list replaces any collected keys. Later lists are unioned into
                    // pending keys; a pending full refresh stays a full refresh.
                    if (vks == null)
                    {
                        signalList = null;
                    }
                    else if (!signalPending)
                    {
                        signalList = vks;
                    }
                    else
                    {
                        // Pending [A, B] merged with [B, C] gives [A, B, C]; a pending null stays
                        // null through the null-conditional.
                        signalList = signalList?.Union(vks).ToList();
                    }
                    signalPending = true;
                    return;
                }
            }
            if (ChangedAsync != null)
            {
                // Each async handler runs on its own thread-pool task, with no ordering against
                // the others or against the synchronous Changed handlers below.
                foreach(DatabaseChangedHandler handler in ChangedAsync.GetInvocationList())
                {
                    Task.Run(() => handler(vks));
                }
            }
            Changed?.Invoke(vks);
            // Callers that only refresh derived data pass false so the workspace is not marked
            // modified.
            if (workspaceIsModified)
            {
                Stream.Workspace.SignalModified();
            }
        }

        public XmlDocument Summary(string options = "")
        {
            return summaryCache.GetValue(options);
        }
        #endregion

        #region events
        public event DatabaseChangedHandler Changed;
        public event DatabaseChangedHandler ChangedAsync;
        public event ImagesRemovedEventHandler ImagesRemoved;

        #endregion

        #region Lock / defer

        /// <summary>
        /// Guards the deferral state as SignalChanged reads and updates it.
        /// </summary>
        private readonly object mutex = new object();
        private int deferCounter = 0;
        private bool signalPending = false;
        /// <summary>
        /// Keys collected while deferred; null together with signalPending means a full refresh is
        /// owed.
        /// </summary>
        private List<ViewKey> signalList;

        #endregion
    }
}
