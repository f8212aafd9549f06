/*
 * Lets the user drag a node on the design canvas to rotate it or to move it, depending on the
 * MouseDragRotates toggle, with a live readout and a Shift-snapping hint during the drag. A press
 * on a node captures the mouse, resets the shared Transform to identity and attaches move and
 * release handlers to that node's canvas. Each move updates a visual transform and the Transform
 * field, and the release detaches both handlers and clears the texts. TransformerFunction lets
 * outside code map a point through whatever Transform holds when it is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for NodeModelVisualEditorView.xaml
    /// </summary>
    public partial class NodeModelVisualEditorView : UserControl
    {
        /// <summary>
        /// Shared by the drag handlers and TransformerFunction; after a move drag it keeps the last
        /// offset until the next press resets it.
        /// </summary>
        private Transform Transform { get; set; } = Transform.Identity;

        public NodeModelVisualEditorView()
        {
            InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // An index of -1 deselects every node in the list.
            nodeList.SelectedIndex = -1;
        }

        private void ListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled keeps it from bubbling to an enclosing ScrollViewer, so
            // selecting a node does not scroll the view to it.
            e.Handled = true;
        }

        /// <summary>
        /// Ends the capture taken when a node was pressed.
        /// </summary>
        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as Canvas)?.ReleaseMouseCapture();
        }

        /// <summary>
        /// Reads Transform each time it runs, so callers see the drag state at call time rather
        /// than when they fetched the delegate.
        /// </summary>
        public Func<Point, Point> TransformerFunction => input =>
                                                         {
                                                             var p = Transform.Transform(new System.Windows.Point(input.X, input.Y));
                                                             return new Point(p.X, p.Y);
                                                         };

        private void NodeMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var nodeCanvas = sender as Canvas;
            // The node canvas lives in a template; its ContentPresenter is the element that
            // receives the translate render transform.
            var contentPresenter = nodeCanvas.TemplatedParent as ContentPresenter;

            Transform = Transform.Identity;
            nodeCanvas.CaptureMouse();
            // If a ListBox takes capture during the drag, capture goes straight back to the node
            // canvas so moves and the release keep arriving here.
            nodeCanvas.LostMouseCapture += (o, a) =>
                                           {
                                               //Hack to prevent losing mouse capture
                                               if (Mouse.Captured is ListBox)
                                               {
                                                   nodeCanvas.CaptureMouse();
                                               }
                                           };

            if (MouseDragRotates.IsChecked.Value)
            {
                var mouseDown = e.GetPosition(modelDesign);

                HintMessage.Text = Properties.Resources.PressShiftToSnapTo5;

                Transform = new RotateTransform();
                MouseEventHandler mouseMoveHandler = (o, a) =>
                                                     {
                                                         var position = a.GetPosition(modelDesign);
                                                         // Angle in degrees between the press point and the
                                                         // current point, both measured around modelDesign's
                                                         // origin; a press at (10,0) and a move to (0,10)
                                                         // give 90.
                                                         var curAngle = (Math.Atan2(position.Y, position.X) - Math.Atan2(mouseDown.Y, mouseDown.X)) * 180 / Math.PI;
                                                         if (Keyboard.Modifiers == ModifierKeys.Shift)
                                                         {
                                                             // Shift rounds to the nearest multiple of 5, so 47.3
                                                             // becomes 45.
                                                             curAngle = Math.Round(curAngle / 5) * 5;
                                                         }

                                                         // This is the element's named rotateTransform, not
                                                         // the RotateTransform created above, which Transform
                                                         // refers to only until the first move.
                                                         rotateTransform.Angle = curAngle;
                                                         Transform = rotateTransform;

                                                         InfoString.Text = string.Format(Properties.Resources.RotateBy0F1, curAngle);
                                                     };

                MouseButtonEventHandler mouseUpHandler = null;
                // Declared as null first so the lambda can unsubscribe itself.
                mouseUpHandler = (o, a) =>
                                 {
                                     nodeCanvas.MouseMove -= mouseMoveHandler;
                                     nodeCanvas.PreviewMouseLeftButtonUp -= mouseUpHandler;

                                     // Resetting the angle puts the node back; after any move
                                     // Transform refers to this same object, so it also becomes a
                                     // zero rotation.
                                     rotateTransform.Angle = 0;

                                     InfoString.Text = HintMessage.Text = null;
                                 };

                nodeCanvas.MouseMove += mouseMoveHandler;
                nodeCanvas.PreviewMouseLeftButtonUp += mouseUpHandler;
            }
            else
            {
                var node = nodeCanvas.DataContext as INode;
                var translateTransform = new TranslateTransform();
                contentPresenter.RenderTransform = translateTransform;
                var mouseDown = e.GetPosition(modelDesign);

                // The number of decimals in the position readout falls as the design area grows:
                // 10 by 10 gives 2 - log10(10) = 1, 100 by 100 gives 0, and larger areas are
                // clamped to 0.
                var numDecimals = Math.Max(0, 2 - Math.Log10(Math.Sqrt(modelDesign.Width * modelDesign.Height)));
                var format = string.Format(Properties.Resources.Position0F0, Math.Round(numDecimals));

                // The snapping grid is a tenth of the node size, so Size 20 gives steps of 2.
                var gridStep = node.Size / 10;
                HintMessage.Text = string.Format(Properties.Resources.PressShiftToSnapTo0, gridStep);

                Transform = new TranslateTransform();
                MouseEventHandler mouseMoveHandler = (o, a) =>
                                                     {
                                                         var move = a.GetPosition(modelDesign) - mouseDown;
                                                         if (Keyboard.Modifiers == ModifierKeys.Shift)
                                                         {
                                                             // With a step of 2, an offset of 4.7 rounds 2.35 to
                                                             // 2 and snaps to 4.
                                                             move.X = Math.Round(move.X / gridStep) * gridStep;
                                                             move.Y = Math.Round(move.Y / gridStep) * gridStep;
                                                         }

                                                         translateTransform.X = move.X;
                                                         translateTransform.Y = move.Y;
                                                         Transform = translateTransform;

                                                         // Shows the node's stored position plus the current
                                                         // offset; the node's Position itself is not changed
                                                         // here.
                                                         InfoString.Text = string.Format(format, node.Position.wpf() + move);
                                                     };

                MouseButtonEventHandler mouseUpHandler = null;
                mouseUpHandler = (o, a) =>
                                 {
                                     nodeCanvas.MouseMove -= mouseMoveHandler;
                                     nodeCanvas.PreviewMouseLeftButtonUp -= mouseUpHandler;

                                     // Removes the visual offset, while Transform keeps the last
                                     // translation for readers of TransformerFunction.
                                     contentPresenter.RenderTransform = Transform.Identity;

                                     InfoString.Text = HintMessage.Text = null;
                                 };

                nodeCanvas.MouseMove += mouseMoveHandler;
                nodeCanvas.PreviewMouseLeftButtonUp += mouseUpHandler;
            }
        }
    }
}
