/*
 * Describes one channel format of the parent selector's current view for display. It supplies a
 * tooltip with the file name, view size, image size, channel count and bit depth, and a preview
 * image requested with 96 as its size.
 */
using BeldeVia.UI;
using System.Windows;
using System.Windows.Media.Imaging;

namespace BeldeVia.Training.UI
{
	public class FormatModel : DependencyObject
	{
		public ChannelFormatSelector Parent { get; set; }

        public string Format { get; set; }

        public IView View { get; set; }

        public IImageInfo Info { get; set; }

        public string ToolTip
        {
            get
            {
                if (View == null)
                    return null;
                // True when the view shows the whole image unchanged: same size and identity pose.
                bool isOrigSize = (Info != null && Info.Width == View.Size.Width && Info.Height == View.Size.Height && View.Pose.IsIdentity);
                if (Info != null)
                    return $"{Info.Filename}\n{View.Size.Width}x{View.Size.Height} ({(isOrigSize ? "" : $"{Info.Width}x{Info.Height}, ")}{Info.Channels}x {Info.BitsPerChannel}-bit)";
                return null;
            }
        }

        public BitmapSource Image
        {
            get
            {
                // Parent's properties are read through the dispatcher because this getter may run
                // off the UI thread.
                return Dispatcher.Invoke(() => Parent.Tool).Database.GetViewImage(Dispatcher.Invoke(() => Parent.ViewKey), Format, 96).BitmapSource;
            }
        }
	}
}
