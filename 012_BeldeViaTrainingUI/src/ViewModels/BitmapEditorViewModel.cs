/*
 * A mask editor that collects strokes, circles, flood fills and bitmap operations as drawings
 * inside one DrawingGroup. That group is shown through a DrawingBrush used as the OpacityMask of a
 * Rectangle. Mouse handlers in the constructor add children while the user drags, and commands
 * rewrite or replace the child collection. Operations that replace the whole collection (erasing,
 * Dim, Invert, clearing) push the old collection onto a stack so Undo can restore it. Render
 * flattens the children to a bitmap and copies its alpha channel into an 8-bit grayscale image,
 * which Export writes as PNG.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using AForge.Imaging;
using AForge.Imaging.Filters;
using Microsoft.Win32;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.Converters;
using BeldeVia.UI;
using BeldeVia.UI.Converters;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;

namespace BeldeVia.Training.UI.ViewModels
{
	using Point = System.Windows.Point;
	using Rect = System.Windows.Rect;

	/// <summary>
	/// Subclasses supply Name and an Apply command, and Close and ViewKey call that command.
	/// </summary>
	public abstract class BitmapEditorViewModel : ViewModelBase, IBitmapEditorViewModel
	{
		/// <summary>
		/// Held weakly, so ToolViewerViewModel returns null once the target has been collected.
		/// </summary>
		private readonly WeakReference<IToolViewerViewModel> _toolViewerViewModel;
		internal bool GroupModified => _groupModified;
		private bool _groupModified;
		private readonly FloodFill _floodFill = new FloodFill();
		private readonly DrawingGroup _drawingGroup;
		/// <summary>
		/// Earlier child collections replaced by erasing, Dim, Invert or clearing; Undo pops them
		/// when the current group runs out.
		/// </summary>
		private readonly Stack<DrawingCollection> _history = new Stack<DrawingCollection>();
		/// <summary>
		/// Non-null only during an eraser drag; StopErasing uses it to decide whether there is
		/// anything to flatten.
		/// </summary>
		private CombinedGeometry _eraserCombinedGeometry;
		private ViewKey _viewKey;
		private Color? _color;
		private DrawingToolType _toolType;

		protected BitmapEditorViewModel(IToolViewerViewModel toolViewerViewModel) : base(false)
		{
			_toolViewerViewModel = new WeakReference<IToolViewerViewModel>(toolViewerViewModel);

			_drawingGroup = new DrawingGroup();
			// Nearest-neighbour scaling keeps bitmap children such as fills and flattened erasures
			// from being smoothed when drawn.
			RenderOptions.SetBitmapScalingMode(_drawingGroup, BitmapScalingMode.NearestNeighbor);
			var drawingBrush = new DrawingBrush(_drawingGroup)
			{
				TileMode = TileMode.None,
				Stretch = Stretch.None,
				ViewboxUnits = BrushMappingMode.Absolute,
				ViewportUnits = BrushMappingMode.Absolute
			};
			// The rectangle's own fill shows only where the mask drawings have alpha, so the
			// children decide the visible shape.
			Drawing = new Rectangle
			{
				OpacityMask = drawingBrush
			};
			Drawing.SetBinding(FrameworkElement.DataContextProperty, new System.Windows.Data.Binding
			{
				Source = toolViewerViewModel,
				Path = new PropertyPath(nameof(IToolViewerViewModel.ViewOverlayViewModel))
			});

			// White with round caps, so consecutive short segments join into a smooth stroke; each
			// stroke gets a clone, so later changes to Pen leave existing strokes unchanged.
			Pen = new Pen
			{
				Thickness = 40,
				Brush = Brushes.White,
				StartLineCap = PenLineCap.Round,
				EndLineCap = PenLineCap.Round,
			};
			_drawingGroup.Changed += (o, e) =>
			{
				// The first child is the base supplied through Add, so one child with empty
				// history counts as unmodified.
				if (_drawingGroup?.Children?.Count <= 1 && _history.Count == 0)
					_groupModified = false;
				else
					_groupModified = true;
			};

			// These locals are shared by the three mouse handlers and hold the shape being
			// dragged; mouse up resets them to null.
			LineGeometry line = null;
			GeometryGroup lineGroup = null;
			EllipseGeometry circle = null;
			Point downPoint = default;
			ImageDrawing fill = null;
			Drawing.MouseLeftButtonDown += (o, e) =>
			{
				e.Handled = true;
				var pos = e.GetPosition(Drawing);
				switch (ToolType)
				{
					case DrawingToolType.Pen:
					case DrawingToolType.Eraser:
						line = new LineGeometry(pos, pos);
						lineGroup = new GeometryGroup();
						lineGroup.Children.Add(line);
						// Pen and eraser both build a polyline from line segments; the eraser
						// clips existing children with it instead of drawing it.
						if (ToolType == DrawingToolType.Pen)
						{
							AddDrawingGroupChild(new GeometryDrawing(Brushes.White, Pen.Clone(), lineGroup));
						}
						else
						{
							StartErasing(lineGroup);
						}
						break;
					case DrawingToolType.Circle:
						circle = new EllipseGeometry(pos, 0, 0);
						downPoint = pos;
						AddDrawingGroupChild(new GeometryDrawing(Brushes.White, null, circle));
						break;
					default:
						// Flood fill is processing intensive, so suppress the busy service while it's in process.
						downPoint = pos;
						if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
						{
							ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation();
						}

						_floodFill.Source = toolViewerViewModel.ViewImage;
						_floodFill.Drawing = Drawing;
						fill = new ImageDrawing(_floodFill.Fill(downPoint, 0, false), new Rect(new System.Windows.Size(Drawing.Width, Drawing.Height)));
						AddDrawingGroupChild(fill);
						break;
				}
				Drawing.CaptureMouse();
				ChangedSinceRender = true;
			};
			Drawing.MouseMove += (o, e) =>
			{
				var pos = e.GetPosition(Drawing);
				Cursor = pos;
				RaisePropertyChanged(nameof(Cursor));
				if (line != null)
				{
					// Without Shift every move closes the current segment and starts a new one,
					// giving a freehand path. With Shift the one segment keeps stretching, which
					// gives a straight line from the last segment start.
					line.EndPoint = pos;
					if (Keyboard.Modifiers != ModifierKeys.Shift)
					{
						line = new LineGeometry(pos, pos);
						lineGroup.Children.Add(line);
					}
					if (ToolType == DrawingToolType.Eraser)
					{
						// Moving the excluded stroke outline updates the clip on every child, so
						// the erased area shows live.
						_eraserCombinedGeometry.Geometry2 = lineGroup.GetWidenedPathGeometry(Pen);
					}
				}
				if (circle != null)
				{
					// Without Shift the press point is the centre and the drag length is the
					// radius. With Shift the drag is a diameter: a drag from (0,0) to (60,80)
					// gives radius 50 centred at (30,40).
					var diff = pos - downPoint;
					if (Keyboard.Modifiers == ModifierKeys.Shift)
					{
						circle.RadiusX = circle.RadiusY = diff.Length / 2;
						circle.Center = downPoint + diff / 2;
					}
					else
					{
						circle.RadiusX = circle.RadiusY = diff.Length;
					}
				}
				if (fill != null)
				{
					// The second argument is the drag distance truncated to an int, so a 30.7 px
					// drag passes 30.
					fill.ImageSource = _floodFill.Fill(downPoint, (int)(pos - downPoint).Length, false);
				}
			};
			Drawing.MouseLeftButtonUp += (o, e) =>
			{
				var pos = e.GetPosition(Drawing);
				if (fill != null)
				{
					// The last call passes true, marking the final fill for this press.
					fill.ImageSource = _floodFill.Fill(downPoint, (int)(pos - downPoint).Length, true);
				}
				line = null;
				circle = null;
				fill = null;
				Drawing.ReleaseMouseCapture();
				// Runs on every release, but returns at once unless an eraser drag is in progress.
				StopErasing();
			};

			InitializeCommands();

			unsafe void InitializeCommands()
			{
				Close = new RelayCommand(() =>
				{
					// Prompts only when something beyond the base child or earlier history exists.
					// Cancel keeps the editor open, and Yes applies before detaching.
					if (_drawingGroup.Children.Count > 1 || _history.Count > 0)
					{
						var answer = ToolViewerViewModel.UIView.ShowMessageBox(Resources.ApplyChangesToView, Resources.CloseEditor, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
						if (answer == MessageBoxResult.Cancel)
							return;
						else if (answer == MessageBoxResult.Yes)
							Apply.Execute(null);
					}
					ToolViewerViewModel.EditorViewModel = null;
				});
				Undo = new RelayCommand(() =>
				{
					if (_drawingGroup.Children.Count > 0)
					{
						// Removes the newest child. If that empties the group, the previous
						// collection is restored from history.
						_drawingGroup.Children.RemoveAt(_drawingGroup.Children.Count - 1);
						if (_drawingGroup.Children.Count == 0 && _history.Count > 0)
						{
							_drawingGroup.Children = _history.Pop();
						}
					}
					else if (_history.Count > 0)
					{
						_drawingGroup.Children = _history.Pop();
					}
					Undo.RaiseCanExecuteChanged();
					ChangedSinceRender = true;
				}, () => _drawingGroup.Children.Count > 1 || _history.Count > 0);
				Grow = new RelayCommand(() =>
				{
					var target = RenderDrawingToBitmap();
					// The rendered target is Pbgra32, four bytes per pixel packed without padding
					// at PixelWidth*4 per row.
					var input = new byte[target.PixelWidth * target.PixelHeight * 4];
					target.CopyPixels(input, target.PixelWidth * 4, 0);
					var wb = new WriteableBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Gray8, BitmapPalettes.Gray256);
					wb.Lock();
					// Offset 3 is the alpha byte of the first pixel; stepping by 4 reads each
					// pixel's alpha, e.g. pixel 1 reads byte 7.
					var src = 3;
					var dst = (byte*)wb.BackBuffer;
					for (var y = 0; y < wb.PixelHeight; y++)
					{
						for (var x = 0; x < wb.PixelWidth; x++)
						{
							dst[x] = input[src];
							src += 4;
						}
						// The destination advances by BackBufferStride, because Gray8 rows can be
						// padded beyond PixelWidth bytes.
						dst += wb.BackBufferStride;
					}
					var uimg = new UnmanagedImage(wb.BackBuffer, wb.PixelWidth, wb.PixelHeight, wb.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
					var erosion3x3 = new BinaryDilatation3x3();
					// One 3x3 binary dilation per unit of pen thickness, so a 40 px pen grows the
					// mask by 40 passes.
					for (int i = 0; i < Pen.Thickness; ++i)
						erosion3x3.ApplyInPlace(uimg);
					wb.AddDirtyRect(new Int32Rect(0, 0, wb.PixelWidth, wb.PixelHeight));
					wb.Unlock();
					// The grown mask is added on top of the existing children rather than
					// replacing them.
					AddDrawingGroupChild(new ImageDrawing(wb.ToOpacityMask(), new Rect(new System.Windows.Size(Drawing.Width, Drawing.Height))));
				});
				Dim = new RelayCommand(() =>
				{
					var target = RenderDrawingToBitmap();
					var input = new byte[target.PixelWidth * target.PixelHeight * 4];
					target.CopyPixels(input, target.PixelWidth * 4, 0);
					var wb = new WriteableBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Gray8, BitmapPalettes.Gray256);
					wb.Lock();
					var src = 3;
					var dst = (byte*)wb.BackBuffer;
					for (var y = 0; y < wb.PixelHeight; y++)
					{
						for (var x = 0; x < wb.PixelWidth; x++)
						{
							// Halves the alpha: fully opaque 255 becomes 127.
							dst[x] = (byte)(input[src] / 2);
							src += 4;
						}
						dst += wb.BackBufferStride;
					}
					var uimg = new UnmanagedImage(wb.BackBuffer, wb.PixelWidth, wb.PixelHeight, wb.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
					wb.AddDirtyRect(new Int32Rect(0, 0, wb.PixelWidth, wb.PixelHeight));
					wb.Unlock();
					// The dimmed bitmap replaces all children, so the old collection goes to
					// history for Undo.
					_history.Push(_drawingGroup.Children);
					_drawingGroup.Children = new DrawingCollection();
					AddDrawingGroupChild(new ImageDrawing(wb.ToOpacityMask(), new Rect(new System.Windows.Size(Drawing.Width, Drawing.Height))));
				});
				Import = new RelayCommand(() =>
				{
					var dialog = new DefaultOpenFileDialog
					{
						Title = string.Format(Resources.Import0Image, Name),
						Filter = Resources.ImagespngjpegbmpgiftifAllFiles
					};
					var result = dialog.ShowDialog();
					if (System.Windows.Forms.DialogResult.OK != result)
						return;
					var bi = new BitmapImage(new Uri(dialog.FileName));
					if (bi.Format != PixelFormats.Gray8)
						throw new NotSupportedException("Importing " + Name + " only supports single channel 8-bit images!");

					// Pushes the current children to history, so an import can be undone.
					_Clear();
					AddDrawingGroupChild(new ImageDrawing(bi.ToOpacityMask(), new Rect(new System.Windows.Size(Drawing.Width, Drawing.Height))));
				});
				Export = new RelayCommand(() =>
				{
					var dialog = new SaveFileDialog
					{
						Title = string.Format(Resources.Export0Image, Name),
						Filter = Resources.PNGImagepng
					};

					if (dialog.ShowDialog() == true)
					{
						var image = Render();
						// Render returns null when the group has no children, and then no file is
						// created.
						if (image == null)
							return;
						using (var fs = new FileStream(dialog.FileName, System.IO.FileMode.Create))
						{
							image.Save(fs, BeldeVia.ImageFormat.PNG);
						}
					}
				}, () => true);
				// The rectangle is inset by half the thickness so the stroke's outer edge lies on
				// the drawing boundary; with thickness 40 it starts at (20,20) and is 40 narrower
				// and shorter.
				AddBorder = new RelayCommand(() => AddDrawingGroupChild(new GeometryDrawing(null, Pen.Clone(), new RectangleGeometry(new Rect(Pen.Thickness / 2, Pen.Thickness / 2, Drawing.Width - Pen.Thickness, Drawing.Height - Pen.Thickness)))));
				Invert = new RelayCommand(() =>
				{
					var target = RenderDrawingToBitmap();
					var wb = new WriteableBitmap(target);
					wb.Lock();

					var dst = (byte*)wb.BackBuffer;
					for (var i = 0; i < wb.PixelHeight * wb.PixelWidth; i++)
					{
						// All four bytes take 255 minus alpha, so the premultiplied colour always
						// equals alpha: opaque white becomes transparent and empty pixels become
						// opaque white.
						dst[0] = dst[1] = dst[2] = dst[3] = (byte)(255 - dst[3]);
						dst += 4;
					}
					wb.AddDirtyRect(new Int32Rect(0, 0, wb.PixelWidth, wb.PixelHeight));
					wb.Unlock();
					_history.Push(_drawingGroup.Children);
					_drawingGroup.Children = new DrawingCollection();
					AddDrawingGroupChild(new ImageDrawing(wb, new Rect(new System.Windows.Size(Drawing.Width, Drawing.Height))));
				});
				// The string must match a DrawingToolType name; Enum.Parse throws otherwise.
				SelectTool = new RelayCommand<string>(toolType => ToolType = (DrawingToolType)Enum.Parse(typeof(DrawingToolType), toolType));
				Clear = new RelayCommand(() => _Clear());
			}
		}

		public IToolViewerViewModel ToolViewerViewModel => _toolViewerViewModel.TryGetTarget(out var tvvm) ? tvvm : null;

		public ITool Tool => ToolViewerViewModel.Tool;

		public abstract string Name { get; }

		protected System.Windows.Size ViewSize
		{
			// Floored so the pixel sizes cast to int elsewhere match the drawing's width and
			// height.
			get { return new System.Windows.Size(Math.Floor(ToolViewerViewModel.View.Size.Width), Math.Floor(ToolViewerViewModel.View.Size.Height)); }
		}

		public abstract IRelayCommand Apply { get; }

		private void AddDrawingGroupChild(System.Windows.Media.Drawing d)
		{
			// Every child is wrapped in its own DrawingGroup. StartErasing, StopErasing and Undo
			// rely on this, since they treat children as groups.
			var childDrawingGroup = new DrawingGroup();
			childDrawingGroup.Children.Add(d);
			_drawingGroup.Children.Add(childDrawingGroup);
			Undo.RaiseCanExecuteChanged();
			ChangedSinceRender = true;
		}

		private void StartErasing(GeometryGroup lineGroup)
		{
			// Full drawing rectangle minus the widened stroke: everything outside the stroke stays
			// visible.
			_eraserCombinedGeometry = new CombinedGeometry
			{
				GeometryCombineMode = GeometryCombineMode.Exclude,
				Geometry1 = new RectangleGeometry(new Rect(0, 0, Drawing.Width, Drawing.Height)),
				Geometry2 = lineGroup.GetWidenedPathGeometry(Pen)
			};
			foreach (DrawingGroup childDrawingGroup in _drawingGroup.Children)
			{
				childDrawingGroup.ClipGeometry = _eraserCombinedGeometry;
			}
		}

		private void StopErasing()
		{
			if (_eraserCombinedGeometry == null)
				return;
			// Rendered while the clips are still set, so the bitmap holds the erased result.
			var image = RenderDrawingToBitmap();
			// A copy is pushed because the live collection is cleared below.
			_history.Push(new DrawingCollection(_drawingGroup.Children));
			foreach (DrawingGroup childDrawingGroup in _drawingGroup.Children)
			{
				childDrawingGroup.ClipGeometry = null;
			}
			_drawingGroup.Children.Clear();
			_drawingGroup.Children = null;
			_drawingGroup.Children = new DrawingCollection();
			// The erased result becomes a single bitmap child, so later strokes are no longer
			// clipped.
			AddDrawingGroupChild(new ImageDrawing(image, new Rect(new System.Windows.Size(Drawing.Width, Drawing.Height))));
			_eraserCombinedGeometry = null;
		}

		public virtual ViewKey ViewKey
		{
			get { return _viewKey; }
			set
			{
				// Offers to apply pending edits only when a view was already set; the first
				// assignment never prompts.
				if (_viewKey != null && ChangedSinceRender)
				{
					var answer = ToolViewerViewModel.UIView.ShowMessageBox(Resources.ApplyChangesToView, Resources.ChangeView, MessageBoxButton.YesNo, MessageBoxImage.Question);
					if (answer == MessageBoxResult.Yes)
						Apply.Execute(null);
				}
				_viewKey = value;
				// Switching views clears the editor (keeping history) and resizes it to the new
				// view.
				_Clear();
				Size = ViewSize;
			}
		}

		private System.Windows.Size Size
		{
			// If needed we could add the ability to resize the drawing from the UI
			set
			{
				Drawing.Width = value.Width;
				Drawing.Height = value.Height;
				var brush = Drawing.OpacityMask as DrawingBrush;
				// Viewbox and viewport are equal and absolute, so the brush maps drawing units
				// one-to-one with no stretch.
				brush.Viewbox = new Rect(value);
				brush.Viewport = new Rect(value);
			}
		}

		public void Add(System.Windows.Media.Drawing drawing)
		{
			// Loads a new base drawing: history is discarded and the result counts as unchanged.
			_history.Clear();
			_drawingGroup.Children.Clear();
			AddDrawingGroupChild(drawing);
			ChangedSinceRender = false;
		}

		public Rectangle Drawing { get; private set; }
		public Point Cursor { get; private set; }
		public Pen Pen { get; private set; }

		public Color? Color
		{
			get => _color;
			set => Set(ref _color, value);
		}

		public bool ChangedSinceRender { get; protected set; }

		public DrawingToolType ToolType
		{
			get { return _toolType; }
			set
			{
				_toolType = value;
				RaisePropertyChanged(nameof(ToolType));
			}
		}

		public void _Clear(bool deleteHistory = false)
		{
			if (deleteHistory)
				_history.Clear();
			else
				_history.Push(_drawingGroup.Children);
			_drawingGroup.Children = new DrawingCollection();
			ChangedSinceRender = true;
			Undo.RaiseCanExecuteChanged();
		}

		public unsafe IImage Render()
		{
			if (_drawingGroup.Children.Count == 0) return null;
			var target = RenderDrawingToBitmap();
			var input = new byte[target.PixelWidth * target.PixelHeight * 4];
			// Same alpha-to-Gray8 copy as Grow; a transparent pixel becomes 0 and opaque white
			// becomes 255.
			target.CopyPixels(input, target.PixelWidth * 4, 0);
			var wb = new WriteableBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Gray8, BitmapPalettes.Gray256);
			wb.Lock();
			var src = 3;
			var dst = (byte*)wb.BackBuffer;
			for (var y = 0; y < wb.PixelHeight; y++)
			{
				for (var x = 0; x < wb.PixelWidth; x++)
				{
					dst[x] = input[src];
					src += 4;
				}
				dst += wb.BackBufferStride;
			}
			wb.AddDirtyRect(new Int32Rect(0, 0, wb.PixelWidth, wb.PixelHeight));
			wb.Unlock();
			// Marks the current drawing as rendered, which stops ViewKey from prompting.
			ChangedSinceRender = false;
			return new WpfImage(wb);
		}

		public IRelayCommand SelectTool { get; private set; }

		public virtual IRelayCommand Clear { get; private set; }
		public IRelayCommand Undo { get; private set; }
		public IRelayCommand AddBorder { get; private set; }
		public IRelayCommand Invert { get; private set; }
		public IRelayCommand Close { get; internal set; }

		public IRelayCommand Grow { get; private set; }
		public IRelayCommand Dim { get; private set; }
		public IRelayCommand Import { get; private set; }
		public IRelayCommand Export { get; private set; }

		private RenderTargetBitmap RenderDrawingToBitmap()
		{
			// Each child is drawn in order into a 96-DPI Pbgra32 target the size of the drawing.
			var rtb = new RenderTargetBitmap((int)Drawing.Width, (int)Drawing.Height, 96, 96, PixelFormats.Pbgra32);
			var dv = new DrawingVisual();
			var dc = dv.RenderOpen();
			foreach (var drawing in _drawingGroup.Children)
			{
				dc.DrawDrawing(drawing);
			}
			dc.Close();
			rtb.Render(dv);
			return rtb;
		}
	}
}
