/*
 * Holds one layout region's on-screen rectangle in view pixels and turns drag gestures back into
 * region settings. Initialize and ParametersOnChanged compute Move from the region origin and
 * Right and Bottom from its size, scaling by the view size in percent units. Left and Top stay 0,
 * so Move carries the position. The first drag delta takes a token from Deferrer and edits stay
 * local; the completion methods write size and origin back to the region, convert to fractions in
 * percent mode, and dispose the token.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace BeldeVia.Training.UI.ViewModels
{
    public class LayoutModelRegionViewModel : BeldeVia.UI.ViewModels.ViewModelBase
    {
        bool _IsRenamingSelectedRegion;

        public LayoutModelRegionViewModel(IView view, ILayoutModelRegion region, Func<IDisposable> deferrer) : base(false)
        {
            Initialize(view, region);
            Deferrer = deferrer;
        }

        public void Initialize(IView view, ILayoutModelRegion region)
        {
            View = view;
            Region = region;
            Left = Top = 0;
            UpdateMove();
            UpdateRight();
            UpdateBottom();
            RaiseAllPropertiesChanged();
        }

        void UpdateMove()
        {
            // Pixel units use the origin unchanged; percent units scale it, e.g. origin (0.25,
            // 0.5) on a 400×200 view gives Move (100, 100).
            Move = Region.Units == UnitsMode.Pixel ? new Vector(Region.Origin.X, Region.Origin.Y) : new Vector(Region.Origin.X * View.Size.Width, Region.Origin.Y * View.Size.Height);
        }
        void UpdateRight()
        {
            // With Left at 0, Right equals the pixel width, e.g. a 0.5 percent width on a 400-wide
            // view gives 200.
            Right = Left + (Region.Units == UnitsMode.Pixel ? Region.Size.Width : Region.Size.Width * View.Size.Width);
        }
        void UpdateBottom()
        {
            Bottom = Top + (Region.Units == UnitsMode.Pixel ? Region.Size.Height : Region.Size.Height * View.Size.Height);
        }
        
        
        public void ParametersOnChanged(string name)
        {
            UpdateMove();
            UpdateRight();
            UpdateBottom();
            RaiseAllPropertiesChanged();
        }

        void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(nameof(Left));
            RaisePropertyChanged(nameof(Right));
            RaisePropertyChanged(nameof(Top));
            RaisePropertyChanged(nameof(Bottom));
            RaisePropertyChanged(nameof(Width));
            RaisePropertyChanged(nameof(Height));
            RaisePropertyChanged(nameof(HalfWidth));
            RaisePropertyChanged(nameof(HalfHeight));
            RaisePropertyChanged(nameof(Move));
        }

        public IView View { get; private set; }

        public ILayoutModelRegion Region { get; private set; }

        public Func<IDisposable> Deferrer { get; protected set; }

        private IDisposable DeferrerToken { get; set; }

        public double Left { get; private set; }

        public double Right { get; private set; }

        public double Top { get; private set; }

        public double Bottom { get; private set; }

        public double Width => Right - Left;

        /// <summary>
        /// These are centre coordinates, not half sizes: Left or Top plus half the extent.
        /// </summary>
        public double HalfWidth => Left + Width / 2;

        public double HalfHeight => Top + Height / 2;

        public double Height => Bottom - Top;

        public Vector Move { get; private set; }

        /// <summary>
        /// Returns a scale-only matrix that undoes the pose's scaling. Theta is the rotation read
        /// from the first row; projecting both rows onto it recovers the scale factors sx and sy,
        /// and the result scales by their inverses. A pose scaled by 2 at any angle yields 0.5 on
        /// both axes.
        /// </summary>
        public Matrix InvPose
        {
            get
            {
                var pose = View.Pose;
                var theta = Math.Atan2(pose.M12, pose.M11);
                var cos = Math.Cos(theta);
                var sin = Math.Sin(theta);
                var sy = cos * pose.M22 - sin * pose.M21;
                var sx = cos * pose.M11 + sin * pose.M12;
                var transform = Matrix.Identity;
                transform.Scale(1 / sx, 1 / sy);
                return transform;
            }
        }

        public bool IsRenamingSelectedRegion
        {
            get => _IsRenamingSelectedRegion;
            set => Set(ref _IsRenamingSelectedRegion, value);
        }

        /// <summary>
        /// Drops the deferrer and disposes any token left by an unfinished drag.
        /// </summary>
        public override void Cleanup()
        {
            Deferrer = null;
            DeferrerToken?.Dispose();
            DeferrerToken = null;
        }

        /// <summary>
        /// Resizes from the edges named by the alignments; Center leaves that axis unchanged. Each
        /// size is kept at 2 pixels or more: minX = 2 - Width is the most negative change allowed,
        /// so with Width 10 a right-edge change of -15 is clamped to -8, leaving width 2.
        /// </summary>
        public void ResizeDragDelta(HorizontalAlignment horizontal, VerticalAlignment vertical, Vector change)
        {
            if (DeferrerToken == null) DeferrerToken = Deferrer();

            var minX = 2 - Width;
            var minY = 2 - Height;
            if (horizontal == HorizontalAlignment.Right)
            {
                minX = Math.Max(change.X, minX);
                Right += minX;
            }
            else if (horizontal == HorizontalAlignment.Left)
            {
                // For the left edge the change is capped at Width - 2; Right shrinks and Move
                // shifts by the same amount, so the right edge holds still on screen, e.g. width
                // 10 and change +15 give +8.
                minX = Math.Min(change.X, -minX);
                Right -= minX;
                Move += new Vector(minX, 0);
            }

            if (vertical == VerticalAlignment.Bottom)
            {
                minY = Math.Max(change.Y, minY);
                Bottom += minY;
            }
            else if (vertical == VerticalAlignment.Top)
            {
                minY = Math.Min(change.Y, -minY);
                Bottom -= minY;
                Move += new Vector(0, minY);
            }

            if (horizontal != HorizontalAlignment.Center)
            {
                RaisePropertyChanged(nameof(Left));
                RaisePropertyChanged(nameof(Right));
                RaisePropertyChanged(nameof(Width));
                RaisePropertyChanged(nameof(HalfWidth));
                RaisePropertyChanged(nameof(Move));
            }

            if (vertical != VerticalAlignment.Center)
            {
                RaisePropertyChanged(nameof(Top));
                RaisePropertyChanged(nameof(Bottom));
                RaisePropertyChanged(nameof(Height));
                RaisePropertyChanged(nameof(HalfHeight));
                RaisePropertyChanged(nameof(Move));
            }
        }

        /// <summary>
        /// Stores the dragged size and Move in the region, divided by the view size in percent
        /// mode, e.g. width 200 on a 400-wide view stores 0.5, then ends the deferral.
        /// </summary>
        public void ResizeDragCompleted()
        {
            Size size = new Size(Width, Height);
            Vector move = Move;

            if (Region.Units == UnitsMode.Percent)
            {
                size.Width = size.Width / View.Size.Width;
                size.Height = size.Height / View.Size.Height;
                move.X = move.X / View.Size.Width;
                move.Y = move.Y / View.Size.Height;
            }

            Region.Size = size;
            Region.Origin = new BeldeVia.Point(move.X, move.Y);
            DeferrerToken?.Dispose();
            DeferrerToken = null;
        }

        /// <summary>
        /// Only Move changes during the drag; the region origin is written in MoveDragCompleted.
        /// </summary>
        public void MoveDragDelta(Vector change)
        {
            if (DeferrerToken == null) DeferrerToken = Deferrer();

            Move += change;
            RaisePropertyChanged(nameof(Move));
        }

        public void MoveDragCompleted()
        {
            Vector move = Move;

            if (Region.Units == UnitsMode.Percent)
            {
                move.X = move.X / View.Size.Width;
                move.Y = move.Y / View.Size.Height;
            }

            Region.Origin = new BeldeVia.Point(move.X, move.Y);
            DeferrerToken?.Dispose();
            DeferrerToken = null;
        }
    }
}
