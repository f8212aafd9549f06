/*
 * Declares what a viewer view model exposes: a bitmap image with an inverse pose matrix, zoom,
 * focus and info text, and relay commands such as reset zoom and rename.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public interface IViewerViewModel : IViewSetsViewModel, IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Same signature as MVVM Light's ICleanup.Cleanup, which this interface also inherits
        /// through IViewModelBase.
        /// </summary>
        void Cleanup();

        IViewerView UIView { get; set; }
        ViewKey ViewKey { get; set; }
        string DisplayChannelFormat { get; set; }
        BitmapSource Image { get; }
        System.Windows.Media.Matrix InvViewPose { get; }

        IRelayCommand ResetZoom { get; }
        IRelayCommand Remove { get; }
        IRelayCommand Rename { get; }
        IRelayCommand AddSampleToSet { get; }

        bool ViewFocused { get; }
        string ViewInfo { get; }
        string ViewKeyString { get; }
        double Zoom { get; set; }
    }
}
