/*
 * Binds a Database to one tool and turns view operations such as flags, memos, bookmarks, groups,
 * masks, clearing, accepting, processing and updating into libraryAccess calls named by workspace,
 * stream and tool. Most methods that change views first list the keys matching the filter, make
 * the library call, then call SignalChanged with those keys. The SignalChanged override notifies
 * Parameters of LabeledClass and Exclusive before the base signal. Processing, baseline measuring,
 * accepting and updating instead start the tool's watchdog for the Processing task, and a
 * synchronous call then waits through tool.Wait. Image lookups try the workspace image cache
 * before the library, and GetValidTrainingSet screens views before a training set is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace BeldeVia.Training
{
    internal class ToolDatabase : Database, IToolDatabase
    {
        /// <summary>
        /// The tool this database belongs to; the constructor sets it, and its workspace, stream
        /// and name identify every library call.
        /// </summary>
        protected Tool tool;

        /// <summary>
        /// tool.Stream is read in the base-constructor call, so a null tool throws before the body
        /// runs.
        /// </summary>
        internal ToolDatabase( Tool tool )
            : base( tool.Stream )
        {
            this.tool = tool;
        }

        public ITool Tool
        {
            get => tool;
        }

        /// <summary>
        /// Every use in this class goes through the null-conditional operator, so the value may be
        /// left unset.
        /// </summary>
        public DatabaseParameters Parameters
        {
            get;
            protected set;
        }

        IToolDatabaseParameters IToolDatabase.Parameters
        {
            get
            {
                return Parameters;
            }
        }

        protected override string ToolName
        {
            get
            {
                return tool.Name;
            }
        }

        public void SetBookmark( string filter, bool bookmark )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            libraryAccess.SetBookmark( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, bookmark );
            SignalChanged( viewKeys );
        }

        public void SetMemo( string filter, string memo )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            libraryAccess.SetMemo( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, memo );
            SignalChanged( viewKeys );
        }

        public void SelectTrainingSet( string filter, double count )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            libraryAccess.SelectTrainingSet( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, count );
            SignalChanged( viewKeys );
        }

        public void SelectValidationSet( string filter, double count )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            libraryAccess.SelectValidationSet( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, count );
            SignalChanged( viewKeys );
        }

        /// <summary>
        /// Uses SetTrainFlag with TrainingFlagMode.Never, which maps to a train value of false.
        /// </summary>
        public void ClearTrainingSet()
        {
            SetTrainFlag( "", TrainingFlagMode.Never );
        }

        public void ClearValidationSet()
        {
            var viewKeys = List( "" ).Cast<ViewKey>().ToList();
            libraryAccess.ClearValidationSet( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name );
            SignalChanged( viewKeys );
        }

        public void ClearViews( string filter = "", ClearViewMode choice = ClearViewMode.Marking )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            // The mode is sent as its integer enum value; Parameters are invalidated only after
            // the change signal.
            libraryAccess.ClearViews( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, (int)choice );
            SignalChanged( viewKeys );
            Parameters?.Invalidate();
        }

        public void AcceptViews( string filter )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            libraryAccess.AcceptViews( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter );
            // The accepted keys go to a non-blocking watchdog for the Processing task rather than
            // to SignalChanged.
            tool.StartWatchDog( viewKeys, false, ToolTask.Processing );
            Parameters?.Invalidate();
        }

        /// <summary>
        /// Every change signal first notifies Parameters of LabeledClass and Exclusive, then passes
        /// the same arguments to the base. Update and UpdateLabels pass false for
        /// workspaceIsModified.
        /// </summary>
        internal override void SignalChanged( List<ViewKey> vks = null, bool workspaceIsModified = true )
        {
            Parameters?.SignalChanged( "LabeledClass" );
            Parameters?.SignalChanged( "Exclusive" );

            base.SignalChanged( vks, workspaceIsModified );
        }

        /// <summary>
        /// Raised with the views a filter matches just before they are processed.
        /// </summary>
        public event BeforeProcessHandler BeforeProcess;

        public void Process( string filter, bool async, List<int> gpuDevices )
        {
            // For product-variant tools the defect knowledge is set on the parameters before the
            // views are listed and processing starts.
            if( Tool.Type == ToolType.RedProductVariant || Tool.Type == ToolType.GreenProductVariant )
            {
                (Tool.ParametersBase as IProductVariantParameters)?.SetDefectKnowledge();
            }

            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            // Handlers see the matched keys before the library call begins processing them.
            BeforeProcess?.Invoke( viewKeys );

            libraryAccess.ProcessDatabase( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, Helper.DeviceListToString( gpuDevices ) );
            // The watchdog gets no key list; a synchronous call starts it in blocking mode,
            // because the second argument is !async, and then waits.
            tool.StartWatchDog( null, !async, ToolTask.Processing );

            if( !async )
            {
                tool.Wait( ToolTask.Processing );
            }
        }

        /// <summary>
        /// Same library call as Process, but with a device list built from null, no BeforeProcess
        /// event and an always non-blocking watchdog.
        /// </summary>
        public void ProductKnowledgeProcess( string filter )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();

            libraryAccess.ProcessDatabase( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, Helper.DeviceListToString( null ) );
            tool.StartWatchDog( null, false, ToolTask.Processing );
        }

        public void RedMeasureBaseline( bool async )
        {
            libraryAccess.RedMeasureBaseline( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name );
            tool.StartWatchDog( null, !async, ToolTask.Processing );

            if( !async )
            {
                tool.Wait( ToolTask.Processing );
            }
        }

        /// <summary>
        /// The watchdog and the wait run only when updateCurrentViews is true, while the change
        /// signal always runs. For example, Update("", false, true) makes the library update,
        /// starts a blocking watchdog, waits, then signals with workspaceIsModified false.
        /// </summary>
        public void Update( string filter = "", bool async = true, bool updateCurrentViews = true )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();

            libraryAccess.UpdateDatabase( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter );

            if( updateCurrentViews )
            {
                tool.StartWatchDog( viewKeys, !async, ToolTask.Processing );
                if( !async )
                {
                    tool.Wait( ToolTask.Processing );
                }
            }

            SignalChanged( viewKeys, false );
        }

        /// <summary>
        /// Follows the same pattern as Update, using the keys listed by List("") and a library call
        /// that takes no filter.
        /// </summary>
        public void UpdateLabels( bool async = true, bool updateCurrentViews = true )
        {
            var viewKeys = List( "" ).Cast<ViewKey>().ToList();
            libraryAccess.UpdateDatabaseLabels( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name );

            if( updateCurrentViews )
            {
                tool.StartWatchDog( viewKeys, !async, ToolTask.Processing );

                if( !async )
                {
                    tool.Wait( ToolTask.Processing );
                }
            }
            SignalChanged( viewKeys, false );
        }

        public void UpdateLabeledTags()
        {
            libraryAccess.UpdateLabeledTags( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name );
        }

        /// <summary>
        /// A null key returns null before any lookup. The marking's Added value is part of the
        /// cache lookup, and a null format becomes "" for both the cache and the library. A missing
        /// cache or a cache miss falls back to the library.
        /// </summary>
        public IImage GetViewImage( ViewKey viewKey, string format, uint width )
        {
            if( viewKey == null )
            {
                return null;
            }

            var cachedImage = Stream.Workspace.ImageCache?.Get( tool.Stream, viewKey, GetMarking( viewKey ).Added, format ?? "", width, tool );
            return cachedImage ?? libraryAccess.ToolGetImage( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), format ?? "", width );
        }

        [Obsolete( "will be removed in next release" )]
        public IImage GetOverlayImage( ViewKey viewKey, string options, uint width )
        {
            return libraryAccess.ToolGetOverlay( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), width, options );
        }

        /// <summary>
        /// Only TrainingFlagMode.Always sets the flag; every other mode clears it.
        /// </summary>
        public void SetTrainFlag( string filter, TrainingFlagMode train )
        {
            SetTrainFlag( filter, train == TrainingFlagMode.Always );
        }

        public void SetValidationFlag( string filter, bool validation )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            // The flag is sent as 1 or 0.
            libraryAccess.SetViewValidation( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, validation ? 1 : 0 );
            SignalChanged( viewKeys );
        }

        public void SetTrainFlag( string filter, bool train )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            libraryAccess.SetViewTrain( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, train ? 1 : 0 );
            SignalChanged( viewKeys );
        }

        /// <summary>
        /// Sorts the given key and view pairs into keys usable for training and a reason message.
        /// Unlabeled views are always skipped. Red labeled views are skipped by tool type, and all
        /// other views are kept. resMsg stays empty when no view was skipped.
        /// </summary>
        public void GetValidTrainingSet( List<Tuple<string, IView>> keyViewPairs, ref string filter, out string resMsg )
        {
            bool result = true;
            bool findBedWithoutDefect = false;
            bool findBed = false;
            bool findUnlabeled = false;
            List<string> keys = new List<string>();
            StringBuilder errorRes = new StringBuilder();

            resMsg = string.Empty;
            foreach( var viewKeyPair in keyViewPairs )
            {
                // validate the views
                if( !viewKeyPair.Item2.IsLabeled )
                {
                    findUnlabeled = true;
                    continue;
                }

                if( ( viewKeyPair.Item2 as IRedLabeledView ) != null )
                {
                    var view = viewKeyPair.Item2 as IRedLabeledView;

                    if( tool.Type == ToolType.RedLegacy || tool.Type == ToolType.RedStandard || tool.Type == ToolType.RedProductVariant )
                    {
                        // For the three Red types, a view is excluded when it has labeled regions
                        // and the first one has zero area; later regions are not checked.
                        if( view.LabeledRegions.Count() != 0 && view.LabeledRegions[0].Area == 0)
                        {
                            findBedWithoutDefect = true;
                            continue;
                        }
                    }
                    else if( tool.Type == ToolType.AnomalyDetection )
                    {
                        // For AnomalyDetection, any labeled region excludes the view.
                        if( view.LabeledRegions.Count() != 0 )
                        {
                            findBed = true;
                            continue;
                        }
                    }
                }
                keys.Add( viewKeyPair.Item1 );
            }
            if( findUnlabeled )
            {
                errorRes.Append( Environment.NewLine );
                errorRes.Append( Properties.Resources.Database_AddViewsToTrainingSet_MissingLabels );
                result = false;
            }
            // The tool type is fixed for the whole loop, so at most one of these two flags can be
            // set, and at most one of the two messages is added.
            if( findBedWithoutDefect )
            {
                errorRes.Append( Environment.NewLine );
                errorRes.Append( Properties.Resources.Database_AddViewsToTrainingSet_LabeledAsBedWithoutDefect );
                result = false;
            }
            else if( findBed )
            {
                errorRes.Append( Environment.NewLine );
                errorRes.Append( Properties.Resources.Database_AddViewsToTrainingSet_LabeledAsBed );
                result = false;
            }

            if( !result )
            {
                resMsg = string.Format( Properties.Resources.Database_AddViewsToTrainingSet_Reason, errorRes.ToString() );
            }

            // If every pair is kept, the caller's filter is left as it was; if some are kept, it
            // becomes their keys joined by " or "; if none are kept, it becomes null. For example,
            // keys a, b and c with b unlabeled give "a or c" and a missing-labels reason.
            if( keys.Count != 0 )
            {
                filter = keys.Count != keyViewPairs.Count ? string.Join( " or ", keys ) : filter;
            }
            else
            {
                filter = null;
            }
        }

        public void SetViewGroup( string filter, string group )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            libraryAccess.SetViewGroup( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, group );
            SignalChanged( viewKeys );
        }

        public void SetViewMask( string filter, IImage mask )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            libraryAccess.ViewSetMask( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, mask );
            SignalChanged( viewKeys );
        }

        public IImage GetViewMask( ViewKey viewKey )
        {
            return libraryAccess.ViewGetMask( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString() );
        }

        /// <summary>
        /// Lets code in the same assembly raise ClassNameChanged; nothing happens when no handler
        /// is attached.
        /// </summary>
        internal void SignalClassNameChanged( ClassNameChangedEventArgs changes )
        {
            ClassNameChanged?.Invoke( changes );
        }

        internal void SignalClassColorChanged( ClassColorChangedEventArgs changes )
        {
            ClassColorChanged?.Invoke( changes );
        }

        public void ClearUncertainty( string filter )
        {
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            libraryAccess.ClearUncertainty( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter );
            SignalChanged( viewKeys );
        }

        public event ClassNameChangedHandler ClassNameChanged;
        public event ClassColorChangedHandler ClassColorChanged;

        public override IMarking GetMarking( FrameKey frameKey, string axisFilter )
        {
            // Builds a marking from cached data keyed by the frame key string and axis filter,
            // plus three callbacks. One loads a resource image by uuid. One loads a view image
            // from the cache first, then from the library with format "" and width 0. One loads an
            // overlay. The callbacks ignore their toolName argument and use this tool's name.
            return Marking.Create( markingsCache.GetValue( new Tuple<string, string>( frameKey.ToString(), axisFilter ) ),
                uuid => libraryAccess.ResourceGetImage( uuid.ToString(), true ),
                ( toolName, viewIndex ) => Stream.Workspace.ImageCache?.Get( Stream, new ViewKey( frameKey, viewIndex ), GetMarking( frameKey ).Added, "", 0, tool ) ??
                                           libraryAccess.ToolGetImage( Stream.Workspace.UniqueName, Stream.Name, ToolName, new ViewKey( frameKey, viewIndex ).ToString(), "", 0 ),
                ( toolName, viewIndex, options ) => libraryAccess.ToolGetOverlay( Stream.Workspace.UniqueName, Stream.Name, ToolName, new ViewKey( frameKey, viewIndex ).ToString(), 0, options ),
                Tool.Type );
        }

        public XmlElement GetProductVariantSetInfo()
        {
            // Only product-variant tools have this information; any other tool gets null.
            if( Tool.Type != ToolType.RedProductVariant && Tool.Type != ToolType.GreenProductVariant )
            {
                return null;
            }

            string productSet = libraryAccess.GetProductVariantSetInfo( Stream.Workspace.UniqueName, Stream.Name, ToolName, "" );
            var doc = new XmlDocument();
            // With no resolver set, loading resolves no external resources; LoadXml throws
            // XmlException on a malformed reply.
            doc.XmlResolver = null;
            doc.LoadXml( productSet );
            return doc.DocumentElement;
        }

        public bool HasProductKnowledgeModel( string productName )
        {
            // True only when a product_set element has a matching name and a product_trained value
            // that parses as true. A tool that is not a product variant yields false through the
            // null fallback. bool.Parse throws FormatException when the attribute is absent,
            // because GetAttribute then returns an empty string.
            return GetProductVariantSetInfo()?.SelectNodes( "product_set" ).Cast<XmlElement>().Any( e => e.GetAttribute( "name" ) == productName &&
                bool.Parse( e.GetAttribute( "product_trained" ) ) ) ?? false;
        }
    }
}
