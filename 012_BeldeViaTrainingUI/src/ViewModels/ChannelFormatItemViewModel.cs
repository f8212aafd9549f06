/*
 * Represents one entry in the channel format selector: a format string plus, for single images,
 * the view and its image info. It builds a tooltip and renders a preview through the viewer's
 * database. The viewer is held only through a weak reference.
 */
using System.Windows.Media.Imaging;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ChannelFormatItemViewModel : ViewModelBase
    {
        /// <summary>
        /// The weak reference keeps this item from holding the viewer alive; ViewerViewModel
        /// returns null once the viewer has been collected.
        /// </summary>
        private System.WeakReference viewerViewModel;

        public ChannelFormatItemViewModel(IToolViewerViewModel viewerViewModel) : base(false)
        {
            this.viewerViewModel = new System.WeakReference(viewerViewModel);
        }

        public IToolViewerViewModel ViewerViewModel
        {
            get
            {
                return viewerViewModel.Target as IToolViewerViewModel;
            }
        }

        public string Format { get; set; }
        
        public IView View { get; set; }

        public IImageInfo Info { get; set; }

        public string ToolTip
        {
            get
            {
                if (View == null)
                {
                    return null;
                }

                bool sameResolution = Info.Width == View.Size.Width && Info.Height == View.Size.Height;
                bool posed = !View.Pose.IsIdentity;

                if (Info != null)
                {
                    // Shows the filename, then the view size. The source resolution is inserted
                    // only when it differs or the view is posed: a 100×100 view of a 200×200 image
                    // with 3 channels at 8 bits gives "100x100 (200x200, 3x 8-bit)".
                    return string.Format("{0}\n{1}x{2} ({3}{4}x {5}-bit)", Info.Filename, View.Size.Width, View.Size.Height,
                        sameResolution && !posed ? "" : $"{Info.Width}x{Info.Height}, ", Info.Channels, Info.BitsPerChannel);
                }

                return null;
            }
        }

        public BitmapSource Image
        {
            get
            {
                // Fetches the view image for this format from the viewer's database on every read
                // and converts it to a BitmapSource.
                return ViewerViewModel.Database.GetViewImage(ViewerViewModel.ViewKey, Format, 96u).BitmapSource();
            }
        }
    }
}
