using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;
using System.Windows.Data;
using System.Collections.ObjectModel;

namespace BeldeVia.Training.UI
{
    using Point = System.Windows.Point;
    using Size = System.Windows.Size;
    using Vector = System.Windows.Vector;

    /// <summary>
    /// Viewer Usercontrol
    /// </summary>
    public partial class Viewer : UserControl, IViewerView
    {
        #region Constructor

        /// <summary>
        /// Sort remembered per grid and reapplied by SetDataGridSortingInfo whenever a region list
        /// changes. After the user sorts, each list holds at most one entry. The initial entry is
        /// score, highest first.
        /// </summary>
        List<SortDescription> _listSortLabels = new List<SortDescription>();
        List<SortDescription> _listSortMarkings = new List<SortDescription>();

        /// <summary>
        /// Default constructor sets Binding for properties of datacontext view model
        /// sets messenger for events of collection view model
        /// </summary>
        public Viewer()
        {
            InitializeComponent();

            //init sortlist
            _listSortLabels.Add(new SortDescription("Region.Score", ListSortDirection.Descending));
            _listSortMarkings.Add(new SortDescription("Region.Score", ListSortDirection.Descending));

            // Both bindings are two-way with the view model properties of the same name, so a
            // ViewKey set on either side follows the other.
            SetBinding(ViewKeyProperty, new Binding(nameof(ViewerViewModel.ViewKey))
            {
                Mode = BindingMode.TwoWay
            });
            SetBinding(DisplayChannelFormatProperty, new Binding(nameof(ViewerViewModel.DisplayChannelFormat))
            {
                Mode = BindingMode.TwoWay
            });

            // Zoom via mouse scroll wheel
            scrollViewer.PreviewMouseWheel += (o, a) =>
            {
                // Marked handled so the wheel always zooms and never scrolls the ScrollViewer.
                a.Handled = true;
                if (zoomPanCanvas.Children.Count == 0) return;
                // One notch (Delta 120) gives e^0.12, about 1.127, and the opposite notch about
                // 0.887, so in and out cancel exactly. There is no lower bound.
                double zoomFactor = Math.Exp(a.Delta / 1000.0);
                // Caps the total zoom at 200: at Zoom 190 a factor of 1.127 is cut to about 1.053.
                if (ViewModel.Zoom * zoomFactor > 200) zoomFactor = 200 / ViewModel.Zoom;
                Point mouse = a.GetPosition(zoomPanCanvas);
                // Scale about the mouse point. A LayoutTransform ignores translation, so the shift
                // this centred scale implies is applied by scrolling instead.
                var zoom = new ScaleTransform() { ScaleX = zoomFactor, ScaleY = zoomFactor, CenterX = mouse.X, CenterY = mouse.Y };
                // Taken through the existing transforms before the new scale is inserted, so the
                // shift is in scrolled-content units and the point under the cursor stays fixed.
                Vector offset = transformGroup.Value.Transform(new Vector(zoom.Value.OffsetX, zoom.Value.OffsetY));
                // Inserted first so it acts in canvas coordinates, ahead of all earlier zooms. The
                // group grows by one per wheel step until ResetZoom clears it.
                transformGroup.Children.Insert(0, zoom);
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - offset.X);
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - offset.Y);
                var m = transformGroup.Value;
                // Uniform scale read back from the combined matrix: a fit zoom of 0.5 followed by
                // one notch in gives about 0.564.
                ViewModel.Zoom = Math.Sqrt(m.M11 * m.M11 + m.M12 * m.M12);
            };

            // Pan via left mouse drag
            Point mouseDown = new Point();
            Point scrollOffset = new Point();
            // Attached only between button down and up. Capturing keeps moves arriving when the
            // pointer leaves the control.
            MouseEventHandler mouseMoveHandler = (o, a) =>
            {
                if (!IsMouseCaptured) CaptureMouse();
                // Content follows the pointer: dragging 30 px right from a start offset of 100
                // scrolls to 70.
                Vector offset = mouseDown - a.GetPosition(scrollViewer);
                // The cursor shows which axes can still scroll, and No when the image fits both
                // ways.
                if (scrollViewer.ScrollableWidth == 0 && scrollViewer.ScrollableHeight == 0)
                    Cursor = Cursors.No;
                else if (scrollViewer.ScrollableWidth == 0)
                    Cursor = Cursors.ScrollNS;
                else if (scrollViewer.ScrollableHeight == 0)
                    Cursor = Cursors.ScrollWE;
                else
                    Cursor = Cursors.ScrollAll;
                offset += (Vector)scrollOffset;
                scrollViewer.ScrollToHorizontalOffset(offset.X);
                scrollViewer.ScrollToVerticalOffset(offset.Y);
            };

