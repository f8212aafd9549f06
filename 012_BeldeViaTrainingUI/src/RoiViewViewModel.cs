/*
 * Holds the on-screen rectangle of a tool's region of interest and turns drags on it into changes
 * of that region's parameters. While a drag runs, only view-side state changes: the edges Left,
 * Top, Right and Bottom for resizing, the Move vector for moving, and the Rotate angle for
 * rotating, each announced through RaisePropertyChanged so the preview follows. Each
 * *DragCompleted method then writes the result into the manual or the blue region's Size, Offset
 * or Angle. When the region uses percent units, pixels are divided by a scale built from the view
 * size. Rotation needs RotateDragStarted first, because it stores the start angle that later
 * deltas are measured from.
 */
namespace BeldeVia.Training.UI
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using BeldeVia.UI.ViewModels;

    public sealed class RoiViewViewModel : ViewOverlayViewModel
    {
        /// <summary>
        /// Pointer angle, in radians, around the rectangle centre when the rotate drag began.
        /// </summary>
        private double startAngle;

        /// <summary>
        /// Bottom edge in view pixels; the constructor starts it at the view height, so Height
        /// first equals the full view.
        /// </summary>
        public double Bottom
        {
            get; private set;
        }

        /// <summary>
        /// True for a manual region whose mode is not FullImage and for any blue region; CanResize
        /// and CanRotate apply the same test.
        /// </summary>
        public bool CanMove
        {
            get
            {
                var manualRoi = Tool.RegionOfInterest as IManualRegionOfInterest;
                return (manualRoi != null && manualRoi.Parameters.Mode != ManualRegionOfInterestMode.FullImage)
                    || Tool.RegionOfInterest is IBlueRegionOfInterest;
            }
        }

        public bool CanResize
        {
            get
            {
                var manualRoi = Tool.RegionOfInterest as IManualRegionOfInterest;
                return (manualRoi != null && manualRoi.Parameters.Mode != ManualRegionOfInterestMode.FullImage)
                    || Tool.RegionOfInterest is IBlueRegionOfInterest;
            }
        }

        public bool CanRotate
        {
            get
            {
                var manualRoi = Tool.RegionOfInterest as IManualRegionOfInterest;
                return (manualRoi != null && manualRoi.Parameters.Mode != ManualRegionOfInterestMode.FullImage)
                    || Tool.RegionOfInterest is IBlueRegionOfInterest;
            }
        }

        /// <summary>
        /// Vertical centre coordinate rather than half of Height: Top 10 and Bottom 50 give 30.
        /// </summary>
        public double HalfHeight
        {
            get { return Top + Height / 2; }
        }

        public double HalfWidth
        {
            get { return Left + Width / 2; }
        }

        public double Height
        {
            get { return Bottom - Top; }
        }

        public double Left
        {
            get; private set;
        }

        /// <summary>
        /// Sum of every change MoveDragDelta has accepted.
        /// </summary>
        public Vector Move
        {
            get; private set;
        }

        public double Right
        {
            get; private set;
        }

        /// <summary>
        /// Current rotate-drag angle in degrees, relative to startAngle.
        /// </summary>
        public double Rotate
        {
            get; private set;
        }

        public double Top
        {
            get; private set;
        }

        public double Width
        {
            get { return Right - Left; }
        }

        /// <summary>
        /// View.Size is read only after Initialize(view) has run, to set the edges to the full
        /// view.
        /// </summary>
        public RoiViewViewModel(BeldeVia.Training.ITool tool, BeldeVia.IView view, BeldeVia.UI.IDrawingContext context) : base(null, tool, context)
        {
            Initialize(view);
            Move = new Vector(0, 0);
            Rotate = 0;
            Left = Top = 0;
            Bottom = View.Size.Height;
            Right = View.Size.Width;
        }

        /// <summary>
        /// Converts the accumulated Move into region units and adds it to Offset. Manual percent
        /// example: view width 1000, SplittingGrid width 2 and Size width 4 give a scale of 500, so
        /// a 50 px move adds 0.1.
        /// </summary>
        public void MoveDragCompleted()
        {
            if (!CanMove)
            {
                return;
            }

            var offset = Move.raltefen();
            var roi = Tool.RegionOfInterest;

            var manualRoi = roi as IManualRegionOfInterest;
            if (manualRoi != null)
            {
                var manualParameters = manualRoi.Parameters;
                if (manualParameters.Units == UnitsMode.Percent)
                {
                    var manualScale = View.Size;
                    manualScale.Width *= manualParameters.SplittingGrid.Width / manualParameters.Size.Width;
                    manualScale.Height *= manualParameters.SplittingGrid.Height / manualParameters.Size.Height;
                    offset.X /= manualScale.Width;
                    offset.Y /= manualScale.Height;
                }

                manualParameters.Offset += offset;
                return;
            }

            var blueRoi = roi as IBlueRegionOfInterest;
            if (blueRoi != null)
            {
                var blueParameters = blueRoi.Parameters;
                // Blue percent example: view width 1000 and Size width 50 give a scale of 20, so a
                // 40 px move adds 2.
                if (blueParameters.Units == UnitsMode.Percent)
                {
                    var blueScale = View.Size;
                    blueScale.Width /= blueParameters.Size.Width;
                    blueScale.Height /= blueParameters.Size.Height;
                    offset.X /= blueScale.Width;
                    offset.Y /= blueScale.Height;
                }

                blueParameters.Offset += offset;
                return;
            }

            throw new NotSupportedException("cannot move this type of ROI");
        }

        public void MoveDragDelta(Vector change)
        {
            if (!CanMove)
            {
                return;
            }

            // Each drag change is added to the running total, and the Move notification lets the
            // preview follow the drag.
            Move += change;
            RaisePropertyChanged("Move");
        }

        /// <summary>
        /// Takes the current rectangle, whose Left and Top are added to the existing Offset, and
        /// converts it to region units. CanResize is not checked here. A region that is neither
        /// manual nor blue throws InvalidOperationException.
        /// </summary>
        public void ResizeDragCompleted()
        {
            var size = new BeldeVia.Size(Width, Height);
            var offset = new BeldeVia.Vector(Left, Top);
            var roi = Tool.RegionOfInterest;

            var manualRoi = roi as IManualRegionOfInterest;
            if (manualRoi != null)
            {
                var manualParameters = manualRoi.Parameters;
                // For a manual region the size is multiplied by SplittingGrid before any percent
                // conversion.
                size.Width *= manualParameters.SplittingGrid.Width;
                size.Height *= manualParameters.SplittingGrid.Height;
                if (manualParameters.Units == UnitsMode.Percent)
                {
                    var manualScale = View.Size;
                    manualScale.Width *= manualParameters.SplittingGrid.Width / manualParameters.Size.Width;
                    manualScale.Height *= manualParameters.SplittingGrid.Height / manualParameters.Size.Height;
                    size.Width /= manualScale.Width;
                    size.Height /= manualScale.Height;
                    offset.X /= manualScale.Width;
                    offset.Y /= manualScale.Height;
                }

                manualParameters.Size = size;
                manualParameters.Offset += offset;
                return;
            }

            var blueRoi = roi as IBlueRegionOfInterest;
            if (blueRoi == null)
            {
                throw new BeldeVia.InvalidOperationException(BeldeVia.UI.Properties.Resources.CannotResizeThisTypeOfROI);
            }

            var blueParameters = blueRoi.Parameters;
            if (blueParameters.Units == UnitsMode.Percent)
            {
                var blueScale = View.Size;
                blueScale.Width /= blueParameters.Size.Width;
                blueScale.Height /= blueParameters.Size.Height;
                size.Width /= blueScale.Width;
                size.Height /= blueScale.Height;
                offset.X /= blueScale.Width;
                offset.Y /= blueScale.Height;
            }

            blueParameters.Size = size;
            // A centred blue region gets its new size only; its offset is left as it was.
            if (!blueParameters.Centered)
            {
                blueParameters.Offset += offset;
            }
        }

        /// <summary>
        /// Centred mode applies when the blue region is Centered or Control is the only modifier
        /// held; it moves the opposite edge by the same amount, so the size changes by twice the
        /// drag. deltaX and deltaY first hold the largest shrink that still leaves a size of 2. For
        /// example, with Width 10 the right edge can move by at most -8, or by -4 in centred mode,
        /// where both edges move.
        /// </summary>
        public void ResizeDragDelta(HorizontalAlignment horizontal, VerticalAlignment vertical, Vector change)
        {
            var blueRoi = Tool.RegionOfInterest as IBlueRegionOfInterest;
            bool centered = (blueRoi != null && blueRoi.Parameters.Centered) || Keyboard.Modifiers == ModifierKeys.Control;
            double deltaX = (2 - Width) / (centered ? 2 : 1);
            double deltaY = (2 - Height) / (centered ? 2 : 1);

            if (horizontal == HorizontalAlignment.Right)
            {
                deltaX = Math.Max(change.X, deltaX);
                Right += deltaX;
                if (centered)
                {
                    Left -= deltaX;
                }
            }
            else if (horizontal == HorizontalAlignment.Left)
            {
                // A left or top edge moves the other way, so the limit flips sign: with Width 10,
                // Left can move right by at most 8.
                deltaX = Math.Min(change.X, -deltaX);
                Left += deltaX;
                if (centered)
                {
                    Right -= deltaX;
                }
            }

            if (vertical == VerticalAlignment.Bottom)
            {
                deltaY = Math.Max(change.Y, deltaY);
                Bottom += deltaY;
                if (centered)
                {
                    Top -= deltaY;
                }
            }
            else if (vertical == VerticalAlignment.Top)
            {
                deltaY = Math.Min(change.Y, -deltaY);
                Top += deltaY;
                if (centered)
                {
                    Bottom -= deltaY;
                }
            }

            // Center alignment means that axis did not change, so its notifications are skipped.
            if (horizontal != HorizontalAlignment.Center)
            {
                RaisePropertyChanged("Left");
                RaisePropertyChanged("Right");
                RaisePropertyChanged("Width");
                RaisePropertyChanged("HalfWidth");
            }

            if (vertical != VerticalAlignment.Center)
            {
                RaisePropertyChanged("Top");
                RaisePropertyChanged("Bottom");
                RaisePropertyChanged("Height");
                RaisePropertyChanged("HalfHeight");
            }
        }

        /// <summary>
        /// Adds the drag angle, converted from degrees to radians, to Angle. It then rotates a copy
        /// of RelPose by the drag angle about the rectangle centre, rotates it back about the
        /// origin by the full new angle, and stores its translation as the new Offset. Manual
        /// percent offsets are divided by view size over Size and multiplied by Scale.
        /// </summary>
        public void RotateDragCompleted()
        {
            var roi = Tool.RegionOfInterest;

            var manualRoi = roi as IManualRegionOfInterest;
            if (manualRoi != null)
            {
                var manualParameters = manualRoi.Parameters;
                manualParameters.Angle += Rotate * Math.PI / 180;
                Matrix manualPose = RelPose;
                manualPose.RotateAtPrepend(Rotate, HalfWidth, HalfHeight);
                manualPose.Rotate(-manualParameters.Angle * 180 / Math.PI);
                if (manualParameters.Units == UnitsMode.Percent)
                {
                    var manualScale = View.Size;
                    manualScale.Width /= manualParameters.Size.Width;
                    manualScale.Height /= manualParameters.Size.Height;
                    manualParameters.Offset = new BeldeVia.Point(
                        manualPose.OffsetX / manualScale.Width * manualParameters.Scale.Width,
                        manualPose.OffsetY / manualScale.Height * manualParameters.Scale.Height);
                    return;
                }

                manualParameters.Offset = new BeldeVia.Point(manualPose.OffsetX, manualPose.OffsetY);
                return;
            }

            var blueRoi = roi as IBlueRegionOfInterest;
            if (blueRoi != null)
            {
                var blueParameters = blueRoi.Parameters;
                blueParameters.Angle += Rotate * Math.PI / 180;
                Matrix bluePose = RelPose;
                bluePose.RotateAtPrepend(Rotate, HalfWidth, HalfHeight);
                bluePose.Rotate(-blueParameters.Angle * 180 / Math.PI);
                // For a centred blue region the centre coordinates are added to the pose before
                // its translation is read.
                if (blueParameters.Centered)
                {
                    bluePose.Translate(HalfWidth, HalfHeight);
                }

                if (blueParameters.Units == UnitsMode.Percent)
                {
                    var blueScale = View.Size;
                    blueScale.Width /= blueParameters.Size.Width;
                    blueScale.Height /= blueParameters.Size.Height;
                    blueParameters.Offset = new BeldeVia.Point(bluePose.OffsetX / blueScale.Width, bluePose.OffsetY / blueScale.Height);
                    return;
                }

                blueParameters.Offset = new BeldeVia.Point(bluePose.OffsetX, bluePose.OffsetY);
                return;
            }

            throw new NotSupportedException("cannot rotate this type of ROI");
        }

        /// <summary>
        /// Measures the pointer's angle around the rectangle centre, mapped into canvas space
        /// through RelPose, against startAngle. Shift alone snaps to 5 degrees, so 37.4 becomes
        /// Round(7.48) × 5 = 35.
        /// </summary>
        public void RotateDragDelta(Point point)
        {
            point -= (Vector)RelPose.Transform(new Point(HalfWidth, HalfHeight));
            double angle = (Math.Atan2(point.Y, point.X) - startAngle) * 180 / Math.PI;
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                angle = Math.Round(angle / 5) * 5;
            }

            Rotate = angle;
            RaisePropertyChanged("Rotate");
        }

        /// <summary>
        /// Must run before RotateDragDelta, which measures from the angle stored here.
        /// </summary>
        public void RotateDragStarted(Point point)
        {
            point -= (Vector)RelPose.Transform(new Point(HalfWidth, HalfHeight));
            startAngle = Math.Atan2(point.Y, point.X);
        }
    }
}
