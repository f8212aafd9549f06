/*
 * Extends the base overlay view model with labeling support for a training tool. It wraps an inner
 * overlay view model that supplies IsLabeled and ViewKey, and forwards that model's
 * property-change events. Update refreshes the base and the inner model, syncs the labeled
 * features and matches from the labeled view, applies any queued feature selections and rebuilds
 * the lazy list of known labels from the database summary. The remaining commands act on the
 * selected features, or on the view's features when nothing is selected: they accept or delete
 * features, or build a node or layout model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.ModelExtensions;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class BlueViewOverlayViewModel : BeldeVia.UI.ViewModels.BlueViewOverlayViewModel, IBlueViewOverlayViewModel
    {
        public BlueViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {
            // The command is created lazily on first read; it can run only while some feature is
            // selected and a tool is present.
            _DeleteSelectedFeatures = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteDeleteSelectedFeatures, CanExecuteDeleteSelectedFeatures));

            // The inner model gets the same parent, tool and context, and its change events are
            // re-raised under the same name so bindings to IsLabeled and ViewKey update; Cleanup
            // detaches the handler.
            ViewOverlayViewModel = new ViewOverlayViewModel(parent, tool, context);
            ViewOverlayViewModel.PropertyChanged += ViewOverlayViewModelOnPropertyChanged;
        }

        private void ViewOverlayViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Narrows the base Parent with an explicit cast, which throws if the parent does not
        /// implement IBlueViewOverlayViewModelParent.
        /// </summary>
        public new IBlueViewOverlayViewModelParent Parent
        {
            get { return (IBlueViewOverlayViewModelParent)base.Parent; }
        }

        private IViewOverlayViewModel ViewOverlayViewModel { get; }

        public bool IsLabeled
        {
            get { return ViewOverlayViewModel.IsLabeled; }
        }

        public ObservableCollection<BeldeVia.UI.ViewModels.IFeatureOverlayViewModel> LabeledFeatures { get; } = new ObservableCollection<BeldeVia.UI.ViewModels.IFeatureOverlayViewModel>();

        public ObservableCollection<BeldeVia.UI.ViewModels.IMatchOverlayViewModel> LabeledMatches { get; } = new ObservableCollection<BeldeVia.UI.ViewModels.IMatchOverlayViewModel>();

        /// <summary>
        /// Callers queue indices into SelectableFeatures here; Update applies them and clears the
        /// list only when every index is in range.
        /// </summary>
        public List<int> FeatureIndicesToSelect { get; } = new List<int>();

        /// <summary>
        /// The inner model receives the view before the base initialization runs.
        /// </summary>
        public override void Initialize(IView view)
        {
            ViewOverlayViewModel.Initialize(view);
            base.Initialize(view);
        }


        public void Initialize(IView view, ViewKey viewKey)
        {
            ViewOverlayViewModel.Initialize(view, viewKey);
            base.Initialize(view);
        }

        public ViewKey ViewKey
        {
            get { return ViewOverlayViewModel.ViewKey; }
        }

        public new ITool Tool
        {
            get { return (ITool)base.Tool; }
        }

        public new IDrawingContext Context
        {
            get { return (IDrawingContext)base.Context; }
        }

        /// <summary>
        /// Null when the view does not implement IBlueLabeledView.
        /// </summary>
        public IBlueLabeledView LabeledView
        {
            get { return View as IBlueLabeledView; }
        }

        private IBlueTool GetTool()
        {
            return (IBlueTool)Tool;
        }

        /// <summary>
        /// Builds a new list on every read. In labeled mode it holds the labeled features followed
        /// by each labeled match's missing features, so 3 labeled features plus one match with 2
        /// missing give 5 entries, and index 3 is that match's first missing feature.
        /// </summary>
        public override List<BeldeVia.UI.ViewModels.IFeatureOverlayViewModel> SelectableFeatures
        {
            get
            {
                if (IsLabeled)
                {
                    var list = new List<BeldeVia.UI.ViewModels.IFeatureOverlayViewModel>();
                    list.AddRange(LabeledFeatures.ToList());

                    foreach (var match in LabeledMatches)
                    {
                        list.AddRange(match.MissingFeatures);
                    }

                    return list;
                }

                return Features.ToList();
            }
        }

        /// <summary>
        /// Null until the first Update and replaced on each Update, so the summary query runs only
        /// when KnownLabels is read after that.
        /// </summary>
        private Lazy<List<string>> _KnownLabels;

        public List<string> KnownLabels
        {
            get { return _KnownLabels?.Value; }
        }

        private IMatchOverlayViewModel selectedMatch;

        public IMatchOverlayViewModel SelectedMatch
        {
            get { return selectedMatch; }
            set
            {
                selectedMatch = value;
                RaisePropertyChanged(nameof(SelectedMatch));
            }
        }

        /// <summary>
        /// Steps run in this order: refresh the base and inner models, sync the labeled
        /// collections, re-notify Covers, apply the queued selections, then rebuild the known
        /// labels.
        /// </summary>
        public override void Update()
        {
            base.Update();

            ViewOverlayViewModel.Update();

            if (IsLabeled)
            {
                // Passes the labeled view's features and matches, together with factories that
                // wrap each item in an overlay view model owned by this overlay.
                Update(LabeledFeatures, FeatureOverlayViewModelFactory, LabeledView.LabeledFeatures, LabeledMatches, MatchOverlayViewModelFactory, LabeledView.LabeledMatches);
            }
            else
            {
                LabeledFeatures.Clear();
                LabeledMatches.Clear();
            }

            // Raises Covers on every match so that bindings read it again even when the match
            // objects themselves are unchanged.
            foreach (IMatchOverlayViewModel match in Matches)
            {
                match.RaisePropertyChanged(nameof(match.Covers));
            }

            foreach (IMatchOverlayViewModel match in LabeledMatches)
            {
                match.RaisePropertyChanged(nameof(match.Covers));
            }

            if (FeatureIndicesToSelect != null)
            {
                // Selection is all or nothing. With 4 selectable features and queued indices {1,
                // 5}, nothing is selected and both indices stay queued for a later Update.
                if (!FeatureIndicesToSelect.Any(i => i < 0) && !FeatureIndicesToSelect.Any(i => i >= SelectableFeatures.Count))
                {
                    foreach (var index in FeatureIndicesToSelect)
                    {
                        SelectableFeatures[index].IsSelected = true;
                    }
                    FeatureIndicesToSelect.Clear();
                }
            }

            // The XPath collects the name attribute of every feature element under feature_metrics
            // in the database summary; the lambda runs only on the first read of KnownLabels.
            _KnownLabels = Tool == null ? null : new Lazy<List<string>>(() => Tool.Database.Summary().SelectNodes("/database_summary/feature_metrics/feature/@name").Cast<System.Xml.XmlAttribute>().Select(a => a.Value).ToList());
            RaisePropertyChanged(nameof(KnownLabels));
        }

        private BeldeVia.UI.ViewModels.IFeatureOverlayViewModel FeatureOverlayViewModelFactory(IFeature feature)
        {
            // Gets a new factory from the service locator on every call and creates the overlay
            // with this object as its owner.
            var factory = ServiceLocator.Instance.GetNewInstance<IFeatureOverlayViewModelFactory>();

            return factory.Create(this, feature, true);
        }

        private BeldeVia.UI.ViewModels.IMatchOverlayViewModel MatchOverlayViewModelFactory(IMatch match)
        {
            var factory = ServiceLocator.Instance.GetNewInstance<IMatchOverlayViewModelFactory>();

            return factory.Create(this, match, true);
        }

        /// <summary>
        /// With nothing selected, the whole view is accepted through its filter string. Otherwise,
        /// labeled mode removes every labeled feature that is not selected, while unlabeled mode
        /// writes each selected feature to the database and then clears the marking views.
        /// </summary>
        public void Accept()
        {
            if (!SelectedFeatures.Any())
            {
                Tool.Database.AcceptViews(ViewKey.ToFilterString());
                return;
            }

            // Change signals are held until the using block ends, so listeners see one change
            // after all edits and the final Update.
            using (Tool.Database.DeferChangedSignal())
            {
                if (IsLabeled)
                {
                    // Indices are walked from highest to lowest so that a removal never shifts an
                    // index still to be checked. With 4 labeled features and {1, 3} selected,
                    // index 2 is removed and then index 0.
                    for (var index = LabeledFeatures.Count() - 1; index >= 0; --index)
                    {
                        if (SelectedFeatures.All(f => f.Index != index))
                        {
                            GetTool().Database.RemoveFeature(ViewKey, true, index);
                        }
                    }
                }
                else
                {
                    foreach (var feature in SelectedFeatures)
                    {
                        GetTool().Database.SetFeature(ViewKey, -1, feature.Feature.Name, feature.Feature.Position, feature.Feature.Angle, feature.Feature.Size);
                    }

                    GetTool().Database.ClearViews(ViewKey.ToFilterString(), ClearViewMode.Marking);
                }

                Tool.Database.Update(ViewKey.ToFilterString());
                
            }
        }


        /// <summary>
        /// Opens the model editor, adds a node model and creates one node per feature, each
        /// positioned relative to the centroid of the features. Features at (10,0) and (30,20) give
        /// a center of (20,10) and nodes at (-10,-10) and (10,10).
        /// </summary>
        public void CreateNodeModel()
        {
            IToolModelsViewModel modelsViewModel = ServiceLocator.Instance.GetExistingInstance<IModelEditorService>().Show(GetTool());

            string name = modelsViewModel.GenerateNewModelName(ModelType.Node);

            var model = (INodeModel)GetTool().Models.Add(name, ModelType.Node);

            Vector center = new Vector();
            // Uses the selected overlays' features when any are selected; otherwise the labeled
            // view's labeled features, or else all features of the view cast to IBlueView.
            List<IFeature> features = (!SelectedFeatures.Any() ? ((View is IBlueLabeledView) ? ((IBlueLabeledView)View).LabeledFeatures : ((IBlueView)View).Features) : SelectedFeatures.Select(vm => vm.Feature)).ToList();

            foreach (var feature in features)
            {
                center += (Vector)feature.Position;
            }

            center /= features.Count;

            using (model.Nodes.DeferChangedSignal())
            using (GetTool().Parameters.DeferChangedSignal())
            {
                // Blue tools get a clamped search space of ±10 degrees (about ±0.1745 rad) and a
                // scale from 0.8 to 1.2.
                if (Tool.Type == ToolType.Blue)
                {
                    const double allowedRadianAngle = (10 * Math.PI / 180);

                    model.SearchSpace.Angle = new Interval(-allowedRadianAngle, allowedRadianAngle);
                    model.SearchSpace.ClampAngle = true;
                    model.SearchSpace.Scale = new Interval(0.8, 1.2);
                    model.SearchSpace.ClampScale = true;
                }

                foreach (IFeature feature in features)
                {
                    INode node = model.Nodes.Add();

                    var field = new List<string>();

                    // Only BlueRead tools give a node a fielding list, which holds the feature's
                    // name.
                    if (Tool.Type == ToolType.BlueRead)
                    {
                        field.Add(feature.Name);
                        node.Fielding = field;
                    }

                    node.Position = feature.Position - center;
                    // Node size is the geometric mean of the feature's width and height; for
                    // example, 4×9 gives 6.
                    node.Size = Math.Sqrt(feature.Size.Width * feature.Size.Height);
                    node.Oriented = GetTool().Parameters.OrientedFeatures;
                    node.Angle = feature.Angle;
                }

                model.Reorder();
            }

            // Shows the new model in the editor and re-evaluates whether it can be removed.
            modelsViewModel.Model = model;
            modelsViewModel.RemoveModelCommand.RaiseCanExecuteChanged(true);
        }

        /// <summary>
        /// Adds a layout model with one region per feature. Each region is named after its feature
        /// plus a running count per name, so two features named A become "A Region 1" and "A Region
        /// 2".
        /// </summary>
        public void CreateLayoutModel()
        {
            IToolModelsViewModel modelsViewModel = ServiceLocator.Instance.GetExistingInstance<IModelEditorService>().Show(GetTool());

            string name = modelsViewModel.GenerateNewModelName(ModelType.Layout);

            var model = (ILayoutModel)GetTool().Models.Add(name, ModelType.Layout);

            List<IFeature> features = (!SelectedFeatures.Any() ? (View is IBlueLabeledView ? ((IBlueLabeledView)View).LabeledFeatures : ((IBlueView)View).Features) : SelectedFeatures.Select(vm => vm.Feature)).ToList();
            Dictionary<string, int> regionNames = new Dictionary<string, int>();

            using (model.Regions.DeferChangedSignal())
            using (GetTool().Parameters.DeferChangedSignal())
            {
                foreach (var feature in features)
                {
                    if (!regionNames.ContainsKey(feature.Name))
                    {
                        regionNames.Add(feature.Name, 0);
                    }

                    int regionNumber = ++regionNames[feature.Name];

                    string regionName = feature.Name + " Region " + regionNumber;

                    ILayoutModelRegion region = model.Regions.Add(regionName);

                    // Each region filters on the feature's name as its id and expects one
                    // occurrence.
                    region.FeatureFilter = "id='" + feature.Name + "'";
                    region.Occurrences = 1;

                    const double scale = 1.5;

                    // RotateTransform takes degrees, so the feature angle is converted from
                    // radians.
                    var r = new System.Windows.Media.RotateTransform(feature.Angle * 180.0 / Math.PI);
                    // The feature's two axes are scaled by 1.5 and rotated, and the region covers
                    // the largest extent of either axis. At angle 0, a 20×10 feature gives line
                    // bounds 30×0 and 0×15, so the region is 30×15.
                    var l1 = new System.Windows.Media.LineGeometry(new System.Windows.Point(-feature.Size.Width / 2 * scale, 0), new System.Windows.Point(feature.Size.Width / 2 * scale, 0), r);
                    var l2 = new System.Windows.Media.LineGeometry(new System.Windows.Point(0, -feature.Size.Height / 2 * scale), new System.Windows.Point(0, feature.Size.Height / 2 * scale), r);
                    var size = new Size(Math.Max(l1.Bounds.Width, l2.Bounds.Width), Math.Max(l1.Bounds.Height, l2.Bounds.Height));
                    // Centers the box on the feature position.
                    var origin = new Point(feature.Position.X - size.Width / 2, feature.Position.Y - size.Height / 2);

                    // Origin and size are divided by the view dimensions; for example, a 30-wide
                    // box in a 300-wide view becomes 0.1.
                    region.Units = UnitsMode.Percent;
                    region.Origin = new Point(origin.X / View.Size.Width, origin.Y / View.Size.Height);
                    region.Size = new Size(size.Width / View.Size.Width, size.Height / View.Size.Height);
                }
            }

            modelsViewModel.Model = model;
            modelsViewModel.RemoveModelCommand.RaiseCanExecuteChanged(true);
        }

        private Lazy<IRelayCommand> _DeleteSelectedFeatures;

        public IRelayCommand DeleteSelectedFeatures
        {
            get { return _DeleteSelectedFeatures.Value; }
        }

        /// <summary>
        /// Deletes from the highest index down so that earlier removals don't shift later indices,
        /// and passes IsLabeled to choose which feature set is removed from.
        /// </summary>
        private void ExecuteDeleteSelectedFeatures()
        {
            using (Tool.Database.DeferChangedSignal())
            {
                foreach (var feature in SelectedFeatures.Select(r => r.Index).OrderByDescending(i => i))
                {
                    GetTool().Database.RemoveFeature(ViewKey, IsLabeled, feature);
                }

                Tool.Database.Update(ViewKey.ToFilterString());
            }
        }

        private bool CanExecuteDeleteSelectedFeatures()
        {
            return SelectedFeatures.Any() && Tool != null;
        }




        /// <summary>
        /// Detaches the forwarding handler before cleaning up the inner model, then cleans up the
        /// base.
        /// </summary>
        public override void Cleanup()
        {
            ViewOverlayViewModel.PropertyChanged -= ViewOverlayViewModelOnPropertyChanged;
            ViewOverlayViewModel.Cleanup();

            base.Cleanup();
        }

    }
}
