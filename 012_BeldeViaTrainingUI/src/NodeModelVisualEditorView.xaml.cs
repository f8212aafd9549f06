/*
 * Handles mouse input on the node canvas, where a left press either drags or rotates one node. A
 * press on a node installs temporary move and release handlers on that node's canvas. Those
 * handlers remove themselves on the next left release. While the gesture runs, the Transform
 * property holds the current translate or rotate transform, and TransformerFunction exposes it so
 * that points can be mapped through it. Holding Shift snaps the drag to a grid and the rotation to
 * 5 degree steps.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using BeldeVia.Training.UI.ViewModels;
using System.Windows.Media;
using BeldeVia.UI;
using BeldeVia;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for NodeModelVisualEditorView.xaml
    /// </summary>
    public partial class NodeModelVisualEditorView : UserControl
    {
        /// <summary>
        /// Holds the transform of the gesture in progress. Each press resets it to identity.
        /// </summary>
        Transform Transform { get; set; } = Transform.Identity;

        public NodeModelVisualEditorView()
        {
            InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Unselect all nodes
            nodeList.SelectedIndex = -1;
        }

        /// <summary>
        /// Marking the request handled keeps the list's scroll viewer from scrolling to a newly
        /// selected node.
        /// </summary>
        private void ListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Canvas nodeCanvas)
            {
                nodeCanvas.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Converts the Point type in scope to a WPF point, applies the current Transform, and
        /// converts the result back.
        /// </summary>
        public Func<Point, Point> TransformerFunction => input =>
        {
            var p = Transform.Transform(new System.Windows.Point(input.X, input.Y));
            return new Point(p.X, p.Y);
        };

        private void NodeMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var nodeCanvas = sender as Canvas;
            var contentPresenter = nodeCanvas.TemplatedParent as ContentPresenter;
            
            // The transform is reset before the branch runs, so a new gesture never starts from
            // the previous one.
            Transform = Transform.Identity;

            // Capture the mouse until released, even if the cursor moves outside the rectangle.
            nodeCanvas.CaptureMouse();
            // If selecting an item moves mouse capture to the ListBox, the canvas takes capture
            // back so the gesture keeps getting its move and release events.
            nodeCanvas.LostMouseCapture += (o, a) =>
            {
                // Selecting an item puts the mouse in an odd state.  lostmousecapture event fire multiple times
                if (Mouse.Captured is ListBox)
                {
                    nodeCanvas.CaptureMouse();
                }
            };

            // Rotate this node
            if (MouseDragRotates.IsChecked.Value)
            {
                System.Windows.Point mouseDown = e.GetPosition(modelDesign);
                HintMessage.Text = BeldeVia.UI.Properties.Resources.PressShiftToSnapTo5;

                Transform = new RotateTransform();

                MouseEventHandler mouseMoveHandler = (o, a) =>
                {
                    System.Windows.Point mouseMove = a.GetPosition(modelDesign);
                    // The angle is the difference between two Atan2 bearings taken from the origin
                    // of modelDesign. For example, a press at (100,0) and a move to (0,100) give
                    // pi/2, which is 90 degrees.
                    double currentAngle =
                        Math.Atan2(mouseMove.Y, mouseMove.X) - Math.Atan2(mouseDown.Y, mouseDown.X);
                    double angle = currentAngle * 180 / Math.PI;

                    // With Shift held, 47 degrees becomes Math.Round(9.4)*5, which is 45.
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        // round the angle to nearest 5 degrees
                        angle = Math.Round(angle / 5) * 5;
                    }

                    rotateTransform.Angle = angle;
                    Transform = rotateTransform;

                    InfoString.Text = string.Format(BeldeVia.UI.Properties.Resources.RotateBy0F1, angle);
                };

                // The handler is declared as null first so that the lambda can refer to itself
                // when it unsubscribes.
                MouseButtonEventHandler mouseUpHandler = null;
                mouseUpHandler = (o, a) =>
                {
                    nodeCanvas.MouseMove -= mouseMoveHandler;
                    nodeCanvas.PreviewMouseLeftButtonUp -= mouseUpHandler;
                    
                    // Setting the angle back to 0 undoes the on-screen rotation when the button is
                    // released.
                    rotateTransform.Angle = 0;
                    HintMessage.Text = InfoString.Text = null;
                };

                nodeCanvas.MouseMove += mouseMoveHandler;
                nodeCanvas.PreviewMouseLeftButtonUp += mouseUpHandler;
            }
            else // drag this node
            {
                var node = nodeCanvas.DataContext as INode;

                var translateTransform = new TranslateTransform();

                // Only the node's presenter is moved on screen. The node's own Position is never
                // changed here.
                contentPresenter.RenderTransform = translateTransform;
                System.Windows.Point mouseDown = e.GetPosition(modelDesign);

                // The number of decimals is max(0, 2 - log10(sqrt(width*height))), rounded. A
                // 10x10 design gives 1 and a 1000x1000 design gives 0. That number is formatted
                // into the resource text, and the result becomes the format string for InfoString.
                string precisionString = string.Format(BeldeVia.UI.Properties.Resources.Position0F0, Math.Round(Math.Max(0,2-Math.Log10(Math.Sqrt(modelDesign.Width * modelDesign.Height)))));
                
                // The snap step is a tenth of the node's size.
                var gridStep = node.Size / 10;
                HintMessage.Text = string.Format(BeldeVia.UI.Properties.Resources.PressShiftToSnapTo0, gridStep);
        
                Transform = new TranslateTransform();

                MouseEventHandler mouseMoveHandler = (o, a) =>
                   {
                       // The offset is measured from the press point, so it is the total
                       // displacement, not a per-move delta.
                       System.Windows.Vector v = a.GetPosition(modelDesign) - mouseDown;

                       if (Keyboard.Modifiers == ModifierKeys.Shift)
                       {
                           // With Shift held and gridStep 10, an offset of 23 becomes
                           // Math.Round(2.3)*10, which is 20.
                           v.X = Math.Round(v.X / gridStep) * gridStep;
                           v.Y = Math.Round(v.Y / gridStep) * gridStep;
                       }

                       translateTransform.X = v.X;
                       translateTransform.Y = v.Y;
                       Transform = translateTransform;

                       // The shown position is the node's stored position plus the current offset.
                       InfoString.Text = string.Format(precisionString, node.Position.wpf() + v);
                   };

                MouseButtonEventHandler mouseUpHandler = null;
                mouseUpHandler = (o, a) =>
                {
                    nodeCanvas.MouseMove -= mouseMoveHandler;
                    nodeCanvas.PreviewMouseLeftButtonUp -= mouseUpHandler;
                    
                    // On release the presenter snaps back to identity, while the Transform
                    // property keeps the last translation.
                    contentPresenter.RenderTransform = Transform.Identity;
                    HintMessage.Text = InfoString.Text = null;
                };

                nodeCanvas.MouseMove += mouseMoveHandler;
                nodeCanvas.PreviewMouseLeftButtonUp += mouseUpHandler;
            }
        }
    }
}
