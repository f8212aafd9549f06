using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;

using System.Windows;
using GalaSoft.MvvmLight;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace BeldeVia.UI.ViewModels
{
    public class ViewOverlayViewModel : ViewModelBase, IViewOverlayViewModel
    {
        IView _view = null;
        /// <summary>
        /// Static and weak-keyed, so one converted mask is shared by all overlays and lives only as
        /// long as its IImage.
        /// </summary>
        private static ConditionalWeakTable<IImage, BitmapSource> maskCache = new ConditionalWeakTable<IImage, BitmapSource>();

        public ViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context)
        {
            // Messages keep the mode flags in sync. Initial values come from the services when
            // registered, otherwise they stay false.
            Messenger.Default.Register<IsExpertModeChangedMessage>(
                this,
                m => IsExpertMode = m.IsExpertMode);
                
            Messenger.Default.Register<IsPreviewModeChangedMessage>(
                this,
                m => IsPreviewMode = m.IsPreviewMode);

            if (ServiceLocator.Instance.IsRegistered<IExpertModeStateService>())
                IsExpertMode = ServiceLocator.Instance.GetExistingInstance<IExpertModeStateService>().IsExpertMode;

            if (ServiceLocator.Instance.IsRegistered<IPreviewModeStateService>())
                IsPreviewMode = ServiceLocator.Instance.GetExistingInstance<IPreviewModeStateService>().IsPreviewMode;

            Parent = parent;
            Tool = tool;
            Context = context;
        }

        public virtual void Update()
        {
        }

        public System.Windows.Media.ImageSource MaskImage
        {
            get
            {
                if (View != null && View.HasMask)
                {
                    // The conversion runs once per mask image. Freezing makes the bitmap immutable
                    // so it can be shared.
                    return maskCache.GetValue(View.Mask,
                        (IImage img) =>
                        {
                            BitmapSource bmp = img.BitmapSource().ToOpacityMask();
                            bmp.Freeze();
                            return bmp;
                        });
                }
                else
                {
                    return null;
                }
            }
        }

        public System.Windows.Media.Matrix Pose
        {
            // Pose, RelPose, RefPose and InvPose all require View to be set.
            get => View.Pose.toMatrix();
        }

        public System.Windows.Media.Matrix RelPose
        {
            get
            {
                // Pose followed by the inverse reference pose. For example, a pose translating by
                // (10,0) and a reference translating by (4,0) give (6,0).
                var refPose = View.RefPose.toMatrix();
                refPose.Invert();
                return System.Windows.Media.Matrix.Multiply(View.Pose.toMatrix(), refPose);
            }
        }

        public System.Windows.Media.Matrix RefPose
        {
            get => View.RefPose.toMatrix();
        }

        public System.Windows.Media.Matrix InvPose
        {
            get
            {
                var Transform = View.Pose.wpf();

                // The rotation angle is taken from the first row and removed, leaving only the
                // reciprocal axis scales. A pose of scale 2 rotated 90° gives theta 90° and scales
                // 2 and 2, so the result is 0.5, 0.5. A zero scale gives infinity.
                double theta = System.Math.Atan2(Transform.M12, Transform.M11);
                double c = System.Math.Cos(theta);
                double s = System.Math.Sin(theta);

                double M22 = c * Transform.M22 - s * Transform.M21;
                double M11 = c * Transform.M11 + s * Transform.M12;

                var result = System.Windows.Media.Matrix.Identity;

                result.Scale(1 / M11, 1 / M22);
                return result;
            }
        }

        public virtual IView View
        {
            get => _view;
            private set
            {
                // MaskImage is refreshed only when the view reference actually changes.
                if (Set(ref _view, value))
                {
                    RaisePropertyChanged(nameof(MaskImage));
                }
            }
        }

        public virtual void Initialize(IView view)
        {
            View = view;
            // Runs after the view is set so derived overlays read the new view.
            Update();
        }

        public IViewOverlayViewModelParent Parent { get; }
        public ITool Tool { get; }
        public IDrawingContext Context { get; }

        Rect selectionRectangle;

        public Rect SelectionRectangle
        {
            get => selectionRectangle;
            set
            {
                selectionRectangle = value;
                RaisePropertyChanged(nameof(SelectionRectangle));
            }
        }

        bool _IsExpertMode;
        public bool IsExpertMode
        {
            get => _IsExpertMode;
            private set => Set(ref _IsExpertMode, value);
        }

        bool _IsPreviewMode;

        public bool IsPreviewMode
        {
            get => _IsPreviewMode; 
            private set => Set(ref _IsPreviewMode, value);
        }
    }

}
