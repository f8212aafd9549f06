using BeldeVia.Training;
using BeldeVia.UI.ViewModels;
using System.Windows.Media.Imaging;
using BeldeVia.UI;
using System;


namespace BeldeVia.Training.UI.ViewModels.DatabaseExplorer
{
    /// <summary>
    /// Base for one browser item that lazily loads its marking, view and image from the parent
    /// explorer's database.
    /// </summary>
    internal abstract class ViewItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Held weakly so that items do not keep a closed explorer alive; once it has been
        /// collected, the property returns null and the lazy getters throw.
        /// </summary>
        private WeakReference databaseExplorerViewModel;

        protected IMarking marking;
        protected IView view, oldView;
        protected BitmapSource image;

        /// <summary>
        /// Initializes a new instance of <see cref="ViewItemViewModel"/>.
        /// </summary>
        protected ViewItemViewModel(DatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(false)
        {
            this.databaseExplorerViewModel = new WeakReference(databaseExplorerViewModel);
            Key = key;
        }

        /// <summary>
        /// Gets the parent <see cref="DatabaseExplorerViewModel"/>.
        /// </summary>
        public DatabaseExplorerViewModel DatabaseExplorerViewModel
        {
            get { return databaseExplorerViewModel.Target as DatabaseExplorerViewModel; }
        }

        /// <summary>
        /// Gets the <see cref="SortedViewKey"/> of the represented <see cref="IView"/>.
        /// </summary>
        public SortedViewKey Key { get; protected set; }

        /// <summary>
        /// Gets the error message if loading the image failed.
        /// </summary>
        public string ImageLoadFailed { get; protected set; }

        /// <summary>
        /// Gets the <see cref="IMarking"/> for the represented <see cref="IView"/>.
        /// </summary>
        public virtual IMarking Marking
        {
            get
            {
                // Loaded once and cached until Update clears it.
                if (marking == null)
                {
                    marking = DatabaseExplorerViewModel.Database.GetMarking(Key);
                }

                return marking;
            }
        }

        /// <summary>
        /// Gets the represented <see cref="IView"/>.
        /// </summary>
        public virtual IView View
        {
            get
            {
                // A negative index denotes a key without a single view, so View stays null.
                if (view == null && Key.Index >= 0)
                {
                    view = Marking.Views[Key.Index];
                }
                return view;
            }
        }

        public abstract BitmapSource Image { get; }

        public virtual bool Processed
        {
            // DateTime.MinValue acts as the "never processed" marker.
            get { return Marking.Processed != DateTime.MinValue; }
        }

        /// <summary>
        /// Dropping the cached image makes the next Image read reload it.
        /// </summary>
        public void UpdateImage()
        {
            image = null;
            RaisePropertyChanged("Image");
        }

        /// <summary>
        /// Clears the cached data so the next read refetches it. The previous view is kept in
        /// oldView so a subclass can tell whether the image geometry changed.
        /// </summary>
        public virtual void Update()
        {
            marking = null;
            oldView = view;
            view = null;
            RaisePropertyChanged("Marking");
            RaisePropertyChanged("View");
            RaisePropertyChanged("Processed");
        }
    }
}
