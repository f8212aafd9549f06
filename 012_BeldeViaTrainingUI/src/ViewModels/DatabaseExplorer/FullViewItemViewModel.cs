/*
 * Shows a whole image in the explorer and reports load errors through ImageLoadFailed. It also
 * serves as the view-sets source for SetInfoViewModel. Reading View compares the current view with
 * the one saved by Update. When the size or pose has changed, it updates Size and clears the
 * cached image so the next read of Image reloads it.
 */
using BeldeVia.Training;
using BeldeVia.UI;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;


namespace BeldeVia.Training.UI.ViewModels.DatabaseExplorer
{
    internal class FullViewItemViewModel : ViewItemViewModel, IViewSetsViewModel
    {
        /// <summary>
        /// Initializes a new instance of <see cref="FullViewItemViewModel"/>.
        /// </summary>
        public FullViewItemViewModel(DatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(databaseExplorerViewModel, key)
        {
            // Starts from the key's size until a loaded view supplies its own.
            Size = key.Size.wpf();
        }

        IDatabase IViewSetsViewModel.Database
        {
            get { return DatabaseExplorerViewModel?.Database; }
        }

        ViewKey IViewSetsViewModel.ViewKey
        {
            get { return Key; }
        }

        public IToolDatabase ToolDatabase
        {
            get { return DatabaseExplorerViewModel?.Database as IToolDatabase; }
        }

        /// <summary>
        /// Gets the size of the image.
        /// </summary>
        public System.Windows.Size Size { get; protected set; }

        /// <summary>
        /// Gets the <see cref="BitmapSource"/> with the image data.
        /// </summary>
        public override BitmapSource Image
        {
            get
            {
                var db = DatabaseExplorerViewModel.Database;
                if (image == null)
                {
                    // Cleared before each attempt, so a successful reload also removes an earlier
                    // error message.
                    ImageLoadFailed = null;
                    var channelFormat = DatabaseExplorerViewModel.DisplayChannelFormat;

                    try
                    {
                        // For a tool database and a non-negative Key.Index, the view image is
                        // fetched; otherwise the full image is fetched. Both are requested at the
                        // explorer's item width.
                        using (var img = Key.Index >= 0 && db is IToolDatabase                         
                                         ? ((IToolDatabase)db).GetViewImage(Key, channelFormat, (uint)DatabaseExplorerViewModel.ItemWidth)                                         
                                         : db.GetImage(Key, channelFormat, (uint)DatabaseExplorerViewModel.ItemWidth))
                        {
                            image = img.BitmapSource();
                        }
                    }
                    catch (BeldeVia.Exception ex)
                    {
                        // On failure, image stays null, so every later read of Image tries the
                        // load again.
                        ImageLoadFailed = ex.Message;
                    }

                    RaisePropertyChanged("ImageLoadFailed");
                }

                return image;
            }
        }

        public override IView View
        {
            get
            {
                var value = base.View;
                // Raised on every read, so bindings re-query Sets whenever View is read.
                RaisePropertyChanged("Sets");

                if (value != null)
                {
                    // True when no earlier view was saved or when the size or pose differs from
                    // the saved one. Only then are Size and the image refreshed.
                    if ((oldView != null && !(oldView.Size.Equals(value.Size) && oldView.Pose.Equals(value.Pose))) || oldView == null)
                    {
                        Size = value.Size.wpf();
                        RaisePropertyChanged("Size");
                        UpdateImage();
                    }
                }
                return value;
            }
        }

        public List<SetInfoViewModel> Sets
        {
            get
            {
                // Builds a new list on every read; nothing is cached here.
                return SetInfoViewModel.Create(this as IViewSetsViewModel, DatabaseExplorerViewModel as IDatabaseExplorerViewModel);
            }
        }
    }
}
