/*
 * Wraps views from the explorer's database as bindable items that fetch each view by key on demand
 * and render a scaled view image plus one cropped clip per match or region. ViewItem caches the
 * view and image; Update and UpdateImage clear those caches and raise PropertyChanged so that
 * bindings read the values again. AxisViewItem adds a Labeled switch and a name Filter, which
 * choose the matches or regions to show. The match and region items compute bounding rectangles,
 * size the rendered image so that the largest rectangle spans about the explorer's width, and cut
 * the clips on the explorer's dispatcher.
 */
using Microsoft.Win32;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using BeldeVia;
using BeldeVia.Training;

namespace BeldeVia.Training.UI {
    internal abstract class ViewItem : DependencyObject, INotifyPropertyChanged {
        protected IView view;
        protected System.Windows.Media.Imaging.BitmapSource image;

        protected ViewItem(DatabaseExplorer databaseExplorer, SortedViewKey key) {
            DatabaseExplorer = databaseExplorer;
            Key = key;
        }

        public DatabaseExplorer DatabaseExplorer { get; protected set; }
        public SortedViewKey Key { get; protected set; }

        public string ImageLoadFailed { get; protected set; }

        public virtual IView View {
            get {
                // A negative Key.Index leaves View null, and everything that depends on it then
                // yields null or nothing. Once a view is fetched, it is cached until Update clears
                // it.
                if (view == null && Key.Index >= 0) {
                    var marking = DatabaseExplorer.Database.GetMarking(Key);
                    view = marking.Views[Key.Index];
                }

                return view;
            }
        }

        public void UpdateImage() {
            // ViewItem itself declares no Image property, so this notification affects only
            // subclasses that define one. Their getters render a new image on the next read
            // because the cache is now null.
            image = null;
            RaisePropertyChanged("Image");
        }

        public virtual void Update() {
            view = null;
            RaisePropertyChanged("View");
        }

        protected void RaisePropertyChanged(string prop) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    internal abstract class AxisViewItem : ViewItem {

        public AxisViewItem(DatabaseExplorer databaseExplorer, SortedViewKey key) : base(databaseExplorer, key) {
        }

        public bool Labeled { get; set; }
        public string Filter { get; set; }
    }


    /// <summary>
    /// Both view properties use `as` casts, so LabeledView is null when the cached view does not
    /// implement LabeledViewType.
    /// </summary>
    internal class _AxisViewItem<ViewType, LabeledViewType> : AxisViewItem
        where ViewType : class, IView
        where LabeledViewType : class {

        public _AxisViewItem(DatabaseExplorer databaseExplorer, SortedViewKey key) : base(databaseExplorer, key) {
        }

        protected ViewType View {
            get { return base.View as ViewType; }
        }

        protected LabeledViewType LabeledView {
            get { return this.View as LabeledViewType; }
        }

        public override void Update() {
            base.Update();
            // Clips is computed from the view, so its binding is refreshed together with View.
            RaisePropertyChanged("Clips");
        }
    }

    internal class MatchViewItem : _AxisViewItem<IBlueView, IBlueLabeledView> {
        public MatchViewItem(DatabaseExplorer databaseExplorer, SortedViewKey key) : base(databaseExplorer, key) {
        }

        private IReadOnlyCollection<IMatch> Matches {
            get {
                // Every read builds a new list. The Filter must equal ModelName exactly, and a
                // null Filter keeps every match.
                var mm = Labeled ? LabeledView.LabeledMatches : View.Matches;

                if (Filter != null) {
                    return mm.Where(m => m.ModelName == Filter).ToList();
                }

                return mm.ToList();
            }
        }

        public System.Windows.Media.Imaging.BitmapSource Image {
            get {
                // The image is rendered only when there is at least one match. After that, it
                // stays cached until UpdateImage clears it.
                if (image == null && View != null && Matches.Count > 0) {
                    double maxSize = Matches.Max(m => {
                        var rect = BoundingRect(m);
                        return Math.Max(rect.Width, rect.Height);
                    });

                    // Explorer values are read through Dispatcher.Invoke because this getter may
                    // run off the UI thread. Width example: if ActualWidth is 1025, maxSize is 200
                    // and the view width is 800, then (1000 / 200) * 800 requests 4000 pixels, so
                    // the largest box comes out about 1000 pixels wide.
                    var displayChannelFormat = Dispatcher.Invoke(() => DatabaseExplorer.DisplayChannelFormat);
                    var actualWidth = DatabaseExplorer.Dispatcher.Invoke(() => DatabaseExplorer.ActualWidth);
                    using (var img = (DatabaseExplorer.Database as IToolDatabase).GetViewImage(Key, displayChannelFormat, (uint)((actualWidth - 25) / maxSize * View.Size.Width))) {
                        // The BitmapSource is kept after the using block disposes the returned
                        // image object.
                        image = img.BitmapSource;
                    }
                }
                return image;
            }
        }

