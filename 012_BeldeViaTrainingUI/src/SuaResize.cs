using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BeldeVia.Training;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI.SuaResize
{
    /// <summary>
    /// Resize limits of a green high detail tool. A resize size is a multiple of 4 between 96 and the
    /// largest image of the tool's database (images are not enlarged).
    /// </summary>
    public interface IGreenSuaResizeService
    {
        /// <summary>The largest allowed resize size.</summary>
        BeldeVia.Size SetMaxSize();

        /// <summary>
        /// Gives the largest image size, the allowed maximum and the factor (at most 1) that fits the
        /// largest image into it; true when the largest image exceeds the maximum.
        /// </summary>
        bool CheckImageSizeInvalid(out double ratio, out int maxWidth, out int maxHeight, out BeldeVia.Size imageSize);

        /// <summary>False when a manual resize size is set that lies outside the allowed range.</summary>
        bool CheckValidManualResizedImage();
    }

    public class GreenSuaResizeService : IGreenSuaResizeService
    {
        public const int MinimumSize = 96;

        private readonly Training.ITool tool;

        public GreenSuaResizeService(Training.ITool tool)
        {
            this.tool = tool;
        }

        public BeldeVia.Size SetMaxSize()
        {
            var largest = tool.Database.GetMaxImageSize();
            return new BeldeVia.Size(Math.Max(MinimumSize, (int)largest.Width & ~3), Math.Max(MinimumSize, (int)largest.Height & ~3));
        }

        public bool CheckImageSizeInvalid(out double ratio, out int maxWidth, out int maxHeight, out BeldeVia.Size imageSize)
        {
            imageSize = tool.Database.GetMaxImageSize();
            var max = SetMaxSize();
            maxWidth = (int)max.Width;
            maxHeight = (int)max.Height;
            ratio = imageSize.Width > 0 && imageSize.Height > 0 ? Math.Min(1d, Math.Min(maxWidth / imageSize.Width, maxHeight / imageSize.Height)) : 1d;
            return imageSize.Width > maxWidth || imageSize.Height > maxHeight;
        }

        public bool CheckValidManualResizedImage()
        {
            if (!(tool.ParametersBase is IGreenHighDetailParameters parameters))
                return true;
            var size = parameters.ResizeSize;
            // 0x0 is the automatic mode.
            if (size.Width == 0 && size.Height == 0)
                return true;
            var max = SetMaxSize();
            return size.Width >= MinimumSize && size.Height >= MinimumSize && size.Width <= max.Width && size.Height <= max.Height;
        }
    }

    /// <summary>
    /// A view image as the tool sees it after resizing.
    /// </summary>
    public class ResizedImageViewerViewModel : ViewModelBase
    {
        public ResizedImageViewerViewModel(BitmapSource image, int width, int height) : base(false)
        {
            Image = image;
            Width = width;
            Height = height;
        }

        public BitmapSource Image { get; }
        public int Width { get; }
        public int Height { get; }

        private string _Title;
        public string Title { get => _Title; set => Set(ref _Title, value); }
    }

    /// <summary>
    /// Shows a ResizedImageViewerViewModel (its DataContext) at the resized size.
    /// </summary>
    public class ResizedImageViewer : Window
    {
        public ResizedImageViewer()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            var image = new Image { Stretch = Stretch.Fill };
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ResizedImageViewerViewModel.Image)));
            image.SetBinding(WidthProperty, new Binding(nameof(ResizedImageViewerViewModel.Width)));
            image.SetBinding(HeightProperty, new Binding(nameof(ResizedImageViewerViewModel.Height)));
            Content = new ScrollViewer { Content = image, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, MaxWidth = SystemParameters.WorkArea.Width, MaxHeight = SystemParameters.WorkArea.Height };
            SetBinding(TitleProperty, new Binding(nameof(ResizedImageViewerViewModel.Title)));
        }
    }
}
