/*
 * Gives a Red tool region labelling and an encode/decode assisted-labelling workflow by forwarding
 * each call to libraryAccess, naming the tool by its workspace unique name, stream name and tool
 * name. Methods that change stored views then call SignalChanged with the affected keys. This runs
 * the ToolDatabase override, which notifies Parameters before the base signal. LoadALModel yields
 * the encoder and decoder GPU indices that UnloadALModel takes back. Encoding, prior updates and
 * decoding each take a GPU index per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeldeVia.Training
{
    /// <summary>
    /// Narrows the general tool database to Red tools and adds region and assisted-labelling calls
    /// on top of the inherited view operations.
    /// </summary>
    internal class RedDatabase : ToolDatabase, IRedDatabase
    {
        internal RedDatabase( Tool tool )
            : base( tool )
        {
        }

        /// <summary>
        /// Hides the base Tool property; the as-cast yields null when the tool given to the
        /// constructor is not a RedTool.
        /// </summary>
        public new RedTool Tool
        {
            get => tool as RedTool;
        }

        /// <summary>
        /// Explicit interface implementation, so callers holding an IRedDatabase get the same
        /// RedTool instance as the public property.
        /// </summary>
        IRedTool IRedDatabase.Tool
        {
            get
            {
                return Tool;
            }
        }

        public void LabelViews( string filter, string className )
        {
            // The matching keys are captured before the library call, so the change signal covers
            // the views the filter selected before labelling.
            var viewKeys = List( filter ).Cast<ViewKey>().ToList();
            libraryAccess.RedLabelViews( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, className );
            SignalChanged( viewKeys );
        }

        public void SetRegionsImage( ViewKey viewKey, string className, IImage regionImage )
        {
            libraryAccess.RedSetRegionImage( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToFilterString(), className, regionImage );
            SignalChanged( new List<ViewKey> { viewKey } );
        }

        public IImage GetRegionsImage( ViewKey viewKey, string className )
        {
            return libraryAccess.RedGetRegionImage( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), className );
        }

        public void AddRegion( ViewKey viewKey, string className, IEnumerable<BeldeVia.Point> outer, IEnumerable<IEnumerable<BeldeVia.Point>> inners )
        {
            // The point sequences are copied into lists here, so the library receives materialised
            // lists and lazy sequences are enumerated once.
            libraryAccess.RedAddRegion( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), className, new List<BeldeVia.Point>( outer ), inners.Select( i => new List<BeldeVia.Point>( i ) ).ToList() );
            SignalChanged( new List<ViewKey> { viewKey } );
        }

        public void RemoveRegion( ViewKey viewKey, bool labeled, int index )
        {
            libraryAccess.RedRemoveRegion( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), labeled, index );
            SignalChanged( new List<ViewKey> { viewKey } );
        }

        public new IRedMarking GetMarking( FrameKey frameKey )
        {
            return base.GetMarking( frameKey ) as IRedMarking;
        }

        /// <summary>
        /// The library reply for the encoder is parsed as its GPU index, and the decoder is then
        /// loaded with that index. For example, a reply of "1" gives encoderGPU 1 and loads the
        /// decoder with "1". int.Parse throws FormatException if a reply is not an integer.
        /// </summary>
        public void LoadALModel( List<int> gpuDevice, out int encoderGPU, out int decoderGPU )
        {
            encoderGPU = int.Parse( libraryAccess.RedALLoadEncoder( Helper.DeviceListToString( gpuDevice ) ) );
            decoderGPU = int.Parse( libraryAccess.RedALLoadDecoder( encoderGPU.ToString() ) );
            // An empty key list raises the change notification without naming any view.
            SignalChanged( new List<ViewKey>() );
        }

        public void UnloadALModel( int encoderGPU, int decoderGPU )
        {
            libraryAccess.RedALUnloadEncoder( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, encoderGPU );
            libraryAccess.RedALUnloadDecoder( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, decoderGPU );
            SignalChanged( new List<ViewKey>() );
        }

        public void EncodeImage( int gpuIndex, ViewKey viewKey, string format, bool force )
        {
            libraryAccess.RedALEncoding( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), format, gpuIndex, force );
            SignalChanged( new List<ViewKey> { viewKey } );
        }

        public void UnloadEncoding( ViewKey viewKey )
        {
            libraryAccess.RedALUnloadEncoding( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString() );
            SignalChanged( new List<ViewKey> { viewKey } );
        }

        /// <summary>
        /// Same library call as UnloadEncoding but without SignalChanged, so no change notification
        /// is raised.
        /// </summary>
        public void UnloadImageEncoding( ViewKey viewKey )
        {
            libraryAccess.RedALUnloadEncoding( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString() );
        }

        public void UpdatePrior( ViewKey viewKey, int gpuIndex, List<uint> labeledPoints, IImage labelImage )
        {
            libraryAccess.RedALUpdatePrior( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), gpuIndex, labeledPoints, labelImage );
        }

        public void ClearPrior( int gpuIndex, bool clearPos = true, bool clearNeg = true )
        {
            libraryAccess.RedALClearPrior( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, gpuIndex, clearPos, clearNeg );
        }

        /// <summary>
        /// Makes no library call; it only raises the change signal for the given keys.
        /// </summary>
        public void EncodeImage_Signal( List<ViewKey> viewkeys )
        {
            SignalChanged( viewkeys );
        }

        public List<IImage> DecodeImage( int gpuIndex, IImage previousImage, ViewKey viewKey, List<int> points )
        {
            // Point indices are cast from int to uint; a null list is passed on as null rather
            // than as an empty list.
            return libraryAccess.PointDecoding( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), gpuIndex, points != null ? points.Select( p => (uint)p ).ToList() : null, previousImage );
        }

        public List<IImage> DecodeImage( int gpuIndex, IImage previousImage, ViewKey viewKey, List<Rect> boundBoxes )
        {
            return libraryAccess.BoxDecoding( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), gpuIndex, boundBoxes, previousImage );
        }

        public Tuple<List<IImage>, List<uint>> SuggestedLabel( int gpuIndex, IImage previousImage, ViewKey viewKey )
        {
            return libraryAccess.SuggestedLabel( tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), gpuIndex );
        }
    }
}
