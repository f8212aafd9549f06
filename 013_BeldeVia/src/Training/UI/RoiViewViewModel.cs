/*
 * View model behind an overlay for resizing, moving and rotating the current tool's region of
 * interest. During a drag only local preview state changes: the four edges for resizing, Move for
 * translation and Rotate in degrees, each raising change notifications for bindings. The matching
 * completion method then converts that preview into the ROI's units and writes it to a manual or a
 * "blue" ROI, while any other ROI type throws. The edges start out covering the whole view.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;

namespace BeldeVia.Training.UI
{
    public class RoiViewViewModel : BeldeVia.UI.ViewModels.ViewOverlayViewModel
    {
        /// <summary>
        /// Pointer angle in radians around the ROI centre when rotation began; set by
        /// RotateDragStarted and subtracted in RotateDragDelta.
        /// </summary>
        private double startAngle;

        /// <summary>
        /// Passes null to the base and keeps the view locally; the initial edges come from the view
        /// size, so the overlay starts out filling the view.
        /// </summary>
        public RoiViewViewModel(IView view, IDrawingContext context)
            : base(null, context)
        {
            View = view;
            Move = new System.Windows.Vector(0, 0);
            Rotate = 0;

            Left = Top = 0;
            Bottom = View.Size.Height;
            Right = View.Size.Width;
        }

        public ITool Tool { get { return Context.Tool; } }

        public double Left { get; private set; }

        public double Right { get; private set; }

        public double Top { get; private set; }

        public double Bottom { get; private set; }

        public double Width { get { return Right - Left; } }

        /// <summary>
        /// This is the x coordinate of the centre, not half the width: Left 10 and Right 30 give
        /// 20; HalfHeight works the same way vertically.
        /// </summary>
        public double HalfWidth { get { return Left + Width / 2; } }

        public double HalfHeight { get { return Top + Height / 2; } }

        public double Height { get { return Bottom - Top; } }

        public System.Windows.Vector Move { get; private set; }

        public double Rotate { get; private set; }

        /// <summary>
        /// Moves the dragged edges by the drag delta but clamps each one so that width and height
        /// never fall below 2. In centred mode (a centred blue ROI or Ctrl held) the opposite edge
        /// moves the other way by the same amount, so each edge may shrink by only half as much.
        /// Example: Width 10, right handle, change.X -20: the limit is -8, so Right moves by -8 and
        /// Width becomes 2; centred, the limit is -4 on each side.
        /// </summary>
        public void ResizeDragDelta(HorizontalAlignment horizontal, VerticalAlignment vertical, System.Windows.Vector change)
        {
            var roi = Tool.RegionOfInterest;
            var centered = (roi is IBlueRegionOfInterest && (roi as IBlueRegionOfInterest).Centered) || (Keyboard.Modifiers == ModifierKeys.Control);
            var changeXMinWidth = (2.0 - Width) / (centered ? 2 : 1);
            var changeYMinHeight = (2.0 - Height) / (centered ? 2 : 1);

            if (horizontal == HorizontalAlignment.Right)
            {
                changeXMinWidth = Math.Max(change.X, changeXMinWidth);
                Right += changeXMinWidth;
                if (centered)
                {
                    Left -= changeXMinWidth;
                }
            }
            else if (horizontal == HorizontalAlignment.Left)
            {
                // The limit is mirrored for the left edge: with Width 10, Left can rise by at most
                // 8.
                changeXMinWidth = Math.Min(change.X, -changeXMinWidth);
                Left += changeXMinWidth;
                if (centered)
                {
                    Right -= changeXMinWidth;
                }
            }

            if (vertical == VerticalAlignment.Bottom)
            {
                changeYMinHeight = Math.Max(change.Y, changeYMinHeight);
                Bottom += changeYMinHeight;
                if (centered)
                {
                    Top -= changeYMinHeight;
                }
            }
            else if (vertical == VerticalAlignment.Top)
            {
                changeYMinHeight = Math.Min(change.Y, -changeYMinHeight);
                Top += changeYMinHeight;
                if (centered)
                {
                    Bottom -= changeYMinHeight;
                }
            }

            // Width and the centre values are derived, so they are raised with the edges; an axis
            // whose alignment is Center was not dragged and raises nothing.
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
        /// Writes the previewed size and top-left position into the ROI. A manual ROI first
        /// multiplies the size by its splitting grid; in SplittingGridFactor units, size and
        /// position are divided by the view size per grid cell times the ROI scale. The position is
        /// added to the offset because the preview edges start at 0. A centred blue ROI keeps its
        /// offset.
        /// </summary>
        public void ResizeDragCompleted()
        {
            var size = new Size(Width, Height);
            var pos = new Vector(Left, Top);
            var tool = Tool;
            var roi = tool.RegionOfInterest;
            if (roi is IManualRegionOfInterest)
            {
                var rrect = roi as IManualRegionOfInterest;
                size.Width *= rrect.SplittingGrid.Width;
                size.Height *= rrect.SplittingGrid.Height;
                if (rrect.Units == UnitsMode.SplittingGridFactor)
                {
                    var g = View.Size;
                    g.Width *= rrect.SplittingGrid.Width / rrect.Size.Width;
                    g.Height *= rrect.SplittingGrid.Height / rrect.Size.Height;

                    size.Width /= g.Width * rrect.Scale.Width;
                    size.Height /= g.Height * rrect.Scale.Height;
                    pos.X /= g.Width * rrect.Scale.Width;
                    pos.Y /= g.Height * rrect.Scale.Height;
                }
                rrect.Size = size;
                rrect.Offset += pos;
            }
            else if (roi is IBlueRegionOfInterest)
            {
                var brect = roi as IBlueRegionOfInterest;
                if (brect.Units == UnitsMode.SplittingGridFactor)
                {
                    var g = View.Size;
                    g.Width /= brect.Size.Width;
                    g.Height /= brect.Size.Height;
                    size.Width /= g.Width * brect.Scale;
                    size.Height /= g.Height * brect.Scale;
                    pos.X /= g.Width * brect.Scale;
                    pos.Y /= g.Height * brect.Scale;
                }

                brect.Size = size;
                if (!brect.Centered)
                {
                    brect.Offset += pos;
                }
            }
            else
            {
                // Any ROI that is neither manual nor blue cannot be resized.
                throw new InvalidOperationException(Properties.Resources.CannotResizeThisTypeOfROI);
            }
        }

        /// <summary>
        /// Adds each delta to Move, so Move holds the total translation since the drag started;
        /// nothing happens when the ROI cannot be moved.
        /// </summary>
        public void MoveDragDelta(System.Windows.Vector change)
        {
            if (!CanMove)
                return;

            Move += change;
            RaisePropertyChanged("Move");
        }

        public void MoveDragCompleted()
        {
            if (!CanMove)
                return;

            var change = Move.raltefen();

            var roi = Tool.RegionOfInterest;

            if (roi is IManualRegionOfInterest)
            {
                var rrect = roi as IManualRegionOfInterest;

                // Same per-cell unit conversion as in ResizeDragCompleted, applied to the
                // accumulated translation.
                if (rrect.Units == UnitsMode.SplittingGridFactor)
                {
                    var g = View.Size;
                    g.Width *= rrect.SplittingGrid.Width / rrect.Size.Width;
                    g.Height *= rrect.SplittingGrid.Height / rrect.Size.Height;

                    change.X /= g.Width * rrect.Scale.Width;
                    change.Y /= g.Height * rrect.Scale.Height;
                }

                rrect.Offset += change;
            }
            else if (roi is IBlueRegionOfInterest)
            {
                var brect = roi as IBlueRegionOfInterest;

                if (brect.Units == UnitsMode.SplittingGridFactor)
                {
                    var g = View.Size;
                    g.Width /= brect.Size.Width;
                    g.Height /= brect.Size.Height;

                    change.X /= g.Width * brect.Scale;
                    change.Y /= g.Height * brect.Scale;
                }

                brect.Offset += change;
            }
            else
            {
                throw new System.NotSupportedException("cannot move this type of ROI");
            }
        }

        /// <summary>
        /// Takes the pointer relative to the ROI centre mapped through RelPose; Atan2 gives the
        /// angle in radians between -π and π.
        /// </summary>
        public void RotateDragStarted(System.Windows.Point point)
        {
            point -= (System.Windows.Vector)RelPose.Transform(new System.Windows.Point(HalfWidth, HalfHeight));
            startAngle = Math.Atan2(point.Y, point.X);
        }

        public void RotateDragDelta(System.Windows.Point point)
        {
            point -= (System.Windows.Vector)RelPose.Transform(new System.Windows.Point(HalfWidth, HalfHeight));
            // The radian difference is turned into degrees; Shift snaps it to multiples of 5, so
            // 37.4 becomes 35.
            var angle = (Math.Atan2(point.Y, point.X) - startAngle) / 2 / Math.PI * 360;

            if (Keyboard.Modifiers == ModifierKeys.Shift)
                angle = Math.Round(angle / 5) * 5;

            Rotate = angle;
            RaisePropertyChanged("Rotate");
        }

        /// <summary>
        /// Adds the previewed degrees to the ROI angle in radians (90 becomes π/2), then rotates a
        /// copy of RelPose about the centre and by the negated new angle; the offset of that matrix
        /// becomes the new origin, converted to grid units when needed.
        /// </summary>
        public void RotateDragCompleted()
        {
            var roi = Tool.RegionOfInterest;

            if (roi is IManualRegionOfInterest)
            {
                var rrect = roi as IManualRegionOfInterest;

                rrect.Angle += Rotate / 360 * 2 * Math.PI;

                // move also the origin of the rotation (normal case: the top left corner)
                var matrix = RelPose;
                matrix.RotateAtPrepend(Rotate, HalfWidth, HalfHeight);
                matrix.Rotate(-rrect.Angle / 2 / Math.PI * 360);

                if (rrect.Units == UnitsMode.SplittingGridFactor)
                {
                    var g = View.Size;
                    g.Width /= rrect.Size.Width;
                    g.Height /= rrect.Size.Height;

                    rrect.Offset = new Point(matrix.OffsetX / (g.Width * rrect.Scale.Width), matrix.OffsetY / (g.Height * rrect.Scale.Height));
                }
                else
                {
                    rrect.Offset = new Point(matrix.OffsetX, matrix.OffsetY);
                }
            }
            else if (roi is IBlueRegionOfInterest)
            {
                var brect = roi as IBlueRegionOfInterest;
                brect.Angle += Rotate / 360 * 2 * Math.PI;

                // move also the origin of the rotation (normal case: the top left corner)
                var matrix = RelPose;
                matrix.RotateAtPrepend(Rotate, HalfWidth, HalfHeight);
                matrix.Rotate(-brect.Angle / 2 / Math.PI * 360);
                // For a centred blue ROI the centre coordinates are added to the resulting offset.
                if (brect.Centered)
                {
                    matrix.Translate(HalfWidth, HalfHeight);
                }

                if (brect.Units == UnitsMode.SplittingGridFactor)
                {
                    var g = View.Size;
                    g.Width /= brect.Size.Width;
                    g.Height /= brect.Size.Height;

                    brect.Offset = new Point(matrix.OffsetX / g.Width, matrix.OffsetY / g.Height);
                }
                else
                {
                    brect.Offset = new Point(matrix.OffsetX, matrix.OffsetY);
                }
            }
            else
            {
                throw new System.NotSupportedException("cannot rotate this type of ROI");
            }
        }

        /// <summary>
        /// All three capability flags share one rule: a manual ROI whose mode is not NoChange, or
        /// any blue ROI; anything else, including no ROI, gives false.
        /// </summary>
        public bool CanResize
        {
            get
            {
                var rrect = Tool.RegionOfInterest as IManualRegionOfInterest;
                return (rrect != null && rrect.Mode != ManualRegionOfInterestMode.NoChange) || (Tool.RegionOfInterest is IBlueRegionOfInterest);
            }
        }

        public bool CanMove
        {
            get
            {
                var rrect = Tool.RegionOfInterest as IManualRegionOfInterest;
                return (rrect != null && rrect.Mode != ManualRegionOfInterestMode.NoChange) || (Tool.RegionOfInterest is IBlueRegionOfInterest);
            }
        }

        public bool CanRotate
        {
            get
            {
                var rrect = Tool.RegionOfInterest as IManualRegionOfInterest;
                return (rrect != null && rrect.Mode != ManualRegionOfInterestMode.NoChange) || (Tool.RegionOfInterest is IBlueRegionOfInterest);
            }
        }
    }
}