            MouseLeftButtonDown += (o, a) =>
            {
                Focus();
                // No pan starts while another element holds the mouse capture or while Shift is
                // held.
                if (Mouse.Captured != null || Keyboard.Modifiers == ModifierKeys.Shift) return;
                if (zoomPanCanvas.Children.Count == 0) return;
                mouseDown = a.GetPosition(scrollViewer);
                // The start point and offsets are kept so each move scrolls relative to where the
                // drag began, not step by step.
                scrollOffset = new Point(scrollViewer.HorizontalOffset, scrollViewer.VerticalOffset);
                MouseMove += mouseMoveHandler;
            };

            MouseLeftButtonUp += (o, a) =>
            {
                // Detached here, so a press without any movement still leaves no handler attached.
                MouseMove -= mouseMoveHandler;
                ReleaseMouseCapture();
                Cursor = Cursors.Arrow;
            };

            DataContextChanged += (o, e) =>
            {
                if (ViewModel != null)
                {
                    ViewModel.UIView = this;

                    // Check if a view model was replaced with another one that works on the same database, in this case the view is assumed to be unchanged and to preserve its ViewKey
                    var oldViewModel = e.OldValue as ViewerViewModel;
                    // A null old view model counts as the same database. The new view model must
                    // implement IViewSetsViewModel, or the cast throws.
                    bool isOtherDatabase = oldViewModel != null && oldViewModel.Database != ((IViewSetsViewModel)ViewModel).Database;
                    bool isViewKeyInvalid = ViewModel.ViewKey == null && ViewKey != null;
                    // The view's key carries over only when the database is unchanged and the new
                    // view model has no ViewKey.
                    if (!isOtherDatabase && isViewKeyInvalid)
                    {
                        ViewModel.ViewKey = ViewKey;
                    }
                }
            };

