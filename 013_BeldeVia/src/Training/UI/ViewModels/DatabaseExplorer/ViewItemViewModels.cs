/*
 * These view models back the items in a database explorer. Each item is tied to a sorted view key
 * and fetches its marking, view and image from the explorer's database on first read, then caches
 * them. Update clears the cached marking and view but first keeps the previous view in oldView, so
 * FullViewItemViewModel's View getter can compare size and pose and reload the image only when
 * they differ. The axis item subclasses collect the selected features, matches or regions from the
 * view and its labeled counterpart. Each one becomes a ViewPort: a transform and size that move
 * that part of the image to the origin. WidthToColsConverter and FeatureViewItemViewModel.Columns
 * share the 50-unit axis width to split an item's width into columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BeldeVia.Training.UI.ViewModels.DatabaseExplorer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using BeldeVia.Training.IO;
    using BeldeVia.UI.ViewModels;
    using BeldeVia.UI.ViewModels.DatabaseExplorer;

    /// <summary>
    /// Subclasses read and reset the cached marking, view and image fields directly, so every cache
    /// follows the same rule: null means fetch again on the next read.
    /// </summary>
    internal abstract class ViewItemViewModel : ViewModelBase
    {
        /// <summary>
        /// The explorer is held weakly, so an item does not keep it alive; once it is collected,
        /// Target is null and the DatabaseExplorerViewModel property returns null.
        /// </summary>
        private WeakReference databaseExplorerViewModel;
        protected IMarking marking;
        /// <summary>
        /// oldView holds the view from before the last Update, so a subclass can tell whether the
        /// reloaded view changed.
        /// </summary>
        protected IView view, oldView;
        /// <summary>
        /// A null image means not loaded yet; the Image getters fill it and UpdateImage clears it.
        /// </summary>
        protected BitmapSource image;

        public abstract BitmapSource Image { get; }

        protected ViewItemViewModel(DatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(false)
        {
            this.databaseExplorerViewModel = new WeakReference(databaseExplorerViewModel);
            Key = key;
        }

        public DatabaseExplorerViewModel DatabaseExplorerViewModel { get { return databaseExplorerViewModel.Target as DatabaseExplorerViewModel; } }

        public SortedViewKey Key { get; protected set; }

        public string ImageLoadFailed { get; protected set; }

        public virtual IMarking Marking
        {
            // The marking is fetched by key once and then reused until Update sets the field back
            // to null.
            get { return (marking ?? (marking = DatabaseExplorerViewModel.Database.GetMarking(Key))); }
        }

        public virtual IView View
        {
            get
            {
                // A negative index means the key names no single view, so View stays null; with
                // Index 2 the view is Marking.Views[2].
                if (view == null && Key.Index >= 0)
                {
                    view = Marking.Views[Key.Index];
                }
                return view;
            }
        }

        public virtual bool Processed
        {
            // DateTime.MinValue in Processed marks a marking that has not been processed.
            get { return Marking.Processed != DateTime.MinValue; }
        }

        /// <summary>
        /// Clearing the cache and then raising Image makes bindings read the getter again, which
        /// loads a fresh image.
        /// </summary>
        public void UpdateImage()
        {
            image = null;
            RaisePropertyChanged("Image");
        }

        /// <summary>
        /// The order matters: view must be copied into oldView before it is cleared, or the size
        /// and pose comparison in FullViewItemViewModel would always see a null old view.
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

    /// <summary>
    /// Exposes the explorer's database and this item's key through IViewSetsViewModel, so
    /// SetInfoViewModel.Create can build the item's set list.
    /// </summary>
    internal class FullViewItemViewModel : ViewItemViewModel, IViewSetsViewModel
    {
        public FullViewItemViewModel(DatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(databaseExplorerViewModel, key)
        {
            // The starting size comes from the key; the View getter replaces it with the view's
            // own size later.
            Size = key.Size.wpf();
        }

        IDatabase IViewSetsViewModel.Database { get { return DatabaseExplorerViewModel?.Database; } }
        ViewKey IViewSetsViewModel.ViewKey { get { return Key; } }

        public IToolDatabase ToolDatabase { get { return DatabaseExplorerViewModel?.Database as IToolDatabase; } }

        public Size Size { get; protected set; }

        public override BitmapSource Image
        {
            get
            {
                var database = DatabaseExplorerViewModel.Database;
                if (image == null)
                {
                    ImageLoadFailed = null;
                    var displayChannelFormat = DatabaseExplorerViewModel.DisplayChannelFormat;
                    try
                    {
                        // With a non-negative index and a tool database, only the view's image is
                        // requested; otherwise the whole image comes from GetImage. Both use the
                        // explorer's item width, cast to uint. The native image is disposed once
                        // it has been converted to a BitmapSource.
                        using (var img = Key.Index >= 0 && database is IToolDatabase ? (database as IToolDatabase).GetViewImage(Key, displayChannelFormat, (uint)DatabaseExplorerViewModel.ItemWidth) : database.GetImage(Key, displayChannelFormat, (uint)DatabaseExplorerViewModel.ItemWidth))
                        {
                            image = img.BitmapSource();
                        }
                    }
                    catch (BeldeVia.Exception e)
                    {
                        // Only BeldeVia exceptions are caught; the message is shown in place of
                        // the image, and the image stays null, so the load is tried again on the
                        // next get.
                        ImageLoadFailed = e.Message;
                    }
                    // Raised after every load attempt, so an earlier error message clears once a
                    // load succeeds.
                    RaisePropertyChanged("ImageLoadFailed");
                }
                return image;
            }
        }

        public override IView View
        {
            get
            {
                var view = base.View;
                // Sets is raised on every read of View, since set membership may change along with
                // the view.
                RaisePropertyChanged("Sets");

                // The image reloads only when there is no old view or the size or pose changed. A
                // view with the same size and pose keeps the cached image and Size.
                if (view != null && (oldView == null || !oldView.Size.Equals(view.Size) || !oldView.Pose.Equals(view.Pose)))
                {
                    Size = view.Size.wpf();
                    RaisePropertyChanged("Size");
                    UpdateImage();
                }

                return view;
            }
        }

        public List<SetInfoViewModel> Sets
        {
            // A new list is built on every read, so no set state is cached here.
            get { return SetInfoViewModel.Create(this); }
        }

    }

    /// <summary>
    /// Turns an item width into a column count, rounding to the nearest 50-unit step: 230 / 50 =
    /// 4.6 gives 5. Math.Round rounds halves to even, so 125 / 50 = 2.5 gives 2.
    /// </summary>
    class WidthToColsConverter : IValueConverter
    {
        public const double AxisItemWidth = 50;
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)Math.Round((double)value / AxisItemWidth);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A ViewPort pairs a transform, from image coordinates into one cropped region's coordinates,
    /// with that region's size.
    /// </summary>
    internal struct ViewPort
    {
        public Matrix Matrix { get; set; }
        public Size Size { get; set; }
    }

    internal abstract class AxisViewItemViewModel : ViewItemViewModel
    {
        public AxisViewItemViewModel(DatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(databaseExplorerViewModel, key)
        {
        }

        public override IMarking Marking
        {
            get
            {
                if (marking == null)
                {
                    // Axis items fetch their marking through the explorer's current filter value,
                    // not by key alone.
                    marking = DatabaseExplorerViewModel.Database.GetMarking(Key, DatabaseExplorerViewModel.Filter.Value);
                }
                return marking;
            }
        }

        /// <summary>
        /// Returns null when there is no view; otherwise one entry for each selected element.
        /// </summary>
        public abstract List<ViewPort> ViewPorts { get; }
    }

    /// <summary>
    /// View and LabeledView cast with as, so each is null when the view is not of that type; a view
    /// without labels gives only its own elements.
    /// </summary>
    internal abstract class _AxisViewItemViewModel<ViewType, LabeledViewType> : AxisViewItemViewModel
        where ViewType : class, IView
        where LabeledViewType : class
    {
        public _AxisViewItemViewModel(ToolDatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(databaseExplorerViewModel, key)
        {
        }

        /// <summary>
        /// Hides the base property with the tool-specific explorer type; it is null when the
        /// explorer is of another type or has been collected.
        /// </summary>
        public ToolDatabaseExplorerViewModel DatabaseExplorerViewModel { get { return base.DatabaseExplorerViewModel as ToolDatabaseExplorerViewModel; } }

        protected ViewType View { get { return base.View as ViewType; } }
        protected LabeledViewType LabeledView { get { return View as LabeledViewType; } }

        public override void Update()
        {
            base.Update();
            // The ViewPorts list depends on the view that Update just cleared, so it is raised as
            // well.
            RaisePropertyChanged("ViewPorts");
        }
    }

    internal class FeatureViewItemViewModel : _AxisViewItemViewModel<IBlueView, IBlueLabeledView>
    {
        public FeatureViewItemViewModel(ToolDatabaseExplorerViewModel databaseExplorer, SortedViewKey key)
            : base(databaseExplorer, key)
        {
        }

        public int Columns
        {
            get
            {
                // Uses the same rule as WidthToColsConverter: an item width of 200 gives 4
                // columns.
                return (int)Math.Round(DatabaseExplorerViewModel.ItemWidth / WidthToColsConverter.AxisItemWidth);
            }
        }

        public double MinHeight
        {
            get
            {
                // Each column is as tall as it is wide: 200 / 4 = 50.
                return DatabaseExplorerViewModel.ItemWidth / Columns;
            }
        }

        private List<IFeature> Features
        {
            get
            {
                // The view's own features and the labeled view's features are merged, then only
                // the selected ones are kept.
                var features = View.Features.ToList();
                if (LabeledView != null)
                {
                    features = features.Concat(LabeledView.LabeledFeatures).ToList();
                }
                return features.Where(f => f.IsSelected).ToList();
            }
        }

        public override BitmapSource Image
        {
            get
            {
                // An image is loaded only when at least one selected feature exists, and at width
                // 0; otherwise Image stays null.
                if (image == null && View != null && Features.Count() > 0)
                {
                    var displayChannelFormat = DatabaseExplorerViewModel.DisplayChannelFormat;
                    using (var img = DatabaseExplorerViewModel.Database.GetViewImage(Key, displayChannelFormat, 0))
                    {
                        image = img.BitmapSource();
                    }
                }
                return image;
            }
        }

        public override List<ViewPort> ViewPorts
        {
            get
            {
                if (View == null)
                {
                    return null;
                }

                return Features.Select(f =>
                {
                    var matrix = new Matrix();
                    // The steps run in order: move the feature's position to the origin, rotate by
                    // its negative angle (radians converted to degrees), shrink to 95%, then move
                    // by half the size. For a feature at (100,50) of size 40x20 and angle 0, its
                    // position ends at (20,10), the box center.
                    matrix.Translate(-f.Position.X, -f.Position.Y); // translate to origin
                    matrix.Rotate(-f.Angle * 180 / Math.PI);
                    matrix.Scale(.95, .95);
                    matrix.Translate(f.Size.Width / 2, f.Size.Height / 2); // translate to center
                    return new ViewPort() { Matrix = matrix, Size = f.Size.wpf() };
                }).ToList();
            }
        }

        private static WidthToColsConverter widthToColsConverter = new WidthToColsConverter();
    }

    internal class MatchViewItemViewModel : _AxisViewItemViewModel<IBlueView, IBlueLabeledView>
    {
        public MatchViewItemViewModel(ToolDatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(databaseExplorerViewModel, key)
        {
        }

        /// <summary>
        /// The view's matches and the labeled view's matches are merged, then only the selected
        /// ones are kept.
        /// </summary>
        private List<IMatch> Matches
        {
            get
            {
                var matches = View.Matches.ToList();
                if (LabeledView != null)
                {
                    matches = matches.Concat(LabeledView.LabeledMatches).ToList();
                }
                return matches.Where(m => m.IsSelected).ToList();
            }
        }

        public override BitmapSource Image
        {
            get
            {
                // An image is loaded only when at least one selected match exists.
                if (image == null && View != null && Matches.Count() > 0)
                {
                    var displayChannelFormat = DatabaseExplorerViewModel.DisplayChannelFormat;
                    using (var img = DatabaseExplorerViewModel.Database.GetViewImage(Key, displayChannelFormat, 0))
                    {
                        image = img.BitmapSource();
                    }
                }
                return image;
            }
        }

        /// <summary>
        /// For a non-layout match, the box grows around each feature padded to 1.1 times its size.
        /// A feature at (10,10) of size 20x10 has half-extent (11,5.5), giving corners (-1,4.5) and
        /// (21,15.5).
        /// </summary>
        private Rect BoundingRect(IMatch match)
        {
            if (match is ILayoutModelMatch)
            {
                // The cast makes the compiler pick the ILayoutModelMatch overload, which uses the
                // match's regions instead of its features.
                return BoundingRect(match as ILayoutModelMatch);
            }

            var boundingRect = new Rect(match.Features.First().Position.wpf(), new Size(0, 0));
            foreach (var f in match.Features)
            {
                var rect = (Vector)f.Size.wpf() * 1.1 / 2;
                var p = f.Position.wpf();
                boundingRect.Union(p + rect);
                boundingRect.Union(p - rect);
            }
            return boundingRect;
        }

        private Rect BoundingRect(ILayoutModelMatch match)
        {
            // Starting from Rect.Empty makes the first Union give the first region's rectangle;
            // with no regions the result stays empty.
            var boundingRect = Rect.Empty;
            foreach (var r in match.Regions)
            {
                var rect = new Rect(r.Origin.wpf(), r.Size.wpf());
                boundingRect.Union(rect);
            }

            return boundingRect;
        }

        public override List<ViewPort> ViewPorts
        {
            get
            {
                if (View == null)
                {
                    return null;
                }

                return Matches.Select(m =>
                    {
                        var boundingRect = BoundingRect(m);
                        var matrix = new Matrix();
                        // Match viewports only move the box corner to the origin, with no rotation
                        // or scaling.
                        matrix.Translate(-boundingRect.X, -boundingRect.Y);
                        return new ViewPort() { Matrix = matrix, Size = boundingRect.Size };
                    }).ToList();
            }
        }
    }

    internal class RegionViewItemViewModel : _AxisViewItemViewModel<IRedView, IRedLabeledView>
    {
        public RegionViewItemViewModel(ToolDatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(databaseExplorerViewModel, key)
        {
        }

        private List<IRegion> Regions
        {
            get
            {
                var regions = View.Regions.ToList();
                if (LabeledView != null)
                {
                    regions = regions.Concat(LabeledView.LabeledRegions).ToList();
                }
                // Regions with an empty outer contour are dropped, since BoundingRect starts from
                // the contour's first point.
                return regions.Where(r => r.IsSelected && r.Outer.Count() > 0).ToList();
            }
        }

        public override BitmapSource Image
        {
            get
            {
                if (image == null && View != null && Regions.Count() > 0)
                {
                    var displayChannelFormat = DatabaseExplorerViewModel.DisplayChannelFormat;
                    using (var img = DatabaseExplorerViewModel.Database.GetViewImage(Key, displayChannelFormat, 0))
                    {
                        image = img.BitmapSource();
                    }
                }
                return image;
            }
        }

        private Rect BoundingRect(IRegion region)
        {
            var boundingRect = new Rect(region.Outer.First().wpf(), new Size(0, 0));
            foreach (var p in region.Outer)
            {
                boundingRect.Union(p.wpf());
            }
            // Inflate adds 5% of width and height on each side: a 100x40 box becomes 110x44.
            boundingRect.Inflate(0.05 * boundingRect.Width, 0.05 * boundingRect.Height);
            return boundingRect;
        }

        public override List<ViewPort> ViewPorts
        {
            get
            {
                if (View == null)
                {
                    return null;
                }

                // Empty rectangles are skipped, so the list can be shorter than the selected
                // regions.
                return Regions.Select(r => BoundingRect(r)).Where(rect => !rect.IsEmpty).Select(rect =>
                {
                    var matrix = Matrix.Identity;
                    matrix.Translate(-rect.X, -rect.Y);
                    return new ViewPort() { Matrix = matrix, Size = rect.Size };
                }).ToList();
            }
        }
    }
}
