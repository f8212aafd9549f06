/*
 * Lets the user paint a grayscale mask or region image over a Viewer. Strokes, disks and fill
 * bitmaps collect in a DrawingGroup that serves as the opacity mask of a Rectangle, so the
 * rectangle shows only where something was drawn. The constructor wires mouse handlers that extend
 * the current shape while dragging. It also registers commands on the parent Viewer that are
 * enabled only in Mask or Regions editing mode. Invert, Grow, Dim and Render rasterize the
 * rectangle and read each pixel's alpha into a Gray8 bitmap. A stack of replaced drawing
 * collections backs Undo, and Size must be set first because every rasterization uses the
 * rectangle's Width and Height.
 */
using AForge.Imaging.Filters;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using BeldeVia;
using BeldeVia.Extensions;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Implements INotifyPropertyChanged only for ToolType, so bound tool selectors follow changes
    /// made through the commands.
    /// </summary>
    public class BitmapEditor : INotifyPropertyChanged
    {
        private Viewer parent;

        private BeldeVia.IImage viewImage;

        /// <summary>
        /// Every drawn item, in paint order; it is the content of the opacity-mask brush, and its
        /// last child is what Undo removes first.
        /// </summary>
        private DrawingGroup drawingGroup;
        
        private DrawingToolType toolType;

        /// <summary>
        /// One FloodFill is reused for all fill drags; its Source and Drawing are reassigned on
        /// each mouse-down before filling.
        /// </summary>
        private FloodFill floodFill = new FloodFill();

        public BitmapEditor(Viewer parent)
        {
            this.parent = parent;
            drawingGroup = new DrawingGroup();

            // Bitmap drawings inside the group are scaled without interpolation, which keeps
            // imported or filled mask edges hard instead of blurred.
            System.Windows.Media.RenderOptions.SetBitmapScalingMode(drawingGroup, System.Windows.Media.BitmapScalingMode.NearestNeighbor);
            // Absolute units with no tiling or stretch make drawing coordinates equal pixel
            // coordinates once the Size setter gives Viewbox and Viewport the same rectangle.
            DrawingBrush checkeredBrush = new DrawingBrush(drawingGroup)
            { 
                TileMode = TileMode.None,
                Stretch = Stretch.None,
                ViewboxUnits = BrushMappingMode.Absolute,
                ViewportUnits = BrushMappingMode.Absolute
            };

            // The rectangle's own fill is invisible through the mask except where drawings give
            // alpha, so painting white geometry reveals it.
            Drawing = new Rectangle()
            { 
                Cursor = Cursors.Cross,
                Opacity = 1,
                OpacityMask = checkeredBrush
            };

            // Default stroke width of 40 is also used by AddBorder and as the number of dilation
            // passes in Grow.
            Pen = new Pen
            {
                Thickness = 40,
                Brush = Brushes.White,
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round,
            };

            // Brush preview that follows the pointer; not hit-testable, so mouse events still
            // reach the Drawing rectangle underneath.
            Cursor = new Ellipse()
            {
                Fill = Brushes.OrangeRed,
                IsHitTestVisible = false
            };
            // Both dimensions are bound to Pen.Thickness, so changing the pen width resizes the
            // preview circle automatically.
            Cursor.SetBinding(Shape.WidthProperty, new Binding() { Source = Pen, Path = new PropertyPath("Thickness") });
            Cursor.SetBinding(Shape.HeightProperty, new Binding() { Source = Pen, Path = new PropertyPath("Thickness") });

            // Drag state shared by the three mouse handlers; a non-null value marks which tool is
            // mid-drag, and mouse-up resets all of them.
            LineGeometry line = null;
            GeometryGroup lineGroup = null;
            EllipseGeometry circle = null;
            ImageDrawing fill = null;
            Point downPoint = new Point();

            Drawing.MouseLeftButtonDown += (object o, MouseButtonEventArgs e) =>
            {
                // prevent Drag and Drop if BitmapEditor is visible
                e.Handled = true;

                var point = e.GetPosition(Drawing);
                if (ToolType == DrawingToolType.Line)
                {
                    // A line starts as a zero-length segment at the press point, held in a group
                    // so freehand moves can append more segments to the same drawing.
                    line = new LineGeometry(point, point);
                    lineGroup = new GeometryGroup();
                    lineGroup.Children.Add(line);
                    // The pen is cloned so later thickness changes do not alter strokes already
                    // drawn.
                    drawingGroup.Children.Add(new GeometryDrawing(Brushes.White, Pen.Clone(), lineGroup));
                }
                else if (ToolType == DrawingToolType.Circle)
                {
                    // Filled white disk with zero radius; it grows as the mouse moves and has no
                    // outline pen.
                    circle = new EllipseGeometry(point, 0, 0);
                    downPoint = point;
                    drawingGroup.Children.Add(new GeometryDrawing(Brushes.White, null, circle));
                }
                else
                {
                    downPoint = point;
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    // The fill reads the viewer's current image and the editor's rectangle each
                    // time, so it always works on the image shown now.
                    floodFill.Source = parent.ViewImage;
                    floodFill.Drawing = Drawing;
                    Mouse.OverrideCursor = null;
                    // The first fill uses a value of 0 for the drag amount and is stretched over
                    // the full Drawing size.
                    fill = new ImageDrawing(floodFill.Fill(downPoint, 0, false), new Rect(new Size(Drawing.Width, Drawing.Height)));
                    drawingGroup.Children.Add(fill);
                }

                
                // Capturing keeps MouseMove and MouseLeftButtonUp arriving here even if the
                // pointer leaves the rectangle mid-drag.
                Drawing.CaptureMouse();
                ChangedSinceRender = true;
            };

            Drawing.MouseMove += (object o, MouseEventArgs e) =>
            {
                var point = e.GetPosition(Drawing);
                // Centers the preview on the pointer: with thickness 40 at point (100, 50) the
                // ellipse is shifted to (80, 30).
                Cursor.RenderTransform = new TranslateTransform(point.X - Cursor.Width / 2, point.Y - Cursor.Height / 2);

                if (line != null)
                {
                    line.EndPoint = point;
                    // Without Shift, each move closes the current segment at the pointer and
                    // starts a new one, giving a freehand polyline; holding Shift only moves the
                    // endpoint, giving a straight line.
                    if (Keyboard.Modifiers != ModifierKeys.Shift)
                    {
                        line = new LineGeometry(point, point);
                        lineGroup.Children.Add(line);
                    }
                }

                if (circle != null)
                {
                    var vector = point - downPoint;
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        // With Shift, the press and current points are opposite ends of a
                        // diameter: dragging from (0,0) to (6,8) gives radius 5 centered at (3,4).
                        circle.RadiusX = circle.RadiusY = vector.Length / 2;
                        circle.Center = downPoint + vector / 2;
                    }
                    else
                    {
                        // Without Shift, the circle stays centered at its current center with
                        // radius equal to the drag distance, e.g. 10 for a drag from (0,0) to
                        // (6,8).
                        circle.RadiusX = circle.RadiusY = vector.Length;
                    }
                }

                if (fill != null)
                {
                    // The drag distance in whole pixels is passed to the fill, e.g. 5 for a drag
                    // from (10,10) to (13,14); the image is recomputed on every move.
                    fill.ImageSource = floodFill.Fill(downPoint, (int)(point - downPoint).Length, false);
                }
            };

            Drawing.MouseLeftButtonUp += (object o, MouseButtonEventArgs e) =>
            {
                var point = e.GetPosition(Drawing);
                
                if (fill != null)
                {
                    // The final fill call passes true, unlike the previews during the drag, and
                    // replaces the previewed image.
                    fill.ImageSource = floodFill.Fill(downPoint, (int)(point - downPoint).Length, true);
                }

                // Clearing the drag state makes later MouseMove events only move the cursor
                // preview.
                line = null;
                circle = null;
                fill = null;
                Drawing.ReleaseMouseCapture();
            };


            // Every editor command, including Import and Export, is enabled only when the viewer
            // edits a mask or region image.
            Func<bool> bitmapEditing = () => parent.EditingMode == EditingMode.Mask || parent.EditingMode == EditingMode.Regions;
            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.SelectLineTool,
                (object o, ExecutedRoutedEventArgs e) => { ToolType = DrawingToolType.Line; },
                (object o, CanExecuteRoutedEventArgs e) => { e.CanExecute = bitmapEditing(); }));

            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.SelectCircleTool,
                (object o, ExecutedRoutedEventArgs e) => { ToolType = DrawingToolType.Circle; },
                (object o, CanExecuteRoutedEventArgs e) => { e.CanExecute = bitmapEditing(); }));
            
            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.SelectFillTool,
                (object o, ExecutedRoutedEventArgs e) => { ToolType = DrawingToolType.Fill; },
                (object o, CanExecuteRoutedEventArgs e) => { e.CanExecute = bitmapEditing(); }));

            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.Undo, 
                (object o, ExecutedRoutedEventArgs e) => { Undo(); }, 
                (object o, CanExecuteRoutedEventArgs e) => { e.CanExecute = bitmapEditing(); }));
            
            // Clear() resets ChangedSinceRender to false, so the flag is set back to true
            // afterwards to record that the clearing itself changed the image.
            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.Clear, 
                (object o, ExecutedRoutedEventArgs e) => { Clear(); ChangedSinceRender = true; }, 
                (object o, CanExecuteRoutedEventArgs e) => { e.CanExecute = bitmapEditing(); }));

            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.Grow, 
                (object o, ExecutedRoutedEventArgs e) => { Grow(); }, 
                (object o, CanExecuteRoutedEventArgs e) => { e.CanExecute = bitmapEditing(); }));
            
            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.Dim, 
                (object o, ExecutedRoutedEventArgs e) => { Dim(); }, 
                (object o, CanExecuteRoutedEventArgs e) => { e.CanExecute = bitmapEditing(); }));

            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.AddBorder, 
                (object o, ExecutedRoutedEventArgs e) => { AddBorder(); }, 
                (object o, CanExecuteRoutedEventArgs e) => { e.CanExecute = bitmapEditing(); }));

            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.Invert, 
                (object o, ExecutedRoutedEventArgs e) => { Invert(); }, 
                (object o, CanExecuteRoutedEventArgs e) => { e.CanExecute = bitmapEditing(); }));

            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.Import, (object o, ExecutedRoutedEventArgs e) =>
                {
                    var dlg = new Microsoft.Win32.OpenFileDialog()
                    {
                        Title = string.Format(Properties.Resources.Import0Image, (parent.EditingMode == EditingMode.Mask ? Properties.Resources.Mask : Properties.Resources.Regions)),
                        Filter = Properties.Resources.ImagespngjpegbmpgiftifAllFiles,
                    };

                    // ShowDialog returns a nullable bool; Value is true only when the user
                    // confirmed a file.
                    if (dlg.ShowDialog().Value)
                    {
                        var image = new BitmapImage(new Uri(dlg.FileName));
                        // Only single-channel 8-bit files are accepted; any other format throws
                        // instead of being converted.
                        if (image.Format != PixelFormats.Gray8)
                        {
                            throw new NotSupportedException(string.Format("Importing {0} only supports single channel 8-bit images!", (parent.EditingMode == EditingMode.Mask ? "Mask" : "Regions")));
                        }
                        
                        // Clear pushes the previous drawings onto history, so Undo can bring them
                        // back after an import.
                        Clear();
                        drawingGroup.Children.Add(new ImageDrawing(MarkingOverlay.ToOpacityMask(image), new Rect(new Size(Drawing.Width, Drawing.Height))));
                        ChangedSinceRender = true;
                    }
                },
                (object o, CanExecuteRoutedEventArgs e) =>
                {
                    e.CanExecute = bitmapEditing();
                }));

            parent.CommandBindings.Add(new SaveCommandBinding(BitmapEditorCommands.Export,
                (object o, ExecutedRoutedEventArgs e) => 
                {
                    var dlg = new Microsoft.Win32.SaveFileDialog()
                    {
                        Title = string.Format(Properties.Resources.Export0Image, (parent.EditingMode == EditingMode.Mask ? Properties.Resources.Mask : Properties.Resources.Regions)),
                        Filter = Properties.Resources.PNGImagepng,
                    };

                    if (dlg.ShowDialog().Value)
                    {
                        // Render returns null when nothing is drawn, in which case no file is
                        // written.
                        var rendered = Render();
                        if (rendered != null)
                        {
                            using (var stream = new FileStream(dlg.FileName, FileMode.Create))
                            {
                                rendered.Save(stream, BeldeVia.ImageFormat.PNG);
                            }
                        }
                    }
                }, 
                (object o, CanExecuteRoutedEventArgs e) => { e.CanExecute = bitmapEditing(); }));
        }

        /// <summary>
        /// Write-only; sets the rectangle size and maps the brush one-to-one onto it, so a 640x480
        /// size gives a 640x480 pixel canvas.
        /// </summary>
        public Size Size
        {
            set
            {
                Drawing.Width = value.Width;
                Drawing.Height = value.Height;

                var brush = Drawing.OpacityMask as DrawingBrush;
                brush.Viewbox = new Rect(value);
                brush.Viewport = new Rect(value);
            }
        }

        /// <summary>
        /// Snapshots of whole drawing collections replaced by Clear, Invert and Dim, newest on top;
        /// Undo restores one only after the current collection is empty.
        /// </summary>
        private System.Collections.Generic.Stack<DrawingCollection> history = new System.Collections.Generic.Stack<DrawingCollection>();

        /// <summary>
        /// With deleteHistory true, the current drawings are dropped and cannot be undone;
        /// otherwise the whole collection is saved for Undo.
        /// </summary>
        public void Clear(bool deleteHistory = false)
        {
            if (deleteHistory)
            {
                history.Clear();
            }
            else
            { 
                history.Push(drawingGroup.Children);
            }

            drawingGroup.Children = new DrawingCollection();
            // An empty canvas counts as unchanged, so callers relying on this flag see no pending
            // edit after Clear.
            ChangedSinceRender = false;
        }


        /// <summary>
        /// Replaces everything with one drawing and discards history, so Undo cannot go back past
        /// this point.
        /// </summary>
        public void Add(Drawing drawing)
        {
            history.Clear();
            drawingGroup.Children.Clear();
            drawingGroup.Children.Add(drawing);
        }

        public Rectangle Drawing { get; private set; }
        public Shape Cursor { get; private set; }
        public Pen Pen { get; private set; }
        public bool ChangedSinceRender { get; private set; }
        
        public DrawingToolType ToolType 
        {
            get
            {
                return toolType;
            }

            set
            {
                toolType = value;
                RaisePropertyChanged("ToolType");
            }
        }
        
        /// <summary>
        /// Removes drawings one at a time before restoring a snapshot: after two lines, Clear and
        /// Undo, the collection with both lines returns, and two more Undos remove them.
        /// </summary>
        public void Undo()
        {
            if (drawingGroup.Children.Count >= 1)
            {
                drawingGroup.Children.RemoveAt(drawingGroup.Children.Count - 1);
            }
            else if (history.Count > 0)
            {
                drawingGroup.Children = history.Pop();
            }
        }

        public void AddBorder()
        {
            // Inset by half the pen width so the stroke's outer edge meets the canvas edge:
            // thickness 40 on 800x600 gives rectangle (20, 20, 760, 560), painting a 40-pixel
            // frame.
            drawingGroup.Children.Add(new GeometryDrawing(null, Pen.Clone(), new RectangleGeometry(new Rect(Pen.Thickness / 2, Pen.Thickness / 2, Drawing.Width - Pen.Thickness, Drawing.Height - Pen.Thickness))));
        }

        public void Invert()
        {
            // RenderTargetBitmap produces 32-bit BGRA pixels with alpha as the fourth byte, which
            // the loop below relies on.
            var renderTarget = new RenderTargetBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Default);
            renderTarget.Render(Drawing);

            var wb = new WriteableBitmap(renderTarget);
            wb.Lock();
            unsafe
            {
                byte* backbuf = (byte*)wb.BackBuffer.ToPointer();
                for (int p = 0; p < wb.PixelHeight * wb.PixelWidth; ++p)
                {
                    // Every channel becomes 255 minus alpha, so opaque pixels turn clear and clear
                    // pixels turn opaque white; alpha 64 becomes 191.
                    backbuf[0] = backbuf[1] = backbuf[2] = backbuf[3] = (byte)(255 - backbuf[3]);
                    backbuf += 4;
                }
            }
            wb.AddDirtyRect(new System.Windows.Int32Rect(0, 0, wb.PixelWidth, wb.PixelHeight));
            wb.Unlock();

            // The previous drawings are saved before being replaced by the single inverted bitmap,
            // so Undo can restore them.
            history.Push(drawingGroup.Children);
            drawingGroup.Children = new DrawingCollection();
            drawingGroup.Children.Add(new ImageDrawing(wb, new Rect(new Size(Drawing.Width, Drawing.Height))));
        }

        public void Grow()
        {
            var renderTarget = new RenderTargetBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Default);
            renderTarget.Render(Drawing);

            // Four bytes per pixel with a tightly packed stride of width times four, matching the
            // CopyPixels call.
            var rawData = new byte[renderTarget.PixelWidth * renderTarget.PixelHeight * 4];
            renderTarget.CopyPixels(rawData, renderTarget.PixelWidth * 4, 0);

            var wb = new WriteableBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Gray8, BitmapPalettes.Gray256);
            wb.Lock();
            {
                unsafe
                {
                    // Starts at index 3, the first alpha byte, and advances four bytes per pixel,
                    // so only alpha is copied into the gray buffer.
                    int j = 3;
                    byte* backbuf = (byte*)wb.BackBuffer.ToPointer();
                    for (int row = 0; row < wb.PixelHeight; ++row)
                    {
                        for (int col = 0; col < wb.PixelWidth; ++col)
                        {
                            backbuf[col] = rawData[j];
                            ++j;
                            j += 3;
                        }
                        // Rows advance by the bitmap's stride, which may exceed the pixel width,
                        // while rawData is read contiguously.
                        backbuf += wb.BackBufferStride;
                    }
                }

                var rawImage = new AForge.Imaging.UnmanagedImage(wb.BackBuffer, wb.PixelWidth, wb.PixelHeight, wb.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                var filter = new BinaryDilatation3x3();
                // Each 3x3 binary dilation grows white areas by one pixel, so a pen width of 40
                // expands the mask by about 40 pixels.
                for (int i = 0; i < Pen.Thickness; ++i)
                {
                    filter.ApplyInPlace(rawImage);
                }

                wb.AddDirtyRect(new System.Windows.Int32Rect(0, 0, wb.PixelWidth, wb.PixelHeight));
            }
            wb.Unlock();

            // The grown mask is added on top of the existing drawings without touching history, so
            // a single Undo removes it.
            drawingGroup.Children.Add(new ImageDrawing(MarkingOverlay.ToOpacityMask(wb), new Rect(new Size(Drawing.Width, Drawing.Height))));
        }

        public void Dim()
        {
            var renderTarget = new RenderTargetBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Default);
            renderTarget.Render(Drawing);

            var rawData = new byte[renderTarget.PixelWidth * renderTarget.PixelHeight * 4];
            renderTarget.CopyPixels(rawData, renderTarget.PixelWidth * 4, 0);

            var wb = new WriteableBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Gray8, BitmapPalettes.Gray256);

            wb.Lock();
            unsafe
            {
                int j = 3;
                byte* backbuf = (byte*)wb.BackBuffer.ToPointer();
                for (int row = 0; row < wb.PixelHeight; ++row)
                {
                    for (int col = 0; col < wb.PixelWidth; ++col)
                    {
                        // Alpha is halved with integer division: 255 becomes 127 and 200 becomes
                        // 100, so opaque areas end up half transparent.
                        backbuf[col] = (byte)(rawData[j] / 2);
                        ++j;
                        j += 3;
                    }
                    backbuf += wb.BackBufferStride;
                }
            }

            var rawImage = new AForge.Imaging.UnmanagedImage(wb.BackBuffer, wb.PixelWidth, wb.PixelHeight, wb.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            wb.AddDirtyRect(new System.Windows.Int32Rect(0, 0, wb.PixelWidth, wb.PixelHeight));
            wb.Unlock();

            // Like Invert, the dimmed bitmap replaces all drawings after the previous collection
            // is saved for Undo.
            history.Push(drawingGroup.Children);
            drawingGroup.Children = new DrawingCollection();
            drawingGroup.Children.Add(new ImageDrawing(MarkingOverlay.ToOpacityMask(wb), new Rect(new Size(Drawing.Width, Drawing.Height))));
        }

        public IImage Render()
        {
            // An empty collection yields null rather than a blank image; Export and other callers
            // must handle that.
            if (drawingGroup.Children.Count == 0)
                return null;

            var renderTarget = new RenderTargetBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Default);
            renderTarget.Render(Drawing);

            var rawData = new byte[renderTarget.PixelWidth * renderTarget.PixelHeight * 4];
            renderTarget.CopyPixels(rawData, renderTarget.PixelWidth * 4, 0);

            var wb = new WriteableBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Gray8, BitmapPalettes.Gray256);

            wb.Lock();
            unsafe
            {
                int j = 3;
                byte* backbuf = (byte*)wb.BackBuffer.ToPointer();
                for (int row = 0; row < wb.PixelHeight; ++row)
                {
                    for (int col = 0; col < wb.PixelWidth; ++col)
                    {
                        // The gray value of each output pixel is the mask alpha, so fully drawn
                        // areas become 255 and untouched areas 0.
                        backbuf[col] = rawData[j];
                        ++j;
                        j += 3;
                    }
                    backbuf += wb.BackBufferStride;
                }
            }
            
            wb.AddDirtyRect(new System.Windows.Int32Rect(0, 0, wb.PixelWidth, wb.PixelHeight));
            wb.Unlock();

            // Marks the current drawings as consumed, so ChangedSinceRender stays false until the
            // next edit sets it.
            ChangedSinceRender = false;
            return new BeldeVia.WpfImage(wb);
        }

        private void RaisePropertyChanged(string prop)
        {
            // Raising is skipped when no handler is subscribed, since invoking a null event would
            // throw.
            if (PropertyChanged != null) 
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
