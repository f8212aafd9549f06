/*
 * Drives the resizable feature icon shown in a tool viewer. Its Size follows the tool's feature
 * size, or the patch size for high-detail parameters. A drag gesture resizes the icon, and the
 * result is written back to the tool parameters when the drag completes. The parent viewer is held
 * weakly, and the constructor subscribes to its PropertyChanged and to the parameters'
 * ChangedAsync; Cleanup removes both handlers. Position returns to the origin whenever the
 * parent's ViewKey changes.
 */
using System;
using System.Windows;
using System.ComponentModel;

using BeldeVia.Training;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ViewerFeatureIconViewModel : ViewModelBase, IViewerFeatureIconViewModel
    {
        /// <summary>
        /// Weak link to the parent viewer. Members here read through ViewerViewModel without a null
        /// check, so they assume the parent is still alive.
        /// </summary>
        WeakReference viewerViewModel;
        public ViewerFeatureIconViewModel(IToolViewerViewModel viewerViewModel)
            : base(false)
        {
            this.viewerViewModel = new WeakReference(viewerViewModel);
            this.ViewerViewModel.PropertyChanged += new PropertyChangedEventHandler(ParentPropertyChanged);
            this.ViewerViewModel.Tool.ParametersBase.ChangedAsync += ParametersChanged;
            // initial values
            Position = new Point(0.0, 0.0);
            // Only the initial size is chosen by parameter type; for any other type Size keeps its
            // default value.
            if (ViewerViewModel.Tool.ParametersBase is IToolParameters)
            {
                ChangeIconSizeByFeatureSize();
            }
            else if (ViewerViewModel.Tool.ParametersBase is IRedHighDetailParameters)
            {
                ChangeIconSizeByPatchSize();
            }
        }

        #region Implementation of IViewModelBase
        public override void Cleanup()
        {
            base.Cleanup();
            // Unsubscribing with a new delegate works because delegates to the same method on the
            // same target compare equal.
            this.ViewerViewModel.PropertyChanged -= new PropertyChangedEventHandler(ParentPropertyChanged);
            this.ViewerViewModel.Tool.ParametersBase.ChangedAsync -= ParametersChanged;
        }
        #endregion Implementation of IViewModelBase

        void ParentPropertyChanged(object o, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ViewKey")
            {
                Position = new Point(0.0, 0.0);
            }
        }

        void ParametersChanged(string which)
        {
            // An empty name or either sampling key recomputes from the feature size; with
            // high-detail parameters that call returns at its failed cast, so only the patch_size
            // key resizes them.
            if (which == "" || which == "sampling/feature_size" || which == "sampling/feature_scale")
            {
                ChangeIconSizeByFeatureSize();
            }
            else if (which == "training_parameters/patch_size")
            {
                ChangeIconSizeByPatchSize();
            }
        }

        void ChangeIconSizeByFeatureSize()
        {
            IToolParameters parameters = ViewerViewModel.Tool.ParametersBase as IToolParameters;
            if (parameters == null)
            {
                return;
            }
            Size = parameters.FeatureSize;
        }

        void ChangeIconSizeByPatchSize()
        {
            IRedHighDetailParameters parameters = ViewerViewModel.Tool.ParametersBase as IRedHighDetailParameters;
            if (parameters == null)
            {
                return;
            }
            string patchSize = parameters.PatchSize;
            if (patchSize == null)
            {
                return;
            }
            // PatchSize must read WIDTHxHEIGHT with a lowercase x. For example, "32x16" gives
            // width 32 and height 16. "32", "32x16x3" or a non-integer part leaves Size unchanged.
            string[] tokens = patchSize.Split('x');
            if (tokens.Length != 2)
            {
                return;
            }
            int width;
            if (!int.TryParse(tokens[0], out width))
            {
                return;
            }
            int height;
            if (!int.TryParse(tokens[1], out height))
            {
                return;
            }
            Size = new BeldeVia.Size(width, height);
        }

        #region Properties
        public IToolViewerViewModel ViewerViewModel
        { 
            get 
            {
                return viewerViewModel.Target as IToolViewerViewModel;
            } 
        }

        Point _position;
        public Point Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                RaisePropertyChanged("Position");
            }
        }

        BeldeVia.Size _size;
        public BeldeVia.Size Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                RaisePropertyChanged("Size");
            }
        }

        public bool KeepAspectRatio
        {
            get
            {
                // The aspect ratio is locked for every tool type except RedLegacy and BlueRead.
                return ViewerViewModel.Tool.Type != BeldeVia.ToolType.RedLegacy && ViewerViewModel.Tool.Type != BeldeVia.ToolType.BlueRead;
            }
        }

        public bool ShowRectangularFeatureGraphics
        {
            get
            {
                // BlueRead always draws rectangular features; other blue tools follow their
                // parameter, and tools that are not blue never do.
                if (ViewerViewModel.Tool.Type == BeldeVia.ToolType.BlueRead) return true;
                IBlueTool blueTool = ViewerViewModel.Tool as IBlueTool;
                if (blueTool == null) return false;
                return blueTool.Parameters.ShowRectangularFeatures;
            }
        }
        #endregion Properties

        public void ResizeDragDelta(BeldeVia.Vector change)
        {
            BeldeVia.Size size = Size;
            // surface is the geometric mean of width and height, and the scales relate each side
            // to it. For a 100x25 icon, surface is 50, scaleX is 0.5 and scaleY is 2.
            double surface = Math.Sqrt(size.Width * size.Height);
            double scaleX = surface / size.Width;
            double scaleY = surface / size.Height;
            double changeX = scaleX * change.X;
            // Y is negated so that an upward drag, which has negative screen Y, makes the height
            // larger.
            double changeY = -scaleY * change.Y;

            if (KeepAspectRatio)
            {
                // With the aspect locked, both axes take the smaller scaled change, so the icon
                // moves by the lesser of the two.
                changeX = changeY = Math.Min(changeX, changeY);
            }
            // ensure thumbnail not smaller than 5x5 pixels
            changeX = Math.Max(5 / scaleX - size.Width, changeX / scaleX);
            // Dividing by the scale undoes the earlier multiplication. The bound keeps the new
            // width at least 5/scaleX and the new height at least 5/scaleY, which for 100x25 is 10
            // and 2.5.
            changeY = Math.Max(5 / scaleY - size.Height, changeY / scaleY);

            size.Width += changeX;
            size.Height += changeY;

            Size = size;
        }

        public void ResizeDragCompleted()
        {
            // Only IToolParameters can store the result, so for other parameter types the dragged
            // size stays on the icon alone.
            IToolParameters parameters = ViewerViewModel.Tool.ParametersBase as IToolParameters;
            if (parameters == null)
            {
                return;
            }
            // With the aspect locked and the tool ready, the user must confirm, because a new
            // feature size resets the tool. Cancel snaps the icon back to the stored feature size.
            // In every other case the size is written without asking.
            if (KeepAspectRatio && ViewerViewModel.Tool.Status.IsReady)
            {
                if (MessageBox.Show(BeldeVia.UI.Properties.Resources.ChangingTheFeatureSizeWillResetTheTool, BeldeVia.UI.Properties.Resources.ChangingFeatureSize, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    parameters.FeatureSize = new BeldeVia.Size(Size.Width, Size.Height);
                }
                else
                {
                    Size = parameters.FeatureSize;
                }
            }
            else
            {
                parameters.FeatureSize = new BeldeVia.Size(Size.Width, Size.Height);
            }
        }
    }
}