            // on Collection Changed of Region lists
            // reapply the sorting of the lists
            Messenger.Default.Unregister<RegionListCollectionChangedMessage>(this);
            Messenger.Default.Register<RegionListCollectionChangedMessage>(this, (m) =>
            {
                SetDataGridSortingInfo(m.LabelsOrMarkings);
            });
        }
        #endregion Constructor

        #region IViewerView interface implementation

        /// <summary>
        /// The DataContext viewmodel for this view
        /// </summary>
        public IViewerViewModel ViewModel
        {
            get { return DataContext as IViewerViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Shows a message box with the given information.
        /// </summary>
        /// <param name="messageBoxText"></param>
        /// <param name="caption"></param>
        /// <param name="button"></param>
        /// <param name="icon"></param>
        /// <returns></returns>
        MessageBoxResult IViewerView.ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return WindowService.ShowMessageBox(messageBoxText, caption, button, icon);
        }

        public Size DisplaySize { get { return new Size(ActualWidth, ActualHeight); } }
        public EditingMode EditingMode { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public Effect ImageEffect { get; set; }

        /// <summary>
        /// Reset the zoom range of the viewer to fit the image.
        /// </summary>
        public void ResetZoom()
        {
            // Clearing first drops every wheel zoom, so without a ViewKey the image falls back to
            // identity scale.
            transformGroup.Children.Clear();
            if (ViewModel?.ViewKey == null) return;
            Size size = new Size(((IViewSetsViewModel)ViewModel).Marking.ImageInfo.Width, ((IViewSetsViewModel)ViewModel).Marking.ImageInfo.Height);

            // A tool viewer fits its View's size instead of the image, except while editing a
            // region of interest.
            if(ViewModel is IToolViewerViewModel)
            {
                var toolViewerViewModel = ViewModel as IToolViewerViewModel;
                if (toolViewerViewModel.View != null && !(toolViewerViewModel.EditorViewModel is RegionOfInterestViewModel))
                    size = toolViewerViewModel.View.Size.wpf();
            }          
            // Fits the whole image: an 800 x 600 viewport and a 1600 x 900 image give min(0.5,
            // 0.667) = 0.5.
            double zoom = Math.Min(scrollViewer.ActualWidth / size.Width, scrollViewer.ActualHeight / size.Height);
            transformGroup.Children.Add(new ScaleTransform() { ScaleX = zoom, ScaleY = zoom });
            ViewModel.Zoom = zoom;
        }

        #endregion IViewerView interface implementation

        /// <summary>
        /// Bind command on this view to another command
        /// </summary>
        /// <param name="cmd1">command of this view</param>
        /// <param name="cmd2">Command to bind to cmd1</param>
        protected void BindCommand(ICommand cmd1, ICommand cmd2)
        {
            // Execute and CanExecute of cmd1 are forwarded to cmd2 with the same parameter.
            CommandBindings.Add(new CommandBinding(
                        cmd1,
                        (o2, e2) =>
                        {
                            cmd2.Execute(e2.Parameter);
                        },
                        (o2, e2) =>
                        {
                            e2.CanExecute = cmd2.CanExecute(e2.Parameter);
                        }));
        }

        /// <summary>
        /// Change Database and its ViewModel
        /// Obsolete - Use ViewKey Property leave the settings of ViewModel set by the outside
        /// </summary>
        [Obsolete("Directly accessing the Database through the View is deprecated, use the ViewModel instead.")]
        public IDatabase Database
        {
            get { return (ViewModel as IViewSetsViewModel)?.Database; }
            set
            {
                (ViewModel as BeldeVia.UI.ViewModels.IViewModelBase)?.Cleanup();
                // Bindings made for the old view model are dropped. The new view model replaces
                // the DataContext and goes through the DataContextChanged handler.
                CommandBindings.Clear();
                ViewModel = ServiceLocator.Instance.GetNewInstance<IViewerViewModelFactory>().Create(value);
            }
        }

        public static readonly DependencyProperty ViewKeyProperty = DependencyProperty.Register(
           "ViewKey",
           typeof(ViewKey),
           typeof(Viewer),
           new FrameworkPropertyMetadata
           {
               PropertyChangedCallback = (o, e) =>
               {
                   // Forwarded only when a view model exists. Otherwise the key stays on the view,
                   // where the DataContextChanged handler can hand it over later.
                   Viewer viewer = o as Viewer;
                   if (viewer.ViewModel != null)
                   {
                       viewer.ViewModel.ViewKey = (ViewKey)e.NewValue;
                   }
               }
           });
        public ViewKey ViewKey
        {
            get { return (ViewKey)GetValue(ViewKeyProperty); }
            set { SetValue(ViewKeyProperty, value); }
        }

        /// <summary>
        /// Throws if the view model is null or is not an IViewSetsViewModel.
        /// </summary>
        public IMarking Marking => ((IViewSetsViewModel)ViewModel).Marking;

        /// <summary>
        /// Null unless the view model is a ToolViewerViewModel.
        /// </summary>
        public IView View => (ViewModel as ToolViewerViewModel)?.View;

        public static readonly DependencyProperty DisplayChannelFormatProperty = DependencyProperty.Register(
           "DisplayChannelFormat",
           typeof(string),
           typeof(Viewer),
           new PropertyMetadata(""));
        public string DisplayChannelFormat
        {
            get { return (string)GetValue(DisplayChannelFormatProperty); }
            set { SetValue(DisplayChannelFormatProperty, value); }
        }

        /// <summary>
        /// Catch return key press to change PropertyChange mechanism from LostFocus to PropertyChanged
        /// </summary>
        private void UpdateTextBoxSource(object sender, KeyEventArgs e)
        {
            // Only Return is marked handled; other keys route on.
            if (e.Key == Key.Return)
                e.Handled = true;
        }

        /// <summary>
        /// Called when viewer is loaded, resets the zoom and center the image.
        /// </summary>
        private void InitializeZoomWhenViewerIsLoaded(object sender, RoutedEventArgs e)
        {
            ResetZoom();
        }

        /// <summary>
        /// Sets SortDescription of ColumnHeaderColors based on the filter order in IRegionListFilterService.
        /// </summary>
        public void SetDataGridSortingInfo(int LabelsOrMarkings)
        {
            // 0 - Labels, 1 - Markings
            DataGrid tempDataGrid=null;
            List<SortDescription> tempSortDesc=null;

            // Invoke runs synchronously on the UI thread, so the message handler may call this
            // from any thread.
            this.Dispatcher.Invoke((Action)(() =>
            {
                // 0 selects the labels grid, and any other value selects the markings grid.
                if (LabelsOrMarkings == 0)
                {
                    tempDataGrid = dgLabels;
                    tempSortDesc = _listSortLabels;
                }
                else
                {
                    tempDataGrid = dgMarkings;
                    tempSortDesc = _listSortMarkings;
                }

                // bound data grids sort description not working hence enabling below code
                var dataView = CollectionViewSource.GetDefaultView(tempDataGrid.ItemsSource);
                // Without an ItemsSource there is no view, and only the column glyphs are set.
                if (dataView != null)
                {
                    // remove if any default sort
                    dataView.SortDescriptions.Clear();
                }

                foreach (DataGridColumn col in tempDataGrid.Columns)
                {
                    // Get sort description for the column header
                    SortDescription sortDesc = tempSortDesc.Where(a => a.PropertyName.Equals(col.SortMemberPath)).FirstOrDefault();

                    // If found mentioned sorting info save for the grid, else dont change to what it was
                    if (sortDesc.PropertyName != null)
                    {
                        col.SortDirection = sortDesc.Direction;

                        // bound data grids sort description not working hence enabling below code
                        if (dataView != null)
                        {
                            dataView.SortDescriptions.Add(sortDesc);
                        }
                    }
                }
            }));
        }



        /// <summary>
        /// Stores labels list view sorted columns in the order user selects
        /// </summary>
        private void dgLabels_Sorting(object sender, DataGridSortingEventArgs e)
        {
            DataGridColumn dg = e.Column;

            if (dg != null)
            {
                // Clearing keeps only the most recently clicked column.
                _listSortLabels.Clear();
                // This runs before the DataGrid sorts, so SortDirection still holds the previous
                // direction. The saved entry is the direction this click moves to.
                if (!dg.SortDirection.HasValue || dg.SortDirection == ListSortDirection.Descending)
                {
                    _listSortLabels.Add(new SortDescription(dg.SortMemberPath, ListSortDirection.Ascending));
                }
                else if (dg.SortDirection == ListSortDirection.Ascending)
                {
                    _listSortLabels.Add(new SortDescription(dg.SortMemberPath, ListSortDirection.Descending));
                }
            }
        }

        /// <summary>
        /// Stores markings list view sorted columns in the order user selects
        /// </summary>
        private void dgMarkings_Sorting(object sender, DataGridSortingEventArgs e)
        {
            DataGridColumn dg = e.Column;

            if (dg != null)
            {
                // Same rule as dgLabels_Sorting: only the last column is kept, saved with the
                // direction the click moves to.
                _listSortMarkings.Clear();
                if (!dg.SortDirection.HasValue || dg.SortDirection == ListSortDirection.Descending)
                {
                    _listSortMarkings.Add(new SortDescription(dg.SortMemberPath, ListSortDirection.Ascending));
                }
                else if (dg.SortDirection == ListSortDirection.Ascending)
                {
                    _listSortMarkings.Add(new SortDescription(dg.SortMemberPath, ListSortDirection.Descending));
                }
            }
        }

        private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // A hidden list keeps its old margin until a scroll change happens while it is
            // visible.
            if (spRegionList.Visibility != Visibility.Visible)
                return;

            ScrollViewer viewer = sender as ScrollViewer;

            // The right margin grows from 5 to 20 while the vertical scroll bar shows, and the
            // bottom margin likewise for the horizontal one.
            int newHorizontalMargin = 5;
            if (viewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                newHorizontalMargin = 20;

            int newBottomMargin = 5;
            if (viewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
                newBottomMargin = 20;

            spRegionList.Margin = new Thickness(0, 0, newHorizontalMargin, newBottomMargin);
        }
    }
}
