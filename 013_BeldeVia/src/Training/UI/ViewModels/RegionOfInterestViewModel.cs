/*
 * Shared base for the region-of-interest editors: it holds the tool, offers Apply and Close
 * commands and exposes a preview of the region's views for the current ViewKey. Preview is
 * recomputed on each read and is announced again when ViewKey changes or when a tool parameter
 * whose name starts with 'roi' changes. The parameter subscription made in the constructor is
 * removed in Cleanup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// Common base class for blue and red region of interest view models.
  /// </summary>
  public abstract class RegionOfInterestViewModel : ViewModelBase, IEditorViewModel
  {
    /// <summary>
    /// Held weakly so this editor does not keep the viewer alive; ToolViewerViewModel gives null
    /// once the viewer is collected.
    /// </summary>
    WeakReference toolViewerViewModel;
    ViewKey viewKey;
    string previewFailed;

    #region Construction

    /// <summary>
    /// This constructor leaves Apply and Close unassigned.
    /// </summary>
    protected RegionOfInterestViewModel(ITool tool)
      : base(false)
    {
      Tool = tool;
      if (Tool.Parameters != null)
        Tool.Parameters.ChangedAsync += ParameterChangedHandler;
    }

    protected RegionOfInterestViewModel(IToolViewerViewModel toolViewerViewModel)
      : this(toolViewerViewModel.Tool)
    {
      this.toolViewerViewModel = new WeakReference(toolViewerViewModel);

      // Apply reprocesses the database, then waits on a background task for the region-of-interest
      // task and sends the change message with the tool as token; errors are shown in a message
      // box on the UI thread. It is enabled only while the tool is not busy.
      Apply = new RelayCommand(() =>
      {
        // Invalidate all (indirectly including whole RoI).
        Tool.Database.Process("", true);

        // Invalidate RoI.
        Task.Factory.StartNew(() =>
        {
          try
          {
            Tool.Wait(ToolTask.RegionOfInterest);
            Messenger.Default.Send(new SelectedViewROIChangedMessage(), Tool);
          }
          catch (Exception e)
          {
            DispatcherHelper.CheckBeginInvokeOnUI(() => { WindowService.ShowMessageBox((e).Message, String.Format(Properties.Resources.ToolCommands_ProcessingError, Tool.Name), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error); });
          }
        });
      }, () => !Tool.Status.IsBusy);

      // Close is enabled only for a view whose index is 0 or more; with a null ViewKey the lifted
      // comparison is false.
      Close = new RelayCommand(() => ToolViewerViewModel.EditorViewModel = null, () => ViewKey?.Index >= 0);

      // Set after Close exists, because the ViewKey setter raises Close's CanExecuteChanged.
      ViewKey = toolViewerViewModel.ViewKey;
    }

    IToolViewerViewModel ToolViewerViewModel
    {
      get { return toolViewerViewModel.Target as IToolViewerViewModel; }
    }

    #endregion

    public override void Cleanup()
    {
      base.Cleanup();

      // Parameters may be null, as in the constructor.
      if (Tool.Parameters != null)
        Tool.Parameters.ChangedAsync -= ParameterChangedHandler;
    }

    #region Properties: Model Tool Branch

    public ITool Tool { get; }
    public IRelayCommand Apply { get; }
    public IRelayCommand Close { get; }

    public ViewKey ViewKey
    {
      get { return viewKey; }
      set
      {
        viewKey = value;
        RaisePropertyChanged("ViewKey");
        RaisePropertyChanged("Preview");

        DispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
          Close.RaiseCanExecuteChanged();
        });
      }
    }


    public string PreviewFailed
    {
      get { return previewFailed; }
      set
      {
        previewFailed = value;
        RaisePropertyChanged("PreviewFailed");
      }
    }

    public System.Collections.Generic.IList<BeldeVia.Training.UI.RoiViewViewModel> Preview
    {
      get
      {
        try
        {
          var context = new DrawingContext(Tool);
          var views = Tool.RegionOfInterest.Preview(ViewKey);

          // An empty result sets a failure message; the views are returned in reverse order, and
          // any exception sets PreviewFailed to its message and yields null.
          PreviewFailed = views.Count == 0 ? Properties.Resources.NoViewsExtracted : null;

          return views.Select(v => new BeldeVia.Training.UI.RoiViewViewModel(v, context)).Reverse().ToList();
        }
        catch (System.Exception e)
        {
          PreviewFailed = e.Message;
        }

        return null;
      }
    }

    private void ParameterChangedHandler(string name)
    {
      if (name.StartsWith("roi"))
      {
        RaisePropertyChanged("Preview");
      }
    }

    #endregion
  }
}
