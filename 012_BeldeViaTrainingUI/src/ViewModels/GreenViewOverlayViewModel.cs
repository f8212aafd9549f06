/*
 * Wraps a plain view overlay model and adds green-tool labeling: showing, setting and accepting
 * labels for the current view, and flagging when the best-scoring tag disagrees with the labels.
 * The inner model's property changes are raised again on this object. Initialize and Update call
 * the inner model first, then the base. Setting Label writes tags to the tool's database and
 * reprocesses the view when the tool is ready. Cleanup detaches from the inner model before
 * releasing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;
using BeldeVia.UI.Properties;

namespace BeldeVia.Training.UI.ViewModels
{
    public class GreenViewOverlayViewModel : BeldeVia.UI.ViewModels.GreenViewOverlayViewModel, IGreenViewOverlayViewModel
    {
        public GreenViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {
            // The inner model supplies ViewKey and IsLabeled, which the labeling code relies on.
            ViewOverlayViewModel = new ViewOverlayViewModel(parent, tool, context);
            ViewOverlayViewModel.PropertyChanged += ViewOverlayViewModelOnPropertyChanged;
        }

        private void ViewOverlayViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        private IViewOverlayViewModel ViewOverlayViewModel { get; }

        public new IDrawingContext Context => (IDrawingContext)base.Context;

        public override void Initialize(IView view)
        {
          ViewOverlayViewModel.Initialize(view);
          base.Initialize(view);
        }

        /// <summary>
        /// After both are initialized LabeledView may change, so bindings are told to read it
        /// again.
        /// </summary>
        public void Initialize(IView view, ViewKey viewKey)
        {
          ViewOverlayViewModel.Initialize(view, viewKey);
          base.Initialize(view);
          RaisePropertyChanged("LabeledView");
        }

        public new ITool Tool => (ITool)base.Tool;

        /// <summary>
        /// Label and Mismatch depend on the freshly updated view, so they are raised last.
        /// </summary>
        public override void Update()
        {
            base.Update();
            ViewOverlayViewModel.Update();
            RaisePropertyChanged("Label");
            RaisePropertyChanged("Mismatch");
        }

        public string Label
        {
            get
            {
                if (LabeledView == null)
                    return "";

                return string.Join(", ", LabeledView.LabeledTags);
            }
            set
            {
                try
                {
                    // These two tool types take a single label; "a,b" splits into 2 parts and is
                    // rejected with a warning, leaving the database untouched.
                    if (Tool.Type == ToolType.GreenStandard || Tool.Type == ToolType.GreenHighDetailQuick)
                    {
                        if (value.Split(',').Length > 1)
                        {
                            ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(Resources.DatabaseCommands_LabelingWarninig, Resources.DatabaseCommands_Labeling, MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                    }

                    // The filter string from the inner model's key selects the views to tag.
                    var filterString = ViewKey.ToFilterString();
                    ((IGreenTool)Tool).Database.Tag(filterString, value, false);
                    // Only a ready tool has its views for this filter cleared and processed again;
                    // otherwise the tag is only stored.
                    if (Tool?.Status?.IsReady == true)
                    {
                        Tool.Database.ClearViews(filterString);
                        Tool.Database.Process(filterString);
                    }
                    RaisePropertyChanged("KnownLabels");
                }
                catch (Exception exception)
                {
                    ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(exception.Message, Resources.DatabaseCommands_Labeling, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        public IGreenLabeledView LabeledView => View as IGreenLabeledView;

        public bool Mismatch
        {
            get
            {
                var view = base.GetView();
                // True when the view has tags, is labeled, and its best tag is not a label yet
                // beats the threshold; labels {"cat"} with best tag "dog" at 0.9 over 0.5 give
                // true.
                return view.Tags.Count > 0 && LabeledView != null && !LabeledView.LabeledTags.Contains(view.BestTag.Name) && view.BestTag.Score > view.Threshold;
            }
        }
        public bool IsLabeled => ViewOverlayViewModel.IsLabeled;

        public ViewKey ViewKey => ViewOverlayViewModel.ViewKey;

        /// <summary>
        /// Collects the name of each tag in the database summary; gives null when there is no tool.
        /// </summary>
        public List<string> KnownLabels => Tool?.Database.Summary().SelectNodes("/database_summary/tags/tag/@name").Cast<System.Xml.XmlAttribute>().Select(a => a.Value).ToList();

        public void Accept()
        {
            Tool.Database.AcceptViews(ViewKey.ToFilterString());
        }

        public override void Cleanup()
        {
            // Unsubscribing first keeps the inner model's cleanup notices from being raised again
            // here.
            ViewOverlayViewModel.PropertyChanged -= ViewOverlayViewModelOnPropertyChanged;
            ViewOverlayViewModel.Cleanup();
            base.Cleanup();
        }

    }
}
