using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for ViewerFeatureIcon.xaml
    /// </summary>
    public partial class ViewerFeatureIcon : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes the control and takes the focus on a left mouse button press.
        /// </summary>
        public ViewerFeatureIcon()
        {
            InitializeComponent();
            // Preview runs before the inner thumbs handle the press, so the icon takes focus even
            // when a drag starts.
            this.PreviewMouseLeftButtonDown += (o, e) =>
            {
                this.Focus();
            };
        }

        #endregion Constructor

        /// <summary>
        /// The DataContext viewmodel for this view
        /// </summary>
        public ViewerFeatureIconViewModel ViewModel
        {
            get { return DataContext as ViewerFeatureIconViewModel; }
            set { DataContext = value; }
        }


        /// <summary>
        /// If you want to change its parent zoom then get it down to here, set the transform for zoom.
        /// </summary>
        public Transform ZoomTransform
        {
            get { return (Transform)GetValue(ZoomTransformProperty); }
            set { SetValue(ZoomTransformProperty, value); }
        }

        public static readonly DependencyProperty ZoomTransformProperty = DependencyProperty.Register(
           "ZoomTransform",
           typeof(Transform),
           typeof(ViewerFeatureIcon),
           new PropertyMetadata(Transform.Identity, (o, e) =>
           {
               // The new transform itself is unused, and any change only resets Position. It
               // becomes (0, 120) when a select-UI service exists and IsSelectUI is set, otherwise
               // (0, 0). Without a view model nothing moves.
               ViewerFeatureIcon viewerIcon = o as ViewerFeatureIcon;
               if (!ServiceLocator.Instance.IsRegistered<ISelectUIStateService>() ||
                   ServiceLocator.Instance.GetExistingInstance<ISelectUIStateService>() == null)
               {
                   if (viewerIcon.ViewModel != null)
                   {
                       viewerIcon.ViewModel.Position = new Point(0, 0);
                   }
                   return;
               }


               ISelectUIStateService selectUI = ServiceLocator.Instance.GetExistingInstance<ISelectUIStateService>();
               if (selectUI.IsSelectUI)
               {
                   if (viewerIcon.ViewModel != null)
                   {
                       viewerIcon.ViewModel.Position = new Point(0, 120);
                   }
               }
               else
               {
                   if (viewerIcon.ViewModel != null)
                   {
                       viewerIcon.ViewModel.Position = new Point(0, 0);
                   }
               }
           }));



        /// <summary>
        /// On change of the resize thumb drag, like dragging it somewhere 
        /// result in binding of ViewModel's FeatureSize
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // ViewModel must be set, since none of the thumb handlers check for null.
            ViewModel.ResizeDragDelta(new Vector(e.HorizontalChange, e.VerticalChange));
            // Handled stops the bubbling DragDelta from reaching the outer thumb, which would also
            // move the icon.
            e.Handled = true;
        }

        /// <summary>
        /// On Drag Completion of the resize thumb, its featuresize binding gets reset.
        /// </summary>
        private void ResizeThumb_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            ViewModel.ResizeDragCompleted();
            e.Handled = true;
        }

        /// <summary>
        /// Moving sizer thumb on drag delta change
        /// </summary>
        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Y runs upward, so dragging down lowers it. Both axes clamp at 0: from (10, 5), a
            // drag 8 px down gives (10, 0).
            ViewModel.Position = new Point(Math.Max(0, ViewModel.Position.X + e.HorizontalChange),
                                        Math.Max(0, ViewModel.Position.Y - e.VerticalChange));
            e.Handled = true;
        }
    }
}
