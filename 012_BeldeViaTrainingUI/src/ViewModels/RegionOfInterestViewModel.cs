/*
 * Serves as the base for region-of-interest editors, previewing the regions extracted from the
 * current view and applying or discarding the tool's pending ROI parameters. The editor subscribes
 * to the ROI parameters' change event so the Preview list is re-read after each edit, and Cleanup
 * unsubscribes. Apply commits the preview and reprocesses the database, waiting on a background
 * task and then sending notifications. ApplyOnce reprocesses only the current view, and Close
 * discards the changes. Both end by removing this editor from the tool viewer.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public abstract class RegionOfInterestViewModel : ViewModelBase, IEditorViewModel
    {
        /// <summary>
        /// Held weakly, so ToolViewerViewModel returns null once the viewer has been collected.
        /// </summary>
        private WeakReference toolViewerViewModel;
        private ViewKey viewKey;
        private string previewFailed;

        protected RegionOfInterestViewModel(ITool tool) : base(false)
        {
            Tool = tool;
            Tool.RegionOfInterest.Parameters.ChangedAsync += ParameterChangedHandler;
        }

        protected RegionOfInterestViewModel(IToolViewerViewModel toolViewerViewModel)
            : this(toolViewerViewModel.Tool)
        {
            this.toolViewerViewModel = new WeakReference(toolViewerViewModel);

            Apply = new RelayCommand(() =>
            {
                Tool.RegionOfInterest.ApplyPreview();
                // The empty filter and the true flag are passed as given. Processing then runs
                // while the task below waits for it off the UI thread.
                Tool.Database.Process("", true, null);

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        Tool.Wait(ToolTask.Processing);
                        // Only BeldeVia exceptions from waiting are caught and shown on the UI
                        // thread. The completed status message is sent whether or not one
                        // occurred.
                        Messenger.Default.Send(new SelectedViewROIChangedMessage(), Tool);
                    }
                    catch (BeldeVia.Exception ex)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            WindowService.ShowMessageBox(ex.Message,
                                string.Format(Resources.ToolCommands_ProcessingError, Tool.Name),
                                MessageBoxButton.OK,
                                MessageBoxImage.Error));
                    }

                    Messenger.Default.Send(new ToolStatusChangedMessage(Tool, ToolStatusChangedMessage.TaskType.ProcessingOnly, ToolStatusChangedMessage.TaskStatus.Completed), Tool);
                });
            }, () => !Tool.Status.IsBusy);

            ApplyOnce = new RelayCommand(() =>
            {
                Tool.RegionOfInterest.ApplyPreview();

                // Without a view key the preview is still applied, but nothing is processed.
                if (ViewKey != null)
                {
                    Tool.Database.Process(ViewKey.ToFilterString(), false, null);
                }

                ToolViewerViewModel.EditorViewModel = null;
            }, () => !Tool.Status.IsBusy);

            Close = new RelayCommand(() =>
                {
                    Tool.RegionOfInterest.DiscardPreview();
                    ToolViewerViewModel.EditorViewModel = null;
                }, () => ViewKey?.Index >= 0);

            var viewerViewModel = (IViewerViewModel)toolViewerViewModel;

            // ViewKey is assigned last because its setter refreshes Close, which must already
            // exist.
            ViewKey = viewerViewModel.ViewKey;
        }

        private IToolViewerViewModel ToolViewerViewModel
        {
            get
            {
                return toolViewerViewModel.Target as IToolViewerViewModel;
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();

            Tool.RegionOfInterest.Parameters.ChangedAsync -= ParameterChangedHandler;
        }

        public ITool Tool { get; }

        public IRelayCommand Apply { get; }

        public IRelayCommand ApplyOnce { get; }

        public IRelayCommand Close { get; }

        public ViewKey ViewKey
        {
            get => viewKey;
            set
            {
                viewKey = value;
                RaisePropertyChanged("ViewKey");
                RaisePropertyChanged("Preview");

                Close.RaiseCanExecuteChanged(true);
            }
        }

        public string PreviewFailed
        {
            get => previewFailed;
            set
            {
                previewFailed = value;
                RaisePropertyChanged("PreviewFailed");
            }
        }

        /// <summary>
        /// Each read recomputes the preview from the tool, so binding updates re-run the
        /// extraction. All views in one result share a single DrawingContext and come in reversed
        /// order.
        /// </summary>
        public IList<RoiViewViewModel> Preview
        {
            get
            {
                DrawingContext context;

                try
                {
                    context = new DrawingContext();

                    var preview = Tool.RegionOfInterest.Preview(ViewKey);

                    // An empty result gets a "no views extracted" message; a successful non-empty
                    // one clears any earlier failure text.
                    PreviewFailed = preview.Count == 0 ? Resources.NoViewsExtracted : null;

                    return preview.Select(v => new RoiViewViewModel(Tool, v, context)).Reverse().ToList();
                }
                catch (System.Exception ex)
                {
                    // Any exception becomes the failure text and the preview is null.
                    PreviewFailed = ex.Message;
                }

                return null;
            }
        }

        private void ParameterChangedHandler(string name)
        {
            RaisePropertyChanged("Preview");
        }
    }
}
