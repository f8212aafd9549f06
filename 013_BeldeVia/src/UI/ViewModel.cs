/*
 * Base view model for a single view. The factory picks a specialised subclass by testing the
 * view's interface in a fixed order. Setting View calls the virtual Update before raising change
 * notifications, so subclasses refresh their derived state first. Mask images are converted once
 * per image and shared through a weak static cache. Pose helpers derive a relative pose and a
 * scale-only inverse from the view's matrices.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Interactivity;
using System.ComponentModel;
using BeldeVia.Training;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace BeldeVia.UI
{
    public class ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Entries live only as long as their IImage key, so masks of discarded images are released
        /// without explicit eviction.
        /// </summary>
        static ConditionalWeakTable<IImage, BitmapSource> maskCache = new ConditionalWeakTable<IImage, BitmapSource>();
        IView view;
        Rect selectionRectangle;

        public static ViewModel Create(IView view, DrawingContext context = null)
        {
            // Checks run red, blue, then green; a view implementing several interfaces gets the
            // first match. Anything else falls back to this base class.
            var redView = view as IRedView;
            if (redView != null) return new RedViewModel(context) { View = redView };

            var blueView = view as IBlueView;
            if (blueView != null) return new BlueViewModel(context) { View = blueView };

            var greenView = view as IGreenView;
            if (greenView != null) return new GreenViewModel(context) { View = greenView };

            return new ViewModel(context) { View = view };
        }

        internal ViewModel(DrawingContext context)
        {
            this.Context = context;
        }

        public virtual void Update()
        {
        }

        public virtual void Accept()
        {
            Context.Tool.Database.AcceptViews(Context.ViewKey.ToFilterString());
        }

        #region Member

        public ImageSource MaskImage
        {
            get
            {
                if (View.HasMask)
                    return maskCache.GetValue(View.Mask, (img) =>
                    {
                        var res = MarkingOverlay.ToOpacityMask(img.BitmapSource);
                        // Frozen bitmaps are read-only and can be shared across threads, which
                        // suits a static cache.
                        res.Freeze();
                        return res;
                    });

                return null;
            }
        }

        public Matrix RelPose
        {
            get
            {
                // Matrix is a value type, so inverting this copy leaves View.RefPose unchanged.
                // The result is the pose expressed relative to the reference pose.
                var refPose = View.RefPose;
                refPose.Invert();
                return Matrix.Multiply(View.Pose, refPose);
            }
        }

        public Matrix InvPose
        {
            get
            {
                var pose = View.Pose;
                // The rotation is read from the first row. zx and zy are the scale factors left
                // after undoing it. For a pose that rotates by θ and scales by 2, both come out as
                // 2, and the result scales by 0.5 in each direction. Rotation and translation are
                // dropped.
                double angle = Math.Atan2(pose.M12, pose.M11);
                double c = Math.Cos(angle);
                double s = Math.Sin(angle);

                double zx = c * pose.M22 - s * pose.M21;
                double zy = c * pose.M11 + s * pose.M12;
                var poseInv = Matrix.Identity;
                poseInv.Scale(1 / zy, 1 / zx);

                return poseInv;
            }
        }

        public IView View
        {
            get { return view; }
            set
            {
                view = value;
                // Update runs before the notifications, so bindings that react to View already see
                // refreshed subclass state.
                Update();
                RaisePropertyChanged("View");
                RaisePropertyChanged("IsLabeled");
                RaisePropertyChanged("LabeledView");
                RaisePropertyChanged("MaskImage");
            }
        }

        /// <summary>
        /// A view counts as labeled only if it implements ILabeledView.
        /// </summary>
        public bool IsLabeled { get { return view is ILabeledView; } }
        #endregion

        public DrawingContext Context { get; set; }

        public Rect SelectionRectangle
        {
            get
            {
                return this.selectionRectangle;
            }
            set
            {
                this.selectionRectangle = value;
                this.RaisePropertyChanged("SelectionRectangle");
            }
        }

        #region INotifyPropertyChanged members

        protected void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

    }
}
