/*
 * Drives the viewer for one tool's database. It tracks the selected view key and loads that view's
 * image on a background task into a lock-guarded cache. It also exposes the pose, clip geometry,
 * overlay visibility and editor that the view binds to. The constructor wires commands, a
 * parameter listener, a status listener, a view-key registration and messenger handlers, and
 * Cleanup unsubscribes each of these. A new key from SetViewKey, a new display channel format, a
 * sampling parameter change and a view ROI message each call LoadViewImage and then raise property
 * changes. Commands re-query their enabled state through RaiseCanExecuteChanged when busy status,
 * the editor or the view changes.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System.ComponentModel;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using BeldeVia;
using BeldeVia.UI;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using BeldeVia.Training;
using BeldeVia.UI.ViewModels;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using Microsoft.Win32;
using BeldeVia.Training.UI;
using BeldeVia.UI.Properties;
using BeldeVia.Common.Utilities;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// Registers itself in the view key service as the key provider for its tool's database.
  /// </summary>
  public class ToolViewerViewModel : ViewerViewModel, IToolViewerViewModel, IViewKeyProvider
  {
    #region fields

    /// <summary>
    /// Backing field of ViewOverlayViewModel; DatabaseChangedHandler clears it directly when the
    /// key no longer resolves to a view.
    /// </summary>
    private IViewOverlayViewModel _viewModel;

    private IEditorViewModel editorViewModel;
    /// <summary>
    /// Region-of-interest editor used only while the key has a negative index, which addresses a
    /// whole frame. It is kept apart from editorViewModel and cleaned up once a view index is
    /// selected again.
    /// </summary>
    private IEditorViewModel tmpEditorViewModel;

    /// <summary>
    /// Previews are requested at this fraction of the display width: a 1920-pixel display gives 480
    /// pixels.
    /// </summary>
    private double _previewImageScaleFactor = 0.25;

    /// <summary>
    /// Last loaded image for the current key; null while a load is pending, after a cancellation or
    /// after a failed load.
    /// </summary>
    private BitmapSource cachedViewImage;
    /// <summary>
    /// Guards cachedViewImage and cts, and is also the monitor on which ViewImage waits and the
    /// loader pulses.
    /// </summary>
    private readonly object cachedViewImageMutex = new object();
    /// <summary>
    /// Cancels the pending background load when LoadViewImage starts a newer one.
    /// </summary>
    private CancellationTokenSource cts;

    private bool _AllowCreateModelIfBlueTool = true;

    private ListSortDirection _SortDirectionLabelsClass;
    private ListSortDirection _SortDirectionLabelsScore;

    #endregion

    #region ctor
    /// <summary>
    /// Subscriptions made here to parameter changes, status changes, the view key service and the
    /// messenger are all released in Cleanup.
    /// </summary>
    public ToolViewerViewModel(IToolDatabase database) : base(database)
    {
      (Tool as BeldeVia.ITool).ParametersBase
          .ChangedAsync += ParameterChangedHandler;
      (Tool.Status as INotifyPropertyChanged).PropertyChanged += ToolStatusChangedHandler;

      ViewerFeatureIconViewModel = new ViewerFeatureIconViewModel(this);

      ServiceLocator.Instance.GetExistingInstance<IViewKeyService>().AddViewKey(Database.Tool, this);

      // The registration uses Tool as its token, so only messages sent for this tool arrive. That
      // includes the one Process sends after processing, which makes the viewer reload its image
      // and re-read the pose and clip.
      Messenger.Default.Register<SelectedViewROIChangedMessage>(this, Tool, m =>
      {
        LoadViewImage();

        RaisePropertyChanged("Image");
        RaisePropertyChanged("ViewImage");
        RaisePropertyChanged("ViewImagePreview");
        RaisePropertyChanged("ViewFocused");
        RaisePropertyChanged("InvViewPose");
        RaisePropertyChanged("ViewClipGeometry");
      });

      // Every command that changes the database is disabled while the tool is processing.
      AcceptView = new RelayCommand(() => ViewOverlayViewModel.Accept(), () => ViewOverlayViewModel != null && !Tool.Status.Processing.IsBusy);
      ClearMarking = new RelayCommand(() => Database.ClearViews(ViewKey.ToFilterString(), ClearViewMode.Marking), () => ViewKey != null && !Tool.Status.Processing.IsBusy);
      ClearLabels = new RelayCommand(() => Database.ClearViews(ViewKey.ToFilterString(), ClearViewMode.Label), () => ViewKey != null && !Tool.Status.Processing.IsBusy);
      ClearMarkingAndLabels = new RelayCommand(() => Database.ClearViews(ViewKey.ToFilterString(), ClearViewMode.Both), () => ViewKey != null && !Tool.Status.Processing.IsBusy);

      // Clears the key's markings first, then processes on a worker thread and tells the busy
      // service, if it is registered, that a long operation follows. It is enabled only for
      // viewers that are not label-only. When IsRedGreenFocusedOnly is set, only legacy green and
      // red tools qualify.
      Process = new RelayCommand(() =>
      {
        Database.ClearViews(ViewKey.ToFilterString(), ClearViewMode.Marking);

        if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
        {
          ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation(true);
        }

        // On success the ROI-changed message refreshes this viewer. Library exceptions are shown
        // in a message box marshalled to the UI thread.
        Task.Run(() =>
        {
          try
          {
            Database.Process(ViewKey.ToFilterString());
            Messenger.Default.Send(new SelectedViewROIChangedMessage(), Tool);
          }
          catch (BeldeVia.Exception exception)
          {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
              UIView.ShowMessageBox(exception.Message, Resources.Generic_Process, MessageBoxButton.OK, MessageBoxImage.Error);
            });
          }
        });
      }, () => !IsLabelOnly && (!IsRedGreenFocusedOnly
        ? ViewKey != null && !Tool.Status.Processing.IsBusy
        : (Tool.Type == ToolType.GreenLegacy || Tool.Type == ToolType.RedLegacy) && ViewKey != null && !Tool.Status.Processing.IsBusy));
    // Flips the train flag of the current labeled view, reading the old flag first so the
    // validation below applies only when adding.
    ToggleTrainFlag = new RelayCommand(() =>
      {
        var oldTrain = (View as ILabeledView).Train;

        var message = string.Empty;
        var filter = ViewKey.ToFilterString();
        // Only adding a red tool's view is validated. GetValidTrainingSet may narrow the filter,
        // or set it to null and fill message. A null filter leaves the flag unchanged, and any
        // message is shown as an error.
        if (!oldTrain && Tool is IRedTool)
        {
          Database.GetValidTrainingSet(new List<Tuple<string, IView>> { new Tuple<string, IView>(filter, View) }, ref filter, out message);
        }

        if (filter != null)
          Database.SetTrainFlag(filter, !(View as ILabeledView).Train);

        if (!string.IsNullOrEmpty(message))
          WindowService.ShowMessageBox(message, BeldeVia.UI.Properties.Resources.DatabaseCommands_AddViewsToTrainingSet_Title, MessageBoxButton.OK, MessageBoxImage.Error);

      }, () => View is ILabeledView);
      // Asks first what to include (image, focused view, marking, zoom) and then where to save;
      // cancelling either dialog writes nothing.
      ExportView = new RelayCommand(() =>
      {
        var data = new SaveImageData
        {
          Image = true,
          Focused = true,
          Marking = true,
          Zoom = 1.0,
        };
        var dlg = new Dialog { Title = Resources.ViewCommand_ExportViews, DataContext = data };
        if (dlg.ShowDialog() != true)
          return;

        SaveFileDialog dialog = new SaveFileDialog();

        dialog.Title = Resources.ViewCommand_ExportViews;
        dialog.Filter = Resources.PNGImagepngpngJPEGImage;
        dialog.FileName = $"{Path.GetFileNameWithoutExtension(ViewKey.SampleName)}_{ViewKey.Index}";

        if (dialog.ShowDialog() == true)
        {
          // Any extension other than .png, compared case-insensitively, is written as JPEG.
          var imageFormat = Path.GetExtension(dialog.FileName).ToLower() == ".png" ? ImageFormat.PNG : ImageFormat.JPEG;
          if (data.Marking)
          {
            var ctx = new DrawingContext { ShowLabels = data.Labels };
            // With markings, a focused export draws the view's own overlay; otherwise it draws the
            // whole marking's overlay.
            var image = data.Focused && View != null ? View.OverlayImage(ctx, imageFormat, data.Zoom, data.Image) : Marking.OverlayImage(ctx, null, imageFormat, data.Zoom, data.Image);
            using (var stream = File.OpenWrite(dialog.FileName))
              image.Save(stream, imageFormat);
          }
          else
          {
            // Without markings, an unfocused export passes a key built from the current one with
            // -1 instead of the key itself.
            using (var image = Database.GetViewImage(data.Focused ? ViewKey : new ViewKey(ViewKey, -1), DisplayChannelFormat))
              using (var stream = File.OpenWrite(dialog.FileName))
                image.Save(stream, imageFormat);
          }
        }
      }, () => ViewKey != null);

      // With a non-null parameter the visibility cycles none, markings, labels, both, none. A null
      // parameter runs the same cycle backwards: both, labels, markings, none, both. For example,
      // markings on and labels off with a non-null parameter hits the second branch and gives
      // labels on and markings off.
      CycleThroughOverlays = new RelayCommand<object>(
        o =>
        {
          var state = (o != null);

          // scenario: toggle 'off' -> toggle 'on' -> markings 'off' -> markings 'on' -> toggle 'off' -> ...

          if (ShowMarkings != state && ShowLabels != state)
          {
            ShowMarkings = state;
          }
          else if (ShowLabels != state)
          {
            ShowLabels = state;
            ShowMarkings = !state;
          }
          else if (ShowMarkings != state)
          {
            ShowMarkings = state;
          }
          else ShowMarkings = ShowLabels = !state;

        },
        o => ViewKey != null && EditorViewModel == null);
      // These display toggles are disabled while any editor is open.
      ToggleHeatMap = new RelayCommand(() => ShowHeatMap = !ShowHeatMap, () => ViewKey != null && EditorViewModel == null);
      ToggleOverlay = new RelayCommand(() => ShowOverlay = !ShowOverlay, () => ViewKey != null && EditorViewModel == null);
      ToggleLabels = new RelayCommand(() => ShowLabels = !ShowLabels, () => ViewKey != null && EditorViewModel == null);
      ToggleMarkings = new RelayCommand(() => ShowMarkings = !ShowMarkings, () => ViewKey != null && EditorViewModel == null);
      // Toggles the region-of-interest editor, turning the overlay on first. It is enabled only
      // when the marking has views and no other kind of editor is open.
      EditROI = new RelayCommand(() =>
      {
        ShowOverlay = true;

        if (EditorViewModel != null)
        {
          EditorViewModel?.Cleanup();
          EditorViewModel = null;

          // ensure the original image displayed on the ui is reloaded
          LoadViewImage();
          RaisePropertyChanged("ViewImage");
          RaisePropertyChanged("ViewImagePreview");
        }
        else
        {
          // RegionOfInterestViewModel builds a fresh editor on each read, chosen by the parent
          // tool's type.
          EditorViewModel = RegionOfInterestViewModel;
        }

        //fit image to viewport
        RaisePropertyChanged("Image");
        ResetZoom.Execute(null);
      }, () => ViewKey != null && Marking.Views.Count > 0 && (EditorViewModel == null || EditorViewModel is RegionOfInterestViewModel));
      // Opens a mask editor bound to the current key. A second invocation closes the open one
      // through its own Close command instead of discarding it here.
      EditMask = new RelayCommand(
        () =>
        {
          ShowOverlay = true;

          if (EditorViewModel == null)
          {
            EditorViewModel = new MaskEditorViewModel(this) {ViewKey = ViewKey};
          }
          else
          {
            EditorViewModel.Close.Execute(null);
          }
        }, () => ViewKey != null && ((EditorViewModel == null && !Tool.Status.IsBusy) || EditorViewModel is MaskEditorViewModel));
      // Copies the current view's mask onto the tool's region of interest.
      ApplyMaskToTool = new RelayCommand(() => Tool.RegionOfInterest.Mask = View.Mask,
        () => !Tool.Status.IsBusy && ViewKey != null && (EditorViewModel == null || EditorViewModel is MaskEditorViewModel));

      // Registered without a token, so a parameter change message from any sender closes and
      // discards the open editor.
      Messenger.Default.Register<ToolParametersChangeMessage>(this, p =>
      {
        if (EditorViewModel != null)
        {
          EditorViewModel?.Cleanup();
          EditorViewModel = null;
        }
      });
    }

    #endregion

    #region methods

    /// <summary>
    /// Runs the base cleanup, cleans up every owned child view model, then detaches each
    /// subscription made in the constructor.
    /// </summary>
    public override void Cleanup()
    {
      base.Cleanup();

      EditorViewModel?.Cleanup();
      tmpEditorViewModel?.Cleanup();
      ViewerFeatureIconViewModel?.Cleanup();
      ChannelFormatSelectorViewModel?.Cleanup();

      (Tool as BeldeVia.ITool).ParametersBase
          .ChangedAsync -= ParameterChangedHandler;
      (Database.Tool.Status as INotifyPropertyChanged).PropertyChanged -= ToolStatusChangedHandler;
      Messenger.Default.Unregister(this);
      ServiceLocator.Instance.GetExistingInstance<IViewKeyService>().RemoveViewKey(Database.Tool);
    }

    /// <summary>
    /// Makes bound controls re-query the enabled state of these commands.
    /// </summary>
    protected virtual void RaiseCanExecuteChanged()
    {
      AcceptView.RaiseCanExecuteChanged();
      ClearMarking.RaiseCanExecuteChanged();
      ClearLabels.RaiseCanExecuteChanged();
      ClearMarkingAndLabels.RaiseCanExecuteChanged();
      Process.RaiseCanExecuteChanged();
      ToggleTrainFlag.RaiseCanExecuteChanged();
      EditROI.RaiseCanExecuteChanged();
      EditMask.RaiseCanExecuteChanged();
      ApplyMaskToTool.RaiseCanExecuteChanged();
      ToggleLabels.RaiseCanExecuteChanged();
      ToggleMarkings.RaiseCanExecuteChanged();
      ToggleOverlay.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Only IsBusy changes trigger a re-query, which is posted to the UI thread.
    /// </summary>
    private void ToolStatusChangedHandler(object o, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "IsBusy")
      {
        DispatcherHelper.CheckBeginInvokeOnUI(() => RaiseCanExecuteChanged());
      }
    }
    #endregion

    #region properties

    public ITool Tool => Database.Tool;

    /// <summary>
    /// Hides the base property with the tool-specific type; the as-cast yields null if the base
    /// database is not an IToolDatabase.
    /// </summary>
    public new IToolDatabase Database => base.Database as IToolDatabase;

    /// <summary>
    /// The open editor follows the new key, or is dropped when the key becomes null. Then the image
    /// reload starts, the overlay and channel selector are rebuilt or reused, and every dependent
    /// property is announced.
    /// </summary>
    protected override void SetViewKey(ViewKey value)
    {
      base.SetViewKey(value);
      if (EditorViewModel != null)
      {
        if (ViewKey != null)
          EditorViewModel.ViewKey = ViewKey;
        else
          EditorViewModel = null;
      }
      // Sent synchronously on the dispatcher: first to listeners of this tool only, then broadcast
      // with the resolved view.
      ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() =>
      {
        Messenger.Default.Send(new SelectedViewChangedMessage(ViewKey), Tool);
        Messenger.Default.Send(new SelectedViewChangedMessage(ViewKey, View));
      });

      LoadViewImage();
      if (View != null)
      {
        // The overlay is reused when the view's type matches the current one. Base types are
        // compared for labeled views, so their subclasses count as equal. Otherwise the factory
        // builds a new overlay with labels shown and asynchronous loading.
        if(ViewOverlayViewModel == null || (ViewOverlayViewModel.View is ILabeledView ? ViewOverlayViewModel.View.GetType().BaseType : ViewOverlayViewModel.View.GetType()) != (View is ILabeledView ? View.GetType().BaseType : View.GetType()))
          ViewOverlayViewModel = ServiceLocator.Instance.GetNewInstance<IViewOverlayViewModelFactory>().Create(this, Tool, View, ViewKey, new ToolViewerDrawingContext()
          {
            ShowLabels = true,
            AsyncLoading = true
          });
        else
          ViewOverlayViewModel.Initialize(View, ViewKey);
      }
      else
        ViewOverlayViewModel = null;

      // The channel format selector exists only when the marking has more than one image info.
      if(View != null && Marking.ImageInfos.Count() > 1)
      {
        ChannelFormatSelectorViewModel = new ChannelFormatSelectorViewModel(this);
      }
      else
      {
        ChannelFormatSelectorViewModel = null;
      }

      RaisePropertyChanged("View");
      RaisePropertyChanged("InvViewPose");
      RaisePropertyChanged("ViewFocused");
      RaisePropertyChanged("EditorViewModel");
      RaisePropertyChanged("ViewImage");
      RaisePropertyChanged("ViewImagePreview");
      RaisePropertyChanged("ViewClipGeometry");
      RaisePropertyChanged("ChannelFormatSelectorViewModel");
      RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Null for a null key, a negative (whole-frame) index or a marking without views; otherwise
    /// the view at the key's index.
    /// </summary>
    public IView View => ViewKey != null && ViewKey.Index >= 0 && Marking?.Views.Count > 0 ? Marking?.Views[ViewKey.Index] : null;

    /// <summary>
    /// Maps image coordinates into the focused view by inverting its pose. The ROI editor and an
    /// absent view use identity, so the whole image is shown unmoved.
    /// </summary>
    public override System.Windows.Media.Matrix InvViewPose
    {
      get
      {
        if (View == null || EditorViewModel is RegionOfInterestViewModel)
          return System.Windows.Media.Matrix.Identity;

        var inverse = View.Pose;
        inverse.Invert();
        return inverse.wpf();
      }
    }

    public IViewOverlayViewModel ViewOverlayViewModel
    {
      get
      {
        return _viewModel;
      }

      set
      {
        _viewModel = value;
        RaisePropertyChanged("ViewOverlayViewModel");
      }
    }

    /// <summary>
    /// The getter depends on the key: a negative index yields the temporary ROI editor, and any
    /// other key yields the stored editor.
    /// </summary>
    public IEditorViewModel EditorViewModel
    {
      get
      {
        // A negative index addresses the whole frame, so the temporary ROI editor is returned,
        // created on first read.
        if (ViewKey != null && ViewKey.Index < 0)
        {
          if (tmpEditorViewModel == null)
            tmpEditorViewModel = RegionOfInterestViewModel;
          return tmpEditorViewModel;
        }

        // Reading the property with a non-negative index or no key discards the temporary editor,
        // so the getter has a side effect.
        if (tmpEditorViewModel != null)
        {
          tmpEditorViewModel.Cleanup();
          tmpEditorViewModel = null;
        }

        return editorViewModel;
      }

      // Setting an equal value does nothing; otherwise the previous editor is cleaned up before
      // being replaced, and focus, pose and clip are re-announced.
      set
      {
        if (editorViewModel == value)
          return;

        editorViewModel?.Cleanup();
        editorViewModel = value;

        RaisePropertyChanged("EditorViewModel");
        RaisePropertyChanged("ViewFocused");
        RaisePropertyChanged("InvViewPose");
        RaisePropertyChanged("ViewClipGeometry");
        DispatcherHelper.CheckBeginInvokeOnUI(RaiseCanExecuteChanged);
      }
    }

    /// <summary>
    /// No parent maps to the manual ROI editor; parent types not listed throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    private IEditorViewModel RegionOfInterestViewModel
    {
      get
      {
        switch (Tool.Parent?.Type)
        {
          case ToolType.Blue:
            return new BlueRegionOfInterestViewModel(this);
          case ToolType.RedLegacy:
          case ToolType.RedStandard:
          case ToolType.AnomalyDetection:
            return new RedRegionOfInterestViewModel(this);
          case ToolType.GreenLegacy:
          case ToolType.GreenStandard:
          case ToolType.GreenProductVariant:
            return new GreenRegionOfInterestViewModel(this);
          case null:
            return new ManualRegionOfInterestViewModel(this);
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    public IViewerFeatureIconViewModel ViewerFeatureIconViewModel { get; }
    public IChannelFormatSelectorViewModel ChannelFormatSelectorViewModel { get; set; }

    /// <summary>
    /// The view is focused except while a region-of-interest editor is open.
    /// </summary>
    public override bool ViewFocused => !(EditorViewModel is RegionOfInterestViewModel);

    /// <summary>
    /// The full image rectangle minus the view rectangle placed by its pose, which is the area
    /// outside the view. It is null while editing the ROI or without a view.
    /// </summary>
    public System.Windows.Media.Geometry ViewClipGeometry
    {
      get
      {
        if (EditorViewModel is RegionOfInterestViewModel || View == null)
          return null;

        var ret = new CombinedGeometry
        {
          GeometryCombineMode = GeometryCombineMode.Exclude,
          Geometry1 = new RectangleGeometry(new System.Windows.Rect(new System.Windows.Size(Marking.ImageInfo.Width, Marking.ImageInfo.Height))),
          Geometry2 = new RectangleGeometry
          {
            Rect = new System.Windows.Rect(View.Size.wpf()),
            Transform = new MatrixTransform(View.Pose.wpf())
          }
        };
        // Freezing makes the geometry immutable, so it can be read from other threads.
        ret.Freeze();
        return ret;
      }
    }

    /// <summary>
    /// Example: a 200.5x100 view in a 640x480 image with three 8-bit channels in total gives
    /// "200.5x100 (640x480, 3x 8-bit)". The channel count is summed over all image infos.
    /// </summary>
    public override string ViewInfo
    {
      get
      {
        if (View == null) return base.ViewInfo;

        // If Image and View are the same size and the ViewPose is Identity, don't return the View size information
        if (Marking.ImageInfo.Width == View.Size.Width &&
            Marking.ImageInfo.Height == View.Size.Height && View.Pose.IsIdentity)
          return base.ViewInfo;

        return $"{View.Size.Width:#.##}x{View.Size.Height:#.##} ({Marking.ImageInfo.Width}x{Marking.ImageInfo.Height}, " +
            $"{Marking.ImageInfos.Sum(ii => ii.Channels)}x {Marking.ImageInfo.BitsPerChannel}-bit)";
      }
    }

    /// <summary>
    /// A new format invalidates the cached image, so it reloads and re-announces both image
    /// properties.
    /// </summary>
    public override string DisplayChannelFormat
    {
      get { return base.DisplayChannelFormat; }
      set
      {
        base.DisplayChannelFormat = value;

        LoadViewImage();
        RaisePropertyChanged("ViewImage");
        RaisePropertyChanged("ViewImagePreview");
      }
    }

    /// <summary>
    /// Clears the cache and cancels any pending load under the lock, then starts a new background
    /// load for the current key.
    /// </summary>
    private void LoadViewImage()
    {
      lock (cachedViewImageMutex)
      {
        cachedViewImage = null;
        // Wakes any ViewImage reader, which then returns null instead of waiting for the
        // superseded load.
        Monitor.PulseAll(cachedViewImageMutex);

        if (cts != null)
        {
          cts.Cancel();
          cts = null;
        }
      }

      // With no key nothing loads and the cache stays null.
      if (ViewKey != null)
      {
        cts = new CancellationTokenSource();
        Task.Run(() =>
        {
          // remove previous error
          ImageLoadFailed = null;
          RaisePropertyChanged("ImageLoadFailed");

          BitmapSource tmp = null;
          // The 100 ms delay runs under the token, so a newer call within that window cancels this
          // load before it reaches the database.
          try
          {
            // We don't want to cache & dispose too many images right after each other
            Task.Delay(TimeSpan.FromMilliseconds(100), cts.Token)
                        .ContinueWith(t =>
                        {
                          try
                          {
                            // A negative index loads the whole frame image, otherwise the view's
                            // crop. The disposable image is converted to a BitmapSource before it
                            // is disposed.
                            using (var view_image = ViewKey.Index < 0 ? Database.GetImage((FrameKey) ViewKey, DisplayChannelFormat) : Database.GetViewImage(ViewKey, DisplayChannelFormat))
                              tmp = view_image.BitmapSource();
                          }
                          catch (BeldeVia.Exception e)
                          {
                            // A failed load leaves tmp null, so the cache becomes null and
                            // ImageLoadFailed carries the message.
                            ImageLoadFailed = e.Message;
                            RaisePropertyChanged("ImageLoadFailed");
                          }
                        }, cts.Token)
                        .Wait(cts.Token);

            // Reached only if neither the delay nor the wait was cancelled. Cancellation goes to
            // the empty catch and leaves the cache to the newer load.
            lock (cachedViewImageMutex)
            {
              cachedViewImage = tmp;
              Monitor.PulseAll(cachedViewImageMutex);
            }
          }
          catch (OperationCanceledException)
          {
          }
        }, cts.Token);
      }
    }

    public string ImageLoadFailed { get; private set; }

    /// <summary>
    /// Blocks the caller until the loader publishes an image.
    /// </summary>
    public BitmapSource ViewImage
    {
      get
      {
        lock (cachedViewImageMutex)
        {
          // Waits up to 10000 ms for a pulse. A timeout, or the pulse from a newer LoadViewImage,
          // returns null.
          if (cachedViewImage == null && ViewKey != null)
            Monitor.Wait(cachedViewImageMutex, 10000);
          return cachedViewImage;
        }
      }
    }

    /// <summary>
    /// Loaded synchronously on each read at a quarter of the display width, independent of the
    /// cached ViewImage.
    /// </summary>
    public BitmapSource ViewImagePreview
    {
      get
      {
        if (View == null)
          return null;
        using (var image = Database.GetViewImage(ViewKey, DisplayChannelFormat, (uint)(UIView.DisplaySize.Width * _previewImageScaleFactor)))
          return image.BitmapSource();
      }
    }

    /// <summary>
    /// When focused, returns a downscaled whole sample image. Null means no separate background is
    /// needed because the view equals the image.
    /// </summary>
    public override BitmapSource Image
    {
      get
      {
        if (View == null || !ViewFocused)
          return base.Image;

        // If Image and View are the same size and the ViewPose is Identity, don't crop the image
        if (Marking.ImageInfo.Width == View.Size.Width &&
            Marking.ImageInfo.Height == View.Size.Height && View.Pose.IsIdentity)
          return null;

        // Example: a 1920x1080 display and an 800x600 view give min(2.4, 1.8) / 2 = 0.9. The
        // requested width is then 0.9 times the image width. The second Min stops upscaling beyond
        // full size.
        double scale = Math.Min(UIView.DisplaySize.Width / View.Size.Width, UIView.DisplaySize.Height / View.Size.Height) / 2;

        scale = Math.Min(scale, 1);

        using (var image = Database.GetImage(ViewKey.SampleName, DisplayChannelFormat, (uint)(scale * Marking.ImageInfo.Width)))
          return image.BitmapSource();
      }
    }
    
    /// <summary>
    /// Runs only when a key is selected. If the key no longer resolves to a view, the overlay field
    /// is cleared without notification.
    /// </summary>
    protected override void DatabaseChangedHandler(ICollection<ViewKey> vks)
    {
      base.DatabaseChangedHandler(vks);

      if (ViewKey != null)
      {
        if (View != null)
        {
          // A null collection is a full refresh: the overlay is rebuilt and keeps the previous
          // label and marking visibility, or true for both when there was none. A non-null
          // collection reinitializes the overlay on the dispatcher only if it contains the current
          // key.
          if (vks == null)
          {
            var showLabels = true;
            var showMarkings = true;

            if (ViewOverlayViewModel != null)
            {
              showLabels = ViewOverlayViewModel.Context.ShowLabels;
              showMarkings = ViewOverlayViewModel.Context.ShowMarkings;
            }

            ViewOverlayViewModel = ServiceLocator.Instance.GetNewInstance<IViewOverlayViewModelFactory>().Create(this, Tool, View, ViewKey, new ToolViewerDrawingContext()
            {
              ShowLabels = true,
              AsyncLoading = true
            });
            ViewOverlayViewModel.Context.ShowLabels = showLabels;
            ViewOverlayViewModel.Context.ShowMarkings = showMarkings;
          }
          else if (vks.Any(k => k.Equals(ViewKey)))
            ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() => ViewOverlayViewModel?.Initialize(View));
        }
        else
          _viewModel = null;

        RaisePropertyChanged("View");
        RaiseCanExecuteChanged();
      }
    }

    /// <summary>
    /// Parameter names starting with "sampling" reload the image. Names starting with "models"
    /// update the current view in the database, and library exceptions from that update are
    /// ignored.
    /// </summary>
    private void ParameterChangedHandler(string name)
    {
      if (name.StartsWith("sampling"))
      {
        // refresh the image
        LoadViewImage();
        RaisePropertyChanged("ViewImage");
        RaisePropertyChanged("ViewImagePreview");
      }
      else if (name.StartsWith("models"))
      {
        if (ViewKey != null)
        {
          try
          {
            Database.Update(ViewKey.ToFilterString());
          }
          catch (BeldeVia.Exception)
          {
          }
        }
      }
    }

    /// <summary>
    /// Built fresh on each read; it lists the three clear commands as a submenu.
    /// </summary>
    public IList<IMenuItemViewModel> ClearViewsMenuViewModel => new List<IMenuItemViewModel>()
    {
      new MenuItemViewModel(Resources.ViewCommand_ClearMarking, ClearMarking)
      {
        AutomationId = "ViewerContextMenu_ClearMarking"
      },
      new MenuItemViewModel(Resources.ViewCommand_ClearLabels, ClearLabels)
      {
        AutomationId = "ViewerContextMenu_ClearLabels"
      },
      new MenuItemViewModel(Resources.ViewCommand_ClearMarkingAndLabels, ClearMarkingAndLabels)
      {
        AutomationId = "ViewerContextMenu_ClearMarkingAndLabels"
      }
    }.ToList();

    /// <summary>
    /// Rebuilt on each read, so captions and visibility follow the current view and overlay state.
    /// </summary>
    public override IList<IMenuItemViewModel> ContextMenuViewModel
    {
      get
      {
        var ret = new List<IMenuItemViewModel>()
                {
                    new MenuItemViewModel(Resources.ViewCommand_AcceptView, AcceptView) { InputGestureText = "Ctrl+Shift+A",
                      AutomationId = "ViewerContextMenu_AcceptView"},
                    new MenuItemViewModel(Resources.ViewCommand_ClearViews, ClearViewsMenuViewModel),
                    new MenuItemViewModel(Resources.Generic_Process,
                            Process) {InputGestureText = "Ctrl+P",
                      AutomationId = "ViewerContextMenu_Process"},
                    new SeparatorMenuItemViewModel()
                };
        ret.AddRange(base.ContextMenuViewModel);
        ret.Add(new SeparatorMenuItemViewModel());

        // The caption reflects the current train flag, and the item and its separator are hidden
        // for unlabeled views.
        ret.Add(new MenuItemViewModel((View as ILabeledView)?.Train ?? false ? Resources.ViewCommands_RemoveFromTrainingSet : Resources.ViewCommands_AddToTrainingSet, ToggleTrainFlag)
        {
          IsVisible = View is ILabeledView,
          AutomationId = "ViewerContextMenu_ToggleTrainFlag"
        });

        ret.Add(new SeparatorMenuItemViewModel() {IsVisible = View is ILabeledView});

        ret.Add(new MenuItemViewModel(Resources.ViewCommand_EditROI, EditROI){InputGestureText = "Ctrl+O",
          AutomationId = "ViewerContextMenu_EditROI"});
        ret.Add(new MenuItemViewModel(Resources.ViewCommand_EditMask,EditMask){InputGestureText = "Ctrl+M",
          AutomationId = "ViewerContextMenu_EditMask"});
        ret.Add(new MenuItemViewModel(Resources.ViewCommand_ApplyMaskToTool,ApplyMaskToTool){InputGestureText = "Ctrl+M",
          AutomationId = "ViewerContextMenu_ApplyMaskToTool"});

        ret.Add(new SeparatorMenuItemViewModel());

        ret.Add(new MenuItemViewModel(Resources.ViewCommand_ExportViews, ExportView)
        {
          AutomationId = "ViewerContextMenu_ExportView"
        });
        ret.Add(new SeparatorMenuItemViewModel());
        ret.Add(new MenuItemViewModel(Resources.ViewCommand_ShowOverlay, ToggleOverlay){IsChecked = ShowOverlay,
          AutomationId = "ViewerContextMenu_ToggleShowOverlay"});
        ret.Add(new MenuItemViewModel(Resources.ViewCommand_CycleThroughOverlays,
                                            CycleThroughOverlays) {InputGestureText = "Alt+Left/Right",
          AutomationId = "ViewerContextMenu_CycleThroughOverlays"});

        return ret;
      }
    }

    public IRelayCommand AcceptView { get; }
    public IRelayCommand ClearMarking { get; }
    public IRelayCommand ClearLabels { get; }
    public IRelayCommand ClearMarkingAndLabels { get; }
    public IRelayCommand Process { get; }
    public IRelayCommand ToggleTrainFlag { get; }
    public IRelayCommand ExportView { get; }
    public IRelayCommand CycleThroughOverlays { get; }
    public IRelayCommand ToggleHeatMap { get; }
    public IRelayCommand ToggleOverlay { get; }
    public IRelayCommand ToggleLabels { get; }
    public IRelayCommand ToggleMarkings { get; }
    public IRelayCommand EditROI { get; }
    public IRelayCommand EditMask { get; }
    public IRelayCommand ApplyMaskToTool { get; }
    /// <summary>
    /// True only while both markings and labels are shown; the setter sets both to the same value.
    /// </summary>
    public bool ShowOverlay
    {
      get
      {
        return ShowMarkings && ShowLabels;
      }
      set
      {
        ShowMarkings = ShowLabels = value;
      }
    }

    public bool ShowLabels
    {
      // Defaults to true without an overlay; the setter then does nothing.
      get { return ViewOverlayViewModel?.Context.ShowLabels ?? true; }
      set
      {
        if (ViewOverlayViewModel != null)
        {
          ViewOverlayViewModel.Context.ShowLabels = value;
          RaisePropertyChanged("ShowLabels");
          RaisePropertyChanged("ShowOverlay");
        }
      }
    }

    public bool ShowMarkings
    {
      get { return ViewOverlayViewModel?.Context.ShowMarkings ?? true; }
      set
      {
        if (ViewOverlayViewModel != null)
        {
          ViewOverlayViewModel.Context.ShowMarkings = value;
          RaisePropertyChanged("ShowMarkings");
          RaisePropertyChanged("ShowOverlay");
        }
      }
    }

    public bool ShowHeatMap
    {
      // Defaults to false without an overlay; the setter then does nothing.
      get { return ViewOverlayViewModel?.Context.ShowHeatmap == true; }
      set
      {
        if (ViewOverlayViewModel != null)
        {
          ViewOverlayViewModel.Context.ShowHeatmap = value;
          RaisePropertyChanged("ShowHeatMap");
        }
      }
    }

    public ListSortDirection SortDirectionLabelsClass
    {
        get { return _SortDirectionLabelsClass; }
        set { _SortDirectionLabelsClass = value; }
    }

    public ListSortDirection SortDirectionLabelsScore
    {
        get { return _SortDirectionLabelsScore; }
        set { _SortDirectionLabelsScore = value; }
    }

    /// <summary>
    /// Returns the same default messenger the constructor registers on.
    /// </summary>
    public IMessenger MessengerInstance => Messenger.Default;
    
    /// <summary>
    /// Only derived classes can change this value, which defaults to true.
    /// </summary>
    public bool AllowCreateModelIfBlueTool
    {
      get { return _AllowCreateModelIfBlueTool; }
      protected set { Set(ref _AllowCreateModelIfBlueTool, value); }
    }

    #endregion

  }
}
