/*
 * Base region of interest bound to one tool. The mask setter, export and import go to the library
 * under the tool's workspace unique name, stream name and tool name, and a successful import then
 * invalidates the cached parameters.
 */
using System.IO;
using System.ComponentModel;
using System.Drawing;

namespace BeldeVia 
{
    internal class RegionOfInterest : IRegionOfInterest, INotifyPropertyChanged
    {
        protected ITool tool;
        protected ILibraryAccess LibraryAccess { get; set; }

        protected RegionOfInterestParameters parameters;

        /// <summary>
        /// Subclasses create this object, and the base constructor leaves it null.
        /// </summary>
        public IRegionOfInterestParameters Parameters => parameters;

        internal RegionOfInterest(ILibraryAccess libraryAccess, ITool tool)
        {
            this.tool = tool;
            LibraryAccess = libraryAccess;
        }
        public IImage Mask { set => LibraryAccess.RoiSetMask(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, value); }

        public Size Scale { get => Parameters.Scale; set => Parameters.Scale = value; }

        public Stream Export()
        {
            return LibraryAccess.RoiExport(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name);
        }
        public void Import(Stream stream)
        {
            LibraryAccess.RoiImport(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, stream);
            // Invalidate runs after the import so parameter values are read again instead of kept
            // stale.
            Invalidate();
        }

        /// <summary>
        /// This is the parent of the owning tool, not the tool itself.
        /// </summary>
        public ITool Parent => tool.Parent;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop)); 
        }

        /// <summary>
        /// Virtual so subclasses can invalidate more state; the base version only passes the call
        /// to parameters.
        /// </summary>
        internal virtual void Invalidate()
        {
            parameters.Invalidate();
        }
    }
}