        /// <summary>
        /// The rectangle starts as a point at the first feature, so a match with no features makes
        /// First throw. Each feature then widens it by half its size times 1.1. For example, a
        /// feature at (100,100) with size (20,40) gives p = (11,22), so the box spans x 89 to 111
        /// and y 78 to 122.
        /// </summary>
        private Rect BoundingRect(IMatch match) {
            var r = new Rect(match.Features.First().Position, new Size());
            foreach (var feature in match.Features) {
                var p = (Vector)feature.Size * 1.1 / 2;
                r.Union(feature.Position + p);
                r.Union(feature.Position - p);
            }
            return r;
        }

        public List<CroppedBitmap> Clips {
            get {
                if (View == null) {
                    return null;
                }

                var clips = new List<System.Windows.Media.Imaging.CroppedBitmap>();
                if (Image != null) {
                    DatabaseExplorer.Dispatcher.Invoke(() => {
                        // The ratio converts view units to image pixels. With a 4000-pixel image
                        // and an 800-wide view, the ratio is 5, so a box at x = 10 with width 20
                        // becomes a crop at 50 with width 100. The int casts truncate the values.
                        var ratio = Image.PixelWidth / View.Size.Width;
                        foreach (var match in Matches) {
                            var r = BoundingRect(match);
                            r.Intersect(new Rect(View.Size));
                            var roi = new System.Windows.Int32Rect((int)(r.X * ratio), (int)(r.Y * ratio), (int)(r.Width * ratio), (int)(r.Height * ratio));
                            // A box that lies outside the view bounds shrinks to nothing, and this
                            // check skips it.
                            if (roi.HasArea) {
                                clips.Add(new System.Windows.Media.Imaging.CroppedBitmap(Image, roi));
                            }
                        }
                    });
                }
                return clips;
            }
        }
    }

    internal class RegionViewItem : _AxisViewItem<IRedView, IRedLabeledView> {
        public RegionViewItem(DatabaseExplorer databaseExplorer, SortedViewKey key) : base(databaseExplorer, key) {
        }

        private IReadOnlyCollection<IRegion> Regions {
            get {
                // Regions with an empty outer contour are dropped here, which keeps First in
                // BoundingRect from seeing an empty sequence.
                var rr = (Labeled ? LabeledView.LabeledRegions : View.Regions).Where(r => r.Outer.Count > 0);
                if (Filter != null) {
                    return rr.Where(r => r.Name == Filter).ToList();
                }

                return rr.ToList();
            }
        }

        public System.Windows.Media.Imaging.BitmapSource Image {
            get {
                // The same render-once caching applies here as for matches, with regions taking
                // the place of matches.
                if (image == null && View != null && Regions.Count > 0) {
                    double maxSize = Regions.Max(m => {
                        var rect = BoundingRect(m);
                        return Math.Max(rect.Width, rect.Height);
                    });

                    var displayChannelFormat = Dispatcher.Invoke(() => DatabaseExplorer.DisplayChannelFormat);
                    var actualWidth = DatabaseExplorer.Dispatcher.Invoke(() => DatabaseExplorer.ActualWidth);
                    using (var img = (DatabaseExplorer.Database as IToolDatabase).GetViewImage(Key, displayChannelFormat, (uint)((actualWidth - 25) / maxSize * View.Size.Width))) {
                        image = img.BitmapSource;
                    }
                }
                return image;
            }
        }

        private Rect BoundingRect(IRegion region) {
            var r = new Rect(region.Outer.First(), new Size());
            foreach (var point in region.Outer) {
                r.Union(point);
            }
            // Each side grows by 5% of the size, so a 100x50 box becomes 110x60.
            r.Inflate(0.05 * r.Width, 0.05 * r.Height);
            return r;
        }

        public List<CroppedBitmap> Clips {
            get {
                if (View == null) {
                    return null;
                }

                var clips = new List<CroppedBitmap>();
                if (Image != null) {
                    DatabaseExplorer.Dispatcher.Invoke(() => {
                        // The pixel ratio and the truncating crop rectangle work the same way as
                        // in MatchViewItem.Clips.
                        var ratio = Image.PixelWidth / View.Size.Width;
                        foreach (var region in Regions) {
                            var r = BoundingRect(region);
                            r.Intersect(new Rect(View.Size));
                            var roi = new System.Windows.Int32Rect((int)(r.X * ratio), (int)(r.Y * ratio), (int)(r.Width * ratio), (int)(r.Height * ratio));
                            if (roi.HasArea) {
                                clips.Add(new CroppedBitmap(Image, roi));
                            }
                        }
                    });
                }
                return clips;
            }
        }
    }
}
