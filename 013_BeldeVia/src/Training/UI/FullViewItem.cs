/*
 * Shows a single view or frame at the explorer's full width and keeps its size in step with the
 * underlying view. Image loads lazily and caches the result. A load failure leaves its message in
 * ImageLoadFailed instead of throwing. The View getter compares the view from before and after
 * reading base.View, and on a change it drops the cached image and raises notifications so the
 * image reloads.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
	class FullViewItem : ViewItem
    {
        public Size Size { get; protected set; }

        public FullViewItem(DatabaseExplorer databaseExplorer, SortedViewKey key)
            : base(databaseExplorer, key)
        {
            Size = key.Size;
        }

        public BitmapSource Image
        {
            get
            {
                IDatabase db = DatabaseExplorer.Database;
                if (image == null)
                {
                    // Cleared before each attempt, so an earlier error does not outlive a
                    // successful reload.
                    ImageLoadFailed = null;
                    string format = Dispatcher.Invoke(() => DatabaseExplorer.DisplayChannelFormat);
                    var actualWidth = DatabaseExplorer.Dispatcher.Invoke(() => DatabaseExplorer.ActualWidth);
                    try
                    {
                        // A non-negative view index on a tool database loads that view; otherwise
                        // the key is read as a frame.
                        using (var img = ((ViewKey)Key).Index >= 0 && db is IToolDatabase ?
                                (db as IToolDatabase).GetViewImage((ViewKey)Key, format, (uint)actualWidth) :
                                db.GetImage((FrameKey)Key, format, (uint)actualWidth))
                            image = img.BitmapSource;
                    }
                    catch (Exception e)
                    {
                        ImageLoadFailed = e.Message;
                    }
                    // Raised after success or failure alike, so the error display always updates.
                    RaisePropertyChanged("ImageLoadFailed");
                }
                return image;
            }
        }

        public override IView View
        {
            get
            {
                // FullViewItem view property changes if size or pose changes
                var oldView = view;
                if (base.View != null) // newly selected, no need to reset item
                    if (oldView != null && (!oldView.Size.Equals(view.Size) || !oldView.Pose.Equals(view.Pose)) || oldView == null && !Size.Equals(view.Size))
                    {
                        Size = view.Size;
                        RaisePropertyChanged("Size");
                        image = null;
                        RaisePropertyChanged("Image");
                    }

                return base.View;
            }
        }
    }
}
