/*
 * Manages a tool's manual region of interest. View calls (clear and add per frame key) go to the
 * library, keyed by workspace unique name, stream name and tool name. The geometry and mode
 * properties read and write the ManualRegionOfInterestParameters object that the constructor
 * creates.
 */
using System.Drawing; 

namespace BeldeVia 
{
    internal class ManualRegionOfInterest : RegionOfInterest, IManualRegionOfInterest
    {
        internal ManualRegionOfInterest(ILibraryAccess libraryAccess, ITool tool, bool createParameters = true)
            : base (libraryAccess, tool)
        {
            // The base constructor never sets parameters, so with createParameters false the field
            // stays null here.
            if (createParameters)
                parameters = new ManualRegionOfInterestParameters(libraryAccess, tool);
        }

        IManualRegionOfInterestParameters IManualRegionOfInterest.Parameters => this.Parameters;

        /// <summary>
        /// The `as` cast gives null if parameters holds a different parameters type.
        /// </summary>
        private IManualRegionOfInterestParameters Parameters => parameters as IManualRegionOfInterestParameters;

        public void ClearViews(FrameKey key)
        {
            LibraryAccess.RoiClearViews(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, key.ToString() );
        }

        public void AddView(FrameKey key, Size size, Matrix pose, IImage mask)
        {
            // The pose goes through as its 2x2 linear part and offset, and the size dimensions are
            // cast to uint.
            LibraryAccess.RoiAddView(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, key.ToString(), (uint)size.Width, (uint)size.Height
                                    , pose.M11, pose.M12, pose.M21, pose.M22, pose.OffsetX, pose.OffsetY, mask);
        }

        public bool External
        {
            get => Parameters.Mode != ManualRegionOfInterestMode.Internal;
            // Setting true picks External when either Size dimension is non-zero and ExternalSize
            // when both are zero (for example 0x0 gives ExternalSize). Setting false picks
            // Internal, and the getter is true for every mode except Internal.
            set => Parameters.Mode = value ? (Parameters.Size.Width !=0 || Parameters.Size.Height != 0) ? ManualRegionOfInterestMode.External : ManualRegionOfInterestMode.ExternalSize : ManualRegionOfInterestMode.Internal;
        }
        public ManualRegionOfInterestMode Mode { get => Parameters.Mode; set => Parameters.Mode = value; }
        public UnitsMode Units { get => Parameters.Units; set => Parameters.Units = value; }
        public Point Offset { get => Parameters.Offset; set => Parameters.Offset = value; }
        public Size Size { get => Parameters.Size; set => Parameters.Size = value; }
        public double Angle { get => Parameters.Angle; set => Parameters.Angle = value; }

        public Size SplittingGrid { get => Parameters.SplittingGrid; set => Parameters.SplittingGrid = value;}
    }
}
