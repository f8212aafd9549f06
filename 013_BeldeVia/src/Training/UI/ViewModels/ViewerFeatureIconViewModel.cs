/*
 * Drives the feature-size icon over a tool viewer, following the tool's feature size and letting
 * the user resize it by dragging. The constructor subscribes to viewer property changes and
 * parameter ChangedAsync; Cleanup removes both. A ViewKey change resets Position, and a parameter
 * change on an empty name or either feature-size key reloads Size.
 */
using System;
using System.ComponentModel;
using System.Windows;

using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ViewerFeatureIconViewModel : ViewModelBase, IViewerFeatureIconViewModel
    {
        /// <summary>
        /// The viewer is held weakly; ViewerViewModel returns null once it has been collected.
        /// </summary>
        WeakReference viewerViewModel;
        public IToolViewerViewModel ViewerViewModel => viewerViewModel.Target as IToolViewerViewModel;

        public ViewerFeatureIconViewModel(IToolViewerViewModel viewerViewModel)
        {
            this.viewerViewModel = new WeakReference(viewerViewModel);
            ViewerViewModel.PropertyChanged += ParentPropertyChanged;
            ViewerViewModel.Tool.Parameters.ChangedAsync += ParametersChanged;

            Position = new System.Windows.Point(0, 0);
            Size = ViewerViewModel.Tool.Parameters.FeatureSize;
        }

        public override void Cleanup()
        {
            base.Cleanup();
            ViewerViewModel.PropertyChanged -= ParentPropertyChanged;
            ViewerViewModel.Tool.Parameters.ChangedAsync -= ParametersChanged;
        }

        void ParentPropertyChanged(object o, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ViewKey")
                Position = new System.Windows.Point(0, 0);
        }

        void ParametersChanged(string which)
        {
            if (which == "" || which == "sampling/feature_size" || which == "sampling/feature_scale")
                Size = ViewerViewModel.Tool.Parameters.FeatureSize;
        }

        System.Windows.Point _position;
        public System.Windows.Point Position
        {
            get => _position;
            set
            {
                _position = value;
                RaisePropertyChanged(nameof(Position));
            }
        }

        Size _size;
        public Size Size
        {
            get => _size;
            set
            {
                _size = value;
                RaisePropertyChanged(nameof(Size));
            }
        }

        public bool KeepAspectRatio => ViewerViewModel.Tool.Type != ToolType.Blue && ViewerViewModel.Tool.Type != ToolType.Red;

        public bool ShowRectangularFeatureGraphics
        {
            get
            {
                if (ViewerViewModel.Tool.Type == ToolType.Red)
                    return true;

                var blue_tool = ViewerViewModel.Tool as BeldeVia.IBlueTool;
                return blue_tool != null && blue_tool.Parameters.ShowRectangularFeatures;
            }
        }

        /// <summary>
        /// Scales drag deltas by the geometric mean of the sides. For 40 by 10 the mean is 20, w
        /// 0.5 and h 2; a drag of (4,-2) gives dx 2 and dy 4, and with KeepAspectRatio both become
        /// 2, giving 44 by 11 and keeping 4:1; otherwise 44 by 12. Sides are floored at 5/w and
        /// 5/h, here 10 and 2.5.
        /// </summary>
        public void ResizeDragDelta(Vector change)
        {
            var size = Size;

            var area = Math.Sqrt(size.Width * size.Height);
            var w = area / size.Width;
            var h = area / size.Height;

            var dx = w * change.X;
            var dy = -h * change.Y;

            if (KeepAspectRatio)
                dx = dy = Math.Min(dx, dy);

            dx = Math.Max(5.0 / w - size.Width, dx / w);
            dy = Math.Max(5.0 / h - size.Height, dy / h);

            size.Width += dx;
            size.Height += dy;
            Size = size;
        }

        public void ResizeDragCompleted()
        {
            // The size is committed without asking unless the aspect ratio is kept and the tool is
            // ready; then OK commits it and Cancel restores Size from the parameters.
            if (!KeepAspectRatio || !ViewerViewModel.Tool.Status.IsReady
                || System.Windows.MessageBox.Show(Properties.Resources.ChangingTheFeatureSizeWillResetTheTool, Properties.Resources.ChangingFeatureSize, MessageBoxButton.OKCancel, MessageBoxImage.Question)
                    == MessageBoxResult.OK)
            {
                ViewerViewModel.Tool.Parameters.FeatureSize = new Size(Size.Width, Size.Height);
            }
            else
            {
                Size = ViewerViewModel.Tool.Parameters.FeatureSize;
            }
        }
    }
}
