/*
 * Code-behind for a WPF overlay on one view that lets the user add features by clicking, rename
 * them by typing, drag them, and resize or rotate them with handles, writing each edit into the
 * tool's database. Every mouse gesture works the same way: the press handler attaches temporary
 * move and release handlers, and the release handler removes them again. Database edits call
 * SetFeature inside a DeferChangedSignal scope, then call Update with the view's filter string,
 * and any BeldeVia.Exception is shown as a warning box. ViewModel is read from DataContext on
 * every access, and several last-used values on it (name, angle, size, right-click position) carry
 * over between gestures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for BlueViewControl.xaml
    /// </summary>
    public partial class BlueViewControl
    {
        /// <summary>
        /// PreviewMouseRightButtonDown is a tunnelling event, so the right-click position is stored
        /// on the view model before child elements can handle the click.
        /// </summary>
        public BlueViewControl()
        {
            this.InitializeComponent();
            this.PreviewMouseRightButtonDown += (sender, args) =>
            {
                this.ViewModel.LastRightClickedPositionInView = args.GetPosition(this).raltefen();
            };
        }

        /// <summary>
        /// All three properties resolve to null when DataContext does not implement
        /// IBlueViewOverlayViewModel; Tool is also null when the view model's tool is not an
        /// IBlueTool.
        /// </summary>
        public IBlueViewOverlayViewModel ViewModel => this.DataContext as IBlueViewOverlayViewModel;
        public IBlueTool Tool => this.ViewModel?.Tool as IBlueTool;
        public ViewKey ViewKey => this.ViewModel?.ViewKey;
        
        private void ListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // This prevents the list box from scrolling the whole window.
            e.Handled = true;
        }

        /// <summary>
        /// Adds a feature only on a plain click: a Shift-only press is ignored, and any mouse move
        /// between press and release sets cancel, so a drag never creates a feature.
        /// </summary>
        private void BlueViewControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var view = (Grid)sender;
            if (this.Tool == null)
                return;


            var mouseDown = e.GetPosition(view);
            if (Keyboard.Modifiers == ModifierKeys.Shift)
                return;


            var cancel = false;
            MouseEventHandler mouseMove = (o2, a2) => { cancel = true; };
            MouseButtonEventHandler mouseUp = null;
            
            // mouseUp is declared as null first so the lambda can refer to itself and unsubscribe
            // both handlers on the first release; later releases then do nothing.
            mouseUp = (o2, a2) =>
            {
                view.MouseMove -= mouseMove;
                view.MouseLeftButtonUp -= mouseUp;
               
                if (cancel)
                    return;


                var db = this.Tool.Database;
                // The using scope surrounds the optional accept, the SetFeature and the Update, so
                // the deferral ends even on the Cancel return or after a caught exception.
                using (db.DeferChangedSignal())
                {
                    try
                    {
                        // On an unlabeled view that already has features, Yes accepts the view and
                        // clears the pending selection, No adds the feature without accepting, and
                        // Cancel adds nothing; otherwise the index equal to the current
                        // LabeledFeatures count is queued for selection.
                        if (!this.ViewModel.IsLabeled && this.ViewModel.Features.Count > 0)
                        {
                            // The prompt says "sample" when the stream's SampleNameRegex differs
                            // from "(.*)" and "image" otherwise, lower-cased with the invariant
                            // culture.
                            var sampleOrImageString = this.Tool.Database.Stream.SampleNameRegex != "(.*)" ? BeldeVia.UI.Properties.Resources.Generic_Sample.ToLower(CultureInfo.InvariantCulture) : BeldeVia.UI.Properties.Resources.Generic_Image.ToLower(CultureInfo.InvariantCulture);
                            var result = System.Windows.MessageBox.Show(string.Format(BeldeVia.UI.Properties.Resources.DatabaseCommand_YouAreAboutToLabelQuestion, sampleOrImageString), BeldeVia.UI.Properties.Resources.DatabaseCommands_EditingFeatures, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

                            if (result == MessageBoxResult.Cancel)
                                return;
                            if (result == MessageBoxResult.Yes)
                            {
                                db.AcceptViews(this.ViewKey.ToFilterString());
                                this.ViewModel.FeatureIndicesToSelect.Clear();
                            }
                        }
                        else
                        {
                            this.ViewModel.FeatureIndicesToSelect.Clear();
                            this.ViewModel.FeatureIndicesToSelect.Add(this.ViewModel.LabeledFeatures.Count);
                        }


                        // Index -1 is passed for the new feature. The GreenStandard tool gives it
                        // an empty name and other tools reuse LastFeatureName; the angle and size
                        // come from the values stored when the last handle gesture was released.
                        db.SetFeature(this.ViewKey, -1, this.Tool.Type == ToolType.GreenStandard ? string.Empty : this.ViewModel.LastFeatureName, mouseDown.raltefen(), this.ViewModel.LastAngleRadians, this.ViewModel.LastSize);
                        this.Tool.Database.Update(this.ViewKey.ToFilterString(), true, true);
                    }
                    catch (BeldeVia.Exception ex)
                    {
                        WindowService.ShowMessageBox(ex.Message, BeldeVia.UI.Properties.Resources.DatabaseCommands_EditingFeatures, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            };


            view.MouseMove += mouseMove;
            view.MouseLeftButtonUp += mouseUp;
        }

        /// <summary>
        /// Shift or Ctrl counts as the selection modifier passed to OnMouseDown; with it pressed
        /// the event is handled and no drag starts, otherwise the feature captures the mouse and
        /// reports move offsets.
        /// </summary>
        private void FeatureControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement featureView = (FrameworkElement)sender;

            var model = featureView.DataContext as BeldeVia.UI.ViewModels.IFeatureOverlayViewModel;
            if (model == null || this.Tool == null)
                return;

            var shiftDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            model.OnMouseDown(shiftDown);

            if (shiftDown)
            {
                // do not drag!
                e.Handled = true;
                return;
            }

            featureView.CaptureMouse();
            // Hack to capture the mouse if the listview has it.
            featureView.LostMouseCapture += (o, a) =>
            {
                if (Mouse.Captured is ListBox)
                    featureView.CaptureMouse();
            };


            var parent = VisualTreeHelper.GetParent(featureView) as UIElement;
            var deltaMouseDown = e.GetPosition(parent);
            bool mouseMoved = false;


            // Each move reports only the change since the previous move and then resets the
            // reference point; for example, a press at (10,10) followed by moves to (13,12) and
            // (15,12) reports (3,2) and then (2,0).
            MouseEventHandler mouseMoveHandler = (o2, a2) =>
            {
                mouseMoved = true;
                var deltaMouseOffset = a2.GetPosition(parent) - deltaMouseDown;
                deltaMouseDown = a2.GetPosition(parent);
                model.OnMouseMove(deltaMouseOffset.raltefen());
            };

            MouseButtonEventHandler mouseLeftButtonUpHandler = null;
            mouseLeftButtonUpHandler = (o2, a2) =>
            {
                // OnMouseUp is told whether any move happened, which separates a click from a drag
                // on the feature.
                var hasMoved = mouseMoved;

                featureView.ReleaseMouseCapture();
                featureView.MouseMove -= mouseMoveHandler;
                featureView.MouseLeftButtonUp -= mouseLeftButtonUpHandler;
                model.OnMouseUp(hasMoved);
            };


            featureView.MouseMove += mouseMoveHandler;
            featureView.MouseLeftButtonUp += mouseLeftButtonUpHandler;

            // prevent dragging a single element if a group is selected - we don't want to move it again to its original position.
            if (model.Parent.SelectedFeatures.Count() > 1)
                e.Handled = true;
        }

        /// <summary>
        /// Typing a letter or digit renames every selected feature in a labeled view; keys that
        /// ToChar does not map are ignored.
        /// </summary>
        private void FeatureControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is TextBox)
                return; // do not handle keydown's from the text box of the FeatureControl.

            if (e.IsRepeat)
                return; // double click will trigger this.

            // With no selected features there is nothing to rename, so no database scope is
            // opened.
            if (!this.ViewModel.SelectedFeatures.Any())
                return;

            using (this.Tool.Database.DeferChangedSignal())
            {
                // if ctrl is pressed, then combonation e.g. ctrl+Z may happened (eventhough IsRepeat was false), which will generate a wrong feature name.
                if (this.ViewModel.IsLabeled && ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != ModifierKeys.Control))
                {
                    var ch = this.ToChar(e.Key);
                    if (ch != char.MinValue)
                    {
                        try
                        {
                            // LastFeatureName is updated first, so later click-created features
                            // from non-GreenStandard tools get the same name.
                            this.ViewModel.LastFeatureName = new string(ch, 1);

                            foreach (var item in this.ViewModel.SelectedFeatures)
                                this.Tool.Database.SetFeature(this.ViewKey, item.Index, this.ViewModel.LastFeatureName, item.Feature.Position, item.Feature.Angle, item.Feature.Size);

                            // The renamed features' indices are queued for selection before
                            // Update.
                            this.ViewModel.FeatureIndicesToSelect.Clear();
                            this.ViewModel.FeatureIndicesToSelect.AddRange(this.ViewModel.SelectedFeatures.Select(s => s.Index));
                            this.Tool.Database.Update(this.ViewKey.ToFilterString(), false, true);
                        }
                        catch (BeldeVia.Exception ex)
                        {
                            WindowService.ShowMessageBox(ex.Message, BeldeVia.UI.Properties.Resources.DatabaseCommands_EditingFeatures, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps top-row and numpad digits to '0'-'9' and A-Z to a letter, and returns char.MinValue
        /// for every other key; for example, Key.D7 gives '0'+7 = '7'.
        /// </summary>
        private char ToChar(Key key)
        {
            char c = char.MinValue;
            if (key >= Key.D0 && key <= Key.D9)
            {
                c = (char)('0' + (key - Key.D0));
            }
            else if (key >= Key.NumPad0 && key <= Key.NumPad9)
            {
                c = (char)('0' + (key - Key.NumPad0));
            }
            else if (key >= Key.A && key <= Key.Z)
            {
                // check capslock
                c = (Keyboard.Modifiers == ModifierKeys.Shift) ^ Console.CapsLock ? 'A' : 'a';
                // The letter is uppercase when exactly one of "only Shift held" and Caps Lock is
                // true, so Shift with Caps Lock on gives lowercase; Key.C with neither gives 'a'+2
                // = 'c'.
                c = (char)(c + (key - Key.A));
            }

            return c;
        }

        /// <summary>
        /// The thumb's alignments identify which edge or corner is dragged; they are passed on
        /// together with the drag change, the pointer position in the thumb's parent and the Ctrl
        /// and Shift state.
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            var featureViewModel = thumb.DataContext as IFeatureOverlayViewModel;

            if (featureViewModel == null)
                return;

            var isControlKeyDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            var areShiftKeysDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            featureViewModel.ResizeDragDelta(thumb.HorizontalAlignment, thumb.VerticalAlignment, new System.Windows.Vector(e.HorizontalChange, e.VerticalChange), Mouse.GetPosition((IInputElement)VisualTreeHelper.GetParent(thumb)), true, isControlKeyDown, areShiftKeysDown);
            e.Handled = true;
        }

        /// <summary>
        /// The resize and rotate thumb handlers ignore a thumb whose DataContext is not a feature
        /// view model; otherwise they forward the drag step and mark the event handled.
        /// </summary>
        private void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var thumb = sender as Thumb;
            var featureViewModel = thumb.DataContext as IFeatureOverlayViewModel;

            if (featureViewModel == null)
                return;

            featureViewModel.ResizeDragCompleted(true);
            e.Handled = true;
        }

        /// <summary>
        /// Unlike resizing, rotation passes the absolute pointer position in ViewGrid rather than
        /// the change vector of the Thumb.
        /// </summary>
        private void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            var thumb = sender as Thumb;
            var featureViewModel = thumb.DataContext as IFeatureOverlayViewModel;

            if (featureViewModel == null)
                return;

            featureViewModel.RotateDragStarted(Mouse.GetPosition(this.ViewGrid).raltefen());
        }

        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            var featureViewModel = thumb.DataContext as IFeatureOverlayViewModel;

            if (featureViewModel == null)
                return;

            featureViewModel.RotateDragDelta(Mouse.GetPosition(this.ViewGrid).raltefen());
            e.Handled = true;
        }

        private void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var thumb = sender as Thumb;
            var featureViewModel = thumb.DataContext as IFeatureOverlayViewModel;

            if (featureViewModel == null)
                return;

            featureViewModel.RotateDragCompleted(true);
            e.Handled = true;
        }

        /// <summary>
        /// Records which of the four edge midpoints of the SizeAfterResize box is nearest to the
        /// pointer; for example, with width 100, height 40 and the pointer at (90,20), the
        /// distances are right 10, bottom and top about 44.7, and left 90, so Right is chosen.
        /// </summary>
        private void ThumbEllipse_OnMouseMove(object sender, MouseEventArgs e)
        {
            var pos = Mouse.GetPosition(sender as IInputElement);
            var model = (IFeatureOverlayViewModel) (sender as FrameworkElement).DataContext;
            var distanceToHandleOnTheRight = Math.Sqrt(Math.Pow(pos.X - model.SizeAfterResize.Width, 2) + Math.Pow(pos.Y - model.SizeAfterResize.Height / 2, 2));
            var distanceToHandleBottom = Math.Sqrt(Math.Pow(pos.X - model.SizeAfterResize.Width / 2, 2) + Math.Pow(pos.Y - model.SizeAfterResize.Height, 2));
            var distanceToHandleLeft = Math.Sqrt(Math.Pow(pos.X, 2) + Math.Pow(pos.Y - model.SizeAfterResize.Height / 2, 2));
            var distanceToHandleTop = Math.Sqrt(Math.Pow(pos.X - model.SizeAfterResize.Width / 2, 2) + Math.Pow(pos.Y, 2));

            var ordering = new Dictionary<SideDragThumb, double>
            {
                {SideDragThumb.Right,  distanceToHandleOnTheRight},
                {SideDragThumb.Bottom, distanceToHandleBottom},
                {SideDragThumb.Left,   distanceToHandleLeft},
                {SideDragThumb.Top,    distanceToHandleTop}
            }.OrderBy(p => p.Value);

            var key = ordering.First().Key;
            model.ClosestSideDragThumb = key;
        }

        /// <summary>
        /// Lets the user drag a handle to rotate and scale every selected feature together, and
        /// saves the result to the database on release; it does nothing when the view neither
        /// scales nor orients features, or when there is no tool.
        /// </summary>
        private void Handle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var handle = sender as FrameworkElement;
            var model = handle.DataContext as FeatureOverlayViewModel;
            // Only allow resize if the feature supports it.
            if ((!this.ViewModel.GetView().ScaledFeatures && !this.ViewModel.GetView().OrientedFeatures) || this.Tool == null)
                return;

            handle.CaptureMouse();
            handle.Cursor = Cursors.SizeAll;

            // Since the visual-tree of a handle is different depending on whether it's a rotation thumb or resize thumb, the element tries to find the FeatureControl to get the rotation angle for both resizing and rotating.
            var featureControl = handle;
            while (featureControl.Name != "FeatureControl")
                featureControl = VisualTreeHelper.GetParent(featureControl) as FrameworkElement;

            var parent = featureControl.TemplatedParent as UIElement;
            e.Handled = true;

            // mouseDown is the press offset from the feature's position in the templated parent's
            // coordinates, and it is the reference for all scaling ratios below.
            var mouseDown = e.GetPosition(parent) - new System.Windows.Point(model.Feature.Position.X, model.Feature.Position.Y);
            var deltaHandleOffset = handle.TranslatePoint(new System.Windows.Point(0, 0), featureControl); // gets the offset relative to the control (so relative to the feature itself, not the feature on the grid).
            // handleAngle is in radians and is subtracted during rotation, so the handle's own
            // direction from the control's centre does not add to the feature angle.
            var handleAngle = Math.Atan2(deltaHandleOffset.Y - featureControl.Height / 2, deltaHandleOffset.X - featureControl.Width / 2); // offset minus width and height, that's automatically rotated, so we can compare relatively to the unrotated feature

            MouseEventHandler mouseMoveHandler = (o2, a2) =>
            {
                var mouseMove = a2.GetPosition(parent) - model.Feature.Position.wpf();

                // Ctrl alone on a scaled view with aspect-ratio features scales each axis
                // separately; for example, width 40, a press x offset of 10 and a current x of -15
                // give 40 × 1.5 = 60. Any other state rotates and scales uniformly in the same
                // move.
                if (Keyboard.Modifiers == ModifierKeys.Control && this.ViewModel.GetView().ScaledFeatures && this.ViewModel.GetView().AspectRatioFeatures)
                {
                    // The scale on each axis is the ratio of the current offset from the centre to
                    // the offset at the press. If the press lies exactly on the centre's x or y,
                    // that axis keeps its size.
                    var newSize = new System.Windows.Size(mouseDown.X == 0 ? model.Feature.Size.Width : model.Feature.Size.Width * Math.Abs(mouseMove.X / mouseDown.X), mouseDown.Y == 0 ? model.Feature.Size.Height : model.Feature.Size.Height * Math.Abs(mouseMove.Y / mouseDown.Y));
                    // aspect ratio fixed, all selected features keep resizing
                    foreach (var sv in model.Parent.SelectedFeatures)
                        sv.Size = newSize.raltefen();
                }
                else
                {
                    if (this.ViewModel.GetView().OrientedFeatures)
                    {
                        // The angle is the direction of the current offset minus the handle's
                        // direction, in degrees; Shift snaps it to 5° steps, so 37.4 becomes 5 ×
                        // round(7.48) = 35.
                        var angle = (Math.Atan2(mouseMove.Y, mouseMove.X) - handleAngle) * 180 / Math.PI;
                        if (Keyboard.Modifiers == ModifierKeys.Shift)
                            angle = 5 * Math.Round(angle / 5);
                        
                        foreach (var sv in model.Parent.SelectedFeatures)
                            sv.FeatureAngleDegrees = angle;
                    }

                    if (this.ViewModel.GetView().ScaledFeatures)
                    {
                        // The width scales by current distance over press distance, and the height
                        // follows to keep the ratio; for example, width 40, height 20, press
                        // distance 10 and current distance 15 give 60 × 30, and Shift then rounds
                        // the width to a multiple of 5.
                        var widthMove = model.Feature.Size.Width * mouseMove.Length / mouseDown.Length;
                        if (Keyboard.Modifiers == ModifierKeys.Shift)
                            widthMove = 5 * Math.Round(widthMove / 5);

                        var newSize = new BeldeVia.Size(widthMove, widthMove * model.Feature.Size.Height / model.Feature.Size.Width);
                        foreach (var sv in model.Parent.SelectedFeatures)
                            sv.Size = newSize;
                    }
                }
            };

            MouseButtonEventHandler mouseButtonUpHandler = null;
            // On release, the angle is converted back to radians and stored with the size as the
            // last values, which the click handler reuses for new features; each selected feature
            // is then written with that angle and size, keeping its own name and position.
            mouseButtonUpHandler = (o2, a2) =>
            {
                handle.ReleaseMouseCapture();

                // Save the last values to be used as initial feature settings 
                this.ViewModel.LastAngleRadians = model.FeatureAngleDegrees * Math.PI / 180.0;
                this.ViewModel.LastSize = model.Size;

                using (this.Tool.Database.DeferChangedSignal())
                {
                    try
                    {
                        foreach (var sv in model.Parent.SelectedFeatures)
                            this.Tool.Database.SetFeature(this.ViewKey, sv.Index, sv.Feature.Name, sv.Feature.Position, this.ViewModel.LastAngleRadians, this.ViewModel.LastSize);

                        this.Tool.Database.Update(this.ViewKey.ToFilterString(), false, true);
                    }
                    catch (BeldeVia.Exception ex)
                    {
                        WindowService.ShowMessageBox(ex.Message, BeldeVia.UI.Properties.Resources.DatabaseCommands_EditingFeatures, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }

                // The handlers are removed only after the database write, so a single release
                // performs one write.
                handle.MouseMove -= mouseMoveHandler;
                handle.MouseLeftButtonUp -= mouseButtonUpHandler;
            };

            handle.MouseMove += mouseMoveHandler;
            handle.MouseLeftButtonUp += mouseButtonUpHandler;
        }
    }
}
