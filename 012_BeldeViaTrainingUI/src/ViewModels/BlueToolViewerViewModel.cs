/*
 * View model for a viewer of a Blue tool that extends the base tool viewer with commands to create
 * and edit models, a copy and paste workflow for features, and display toggles in the context
 * menu. Copying stores the underlying features of the current selection in CopiedFeatures. Pasting
 * writes them back into the current view, either at their own positions or grouped around the last
 * right-clicked point, nudging each one off occupied spots, and then queues the new indices for
 * selection. The context menu is rebuilt on every read by inserting items relative to existing
 * base commands. Command availability is refreshed through the RaiseCanExecuteChanged override,
 * and each change to CopiedFeatures refreshes PasteSelectionCommand.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class BlueToolViewerViewModel : ToolViewerViewModel, IBlueToolViewerViewModel
    {
        /// <summary>
        /// Null until the first copy, and paste stays disabled while it is null.
        /// </summary>
        private IList<IFeature> _CopiedFeatures;
        private ICommand _ToggleShowFeatureNames;
        private ICommand _ToggleShowRectangularFeatureGraphics;
        private ICommand _ToggleShowRoundFeatureGraphics;

        public BlueToolViewerViewModel(IBlueDatabase database)
            : base(database)
        {
            // Both create commands are enabled only when a view key is set and the view has at
            // least one feature or labeled feature. The lifted comparisons yield false when View
            // is null or is not an IBlueLabeledView.
            CreateNodeModel = new RelayCommand(() => ViewOverlayViewModel.CreateNodeModel(), () => ViewKey != null && (View?.Features.Count > 0 || (View as IBlueLabeledView)?.LabeledFeatures.Count > 0));
            CreateLayoutModel = new RelayCommand(() => ViewOverlayViewModel.CreateLayoutModel(), () => ViewKey != null && (View?.Features.Count > 0 || (View as IBlueLabeledView)?.LabeledFeatures.Count > 0));
            // Opens the model editor for Tool, then preselects a model by name when given a
            // string, or by reference when given an IModel. With no match, FirstOrDefault sets
            // Model to null. Any other parameter leaves the selection as the editor chose it.
            EditModels = new RelayCommand<object>(o =>
            {
                var modelEditor = ServiceLocator.Instance.GetExistingInstance<BeldeVia.Training.UI.IModelEditorService>().Show(Tool);
                if (o is string)
                    modelEditor.Model = ((BeldeVia.IBlueTool)modelEditor.Tool).Models.FirstOrDefault(m => m.Name == o as string);
                else if (o is IModel)
                    modelEditor.Model = ((BeldeVia.IBlueTool)modelEditor.Tool).Models.FirstOrDefault(m => m == (o as IModel));
            }
            );
        }

        /// <summary>
        /// Runs the base refresh, then re-evaluates the three commands created in the constructor,
        /// whose conditions depend on ViewKey and View.
        /// </summary>
        protected override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            CreateNodeModel.RaiseCanExecuteChanged();
            CreateLayoutModel.RaiseCanExecuteChanged();
            EditModels.RaiseCanExecuteChanged();
        }

        public IBlueTool Tool => Database.Tool;
        /// <summary>
        /// Uses an `as` cast, so this is null if the base database is not an IBlueDatabase.
        /// </summary>
        public new IBlueDatabase Database => base.Database as IBlueDatabase;
        public IBlueView View => base.View as IBlueView;

        /// <summary>
        /// Uses a hard cast, which throws InvalidCastException if the base overlay is not an
        /// IBlueViewOverlayViewModel.
        /// </summary>
        public new IBlueViewOverlayViewModel ViewOverlayViewModel => (IBlueViewOverlayViewModel)base.ViewOverlayViewModel;

        public IRelayCommand CreateNodeModel { get; }

        public IRelayCommand CreateLayoutModel { get; }

        protected virtual string CreateModelCommandName => BeldeVia.UI.Properties.Resources.ViewCommand_CreateModel;

        public IRelayCommand EditModels { get; }

        public IList<IFeature> CopiedFeatures
        {
            get { return _CopiedFeatures; }
            protected set
            {
                // Set returns true only when the reference changes, so assigning a new list is
                // enough to re-enable paste.
                if (Set(ref _CopiedFeatures, value))
                    PasteSelectionCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Offers a single entry bound directly to CreateNodeModel. It is used for tool types other
        /// than Blue.
        /// </summary>
        private MenuItemViewModel BlueReadCreateModelMenuItem => new MenuItemViewModel(BeldeVia.UI.Properties.Resources.ViewCommand_CreateModel, CreateNodeModel)
        { AutomationId = "ViewerContextMenu_CreateModel" };

        /// <summary>
        /// Offers a submenu with node and layout variants. It is used when Tool.Type is Blue.
        /// </summary>
        private MenuItemViewModel BlueCreateModelMenuItem
            => new MenuItemViewModel(BeldeVia.UI.Properties.Resources.ViewCommand_CreateModel, new List<IMenuItemViewModel>
            {
                new MenuItemViewModel(BeldeVia.UI.Properties.Resources.ViewCommand_CreateNodeModel, CreateNodeModel) { AutomationId = "FeatureContextMenu_CreateModel_CreateNodeModel" },
                new MenuItemViewModel(BeldeVia.UI.Properties.Resources.ViewCommand_CreateLayoutModel, CreateLayoutModel) { AutomationId = "FeatureContextMenu_CreateModel_CreateLayoutModel" }
            }
        ) { AutomationId = "ViewerContextMenu_CreateModel" };

        private MenuItemViewModel CreateModelMenuItem
        {
            get
            {
                // Builds a new item on each read, and takes its visibility from the base
                // AllowCreateModelIfBlueTool.
                var menuItem = Tool.Type == ToolType.Blue ? BlueCreateModelMenuItem : BlueReadCreateModelMenuItem;
                menuItem.IsVisible = AllowCreateModelIfBlueTool;
                return menuItem;
            }
        }

        /// <summary>
        /// The check state is read when the item is built. Because the menu is rebuilt on each
        /// read, it shows the current parameter value.
        /// </summary>
        private IMenuItemViewModel ShowFeatureNamesMenuItemViewModel => new MenuItemViewModel(BeldeVia.UI.Properties.Resources.ToolMenu_ShowFeatureNames, ToggleShowFeatureNames) { IsChecked = Tool.Parameters.ShowFeatureChiclets };
        public ICommand ToggleShowFeatureNames => _ToggleShowFeatureNames ?? (_ToggleShowFeatureNames = new RelayCommand(ExecuteToggleShowFeatureNames));
        public void ExecuteToggleShowFeatureNames() => Tool.Parameters.ShowFeatureChiclets = !Tool.Parameters.ShowFeatureChiclets;

        private IMenuItemViewModel ShowRectangularFeatureGraphicsMenuItemViewModel => new MenuItemViewModel(BeldeVia.UI.Properties.Resources.ToolMenu_ShowRectangularFeatureGraphics, ToggleShowRectangularFeatureGraphics) { IsChecked = Tool.Parameters.ShowRectangularFeatures };
        public ICommand ToggleShowRectangularFeatureGraphics => _ToggleShowRectangularFeatureGraphics ?? (_ToggleShowRectangularFeatureGraphics = new RelayCommand(ExecuteToggleShowRectangularFeatureGraphics));
        public void ExecuteToggleShowRectangularFeatureGraphics() => Tool.Parameters.ShowRectangularFeatures = !Tool.Parameters.ShowRectangularFeatures;

        /// <summary>
        /// The round item is checked whenever the rectangular flag is off. Both toggle commands
        /// flip that same flag, so exactly one of the two items is checked.
        /// </summary>
        private IMenuItemViewModel ShowRoundFeatureGraphicsMenuItemViewModel => new MenuItemViewModel(BeldeVia.UI.Properties.Resources.ToolMenu_ShowRoundFeatureGraphics, ToggleShowRoundFeatureGraphics) { IsChecked = !Tool.Parameters.ShowRectangularFeatures };
        public ICommand ToggleShowRoundFeatureGraphics => _ToggleShowRoundFeatureGraphics ?? (_ToggleShowRoundFeatureGraphics = new RelayCommand(ExecuteToggleShowRoundFeatureGraphics));
        public void ExecuteToggleShowRoundFeatureGraphics() => Tool.Parameters.ShowRectangularFeatures = !Tool.Parameters.ShowRectangularFeatures;

        public override IList<IMenuItemViewModel> ContextMenuViewModel
        {
            get
            {
                // Inserts the create-model item, a paste-at-point item and a separator relative to
                // EditROI in the base menu.
                var baseMenu = base.ContextMenuViewModel.InsertAtCommand(EditROI, new List<IMenuItemViewModel>
                {
                    CreateModelMenuItem,
                    new MenuItemViewModel(BeldeVia.UI.Properties.Resources.ViewerCommand_PasteLabel, PasteSelectionAtPointCommand) { AutomationId = "ViewerContextMenu_PasteFeatures", InputGestureText = "Ctrl+V" },
                    new SeparatorMenuItemViewModel()
                });

                // Red legacy tools get no Display submenu.
                if (Tool.Type != ToolType.RedLegacy)
                {
                    var displayItem = new MenuItemViewModel(BeldeVia.UI.Properties.Resources.Generic_Display, new List<IMenuItemViewModel>
                    {
                        ShowFeatureNamesMenuItemViewModel,
                        new SeparatorMenuItemViewModel(),
                        ShowRectangularFeatureGraphicsMenuItemViewModel,
                        ShowRoundFeatureGraphicsMenuItemViewModel
                    });

                    baseMenu = baseMenu.InsertAtCommand(ToggleOverlay, new List<IMenuItemViewModel> { displayItem, new SeparatorMenuItemViewModel() });
                }

                return baseMenu;
            }
        }

        public IRelayCommand CopySelectionCommand => _CopySelectionCommand ?? (_CopySelectionCommand = new RelayCommand(ExecuteCopySelectionCommand, CanExecuteCopySelectionCommand));
        private IRelayCommand _CopySelectionCommand;
        /// <summary>
        /// Assigns a fresh list first, which fires the setter and refreshes paste, then fills it
        /// with each selected overlay's underlying IFeature rather than the overlay view model.
        /// </summary>
        protected void ExecuteCopySelectionCommand()
        {
            CopiedFeatures = new List<IFeature>();
            foreach (var feature in ViewOverlayViewModel.SelectedFeatures)
            {
                CopiedFeatures.Add(feature.Feature);
            }
        }

        /// <summary>
        /// Returns false when the selection is null or empty.
        /// </summary>
        protected bool CanExecuteCopySelectionCommand()
        {
            var selectedFeatures = ViewOverlayViewModel.SelectedFeatures;
            return selectedFeatures != null && selectedFeatures.Any();
        }

        /// <summary>
        /// Passing null pastes each feature at its original position. The at-point variant below
        /// uses the last right-clicked position instead.
        /// </summary>
        public IRelayCommand PasteSelectionCommand => _PasteSelectionCommand ?? (_PasteSelectionCommand = new RelayCommand(() => ExecutePasteSelectionCommand(null), CanExecutePasteSelectionCommand));
        private IRelayCommand _PasteSelectionCommand;
        public IRelayCommand PasteSelectionAtPointCommand => _PasteSelectionAtPointCommand ?? (_PasteSelectionAtPointCommand = new RelayCommand(() => ExecutePasteSelectionCommand(ViewOverlayViewModel.LastRightClickedPositionInView), CanExecutePasteSelectionCommand));
        private IRelayCommand _PasteSelectionAtPointCommand;

        protected void ExecutePasteSelectionCommand(Point? position)
        {
            // When the view is unlabeled but already has features, the user is asked first. Cancel
            // aborts the paste. Yes accepts the views for this key and clears pending selections.
            // No continues without accepting.
            if (!ViewOverlayViewModel.IsLabeled && ViewOverlayViewModel.Features.Count > 0)
            {
                // The prompt says "sample" when the stream's SampleNameRegex differs from "(.*)",
                // and "image" otherwise.
                var contextName = Tool.Stream.SampleNameRegex != "(.*)" ? BeldeVia.UI.Properties.Resources.Generic_Sample.ToLower(System.Globalization.CultureInfo.InvariantCulture) :
                    BeldeVia.UI.Properties.Resources.Generic_Image.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                var mbr = ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(string.Format(BeldeVia.UI.Properties.Resources.DatabaseCommand_YouAreAboutToLabelQuestion, contextName), BeldeVia.UI.Properties.Resources.DatabaseCommands_EditingFeatures,
                    System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Exclamation);
                if (mbr == System.Windows.MessageBoxResult.Cancel)
                    return;

                if (mbr == System.Windows.MessageBoxResult.Yes)
                {
                    Tool.Database.AcceptViews(ViewKey.ToFilterString());
                    ViewOverlayViewModel.FeatureIndicesToSelect.Clear();
                }
            }
            // Each feature keeps its offset from this center, which preserves the group's shape.
            // For example, features at (0,0) and (10,4) give a center of (5,2). Pasting at
            // (100,100) then places them at (95,98) and (105,102).
            var center = GetCenterOfBoundingBox(CopiedFeatures.Select(f => f.Position));
            // A position counts as occupied when some labeled feature lies less than 1 unit away
            // from it.
            Func<Point, IFeature> findFeatureAt = p => ViewOverlayViewModel.LabeledFeatures.FirstOrDefault(fovm => (fovm.Feature.Position - p).Length < 1)?.Feature;
            // The nudge is 5% of the feature size on each axis. A feature size of 40×20, for
            // example, steps the position by (2,1) diagonally.
            var gapToAvoid = new Vector(0.05 * Tool.Parameters.FeatureSize.Width, 0.05 * Tool.Parameters.FeatureSize.Height);
            // The SetFeature calls and the Update run inside the database's deferred change-signal
            // scope, which ends with the using block.
            using (Tool.Database.DeferChangedSignal())
            {
                foreach (var feature in CopiedFeatures)
                {
                    var centerOffset = feature.Position - center;
                    // With a position, the nullable Point plus a Vector gives the shifted point.
                    // Without one, the original position is reused.
                    var newPosition = position.HasValue ? position + centerOffset : feature.Position;
                    var existingFeature = findFeatureAt(newPosition.Value);
                    // Repeats the diagonal nudge until no labeled feature is within 1 unit of the
                    // candidate position.
                    while (existingFeature != null) // avoid pasting the features one on top of each other
                    {
                        newPosition += gapToAvoid;
                        existingFeature = findFeatureAt(newPosition.Value);
                    }
                    // Writes the copied name, angle and size at the resolved position, passing -1
                    // as the index.
                    Tool.Database.SetFeature(ViewKey, -1, feature.Name, newPosition.Value, feature.Angle, feature.Size);
                }
                Tool.Database.Update(ViewKey.ToFilterString(), false);
            }
            ViewOverlayViewModel.FeatureIndicesToSelect.Clear();
            // Selects the indices that start at the current SelectableFeatures count. For example,
            // 7 selectable features and 3 pasted ones give indices 7, 8 and 9, which match the
            // pasted features if they are appended at the end.
            ViewOverlayViewModel.FeatureIndicesToSelect.AddRange(Enumerable.Range(ViewOverlayViewModel.SelectableFeatures.Count, CopiedFeatures.Count));
        }

        protected bool CanExecutePasteSelectionCommand() => CopiedFeatures != null;

        /// <summary>
        /// A single point is returned as is. Otherwise the result is the midpoint of the min and
        /// max on each axis. An empty sequence makes Min throw InvalidOperationException.
        /// </summary>
        private static Point GetCenterOfBoundingBox(IEnumerable<Point> points)
        {
            var asList = points.ToList();
            if (asList.Count() == 1)
                return asList.Single();
            var xs = asList.Cast<Point>().Select(p => p.X);
            var xmin = xs.Min();
            var xmax = xs.Max();
            var ys = asList.Cast<Point>().Select(p => p.Y);
            var ymin = ys.Min();
            var ymax = ys.Max();
            return new Point(xmin + (xmax - xmin) / 2, ymin + (ymax - ymin) / 2);
        }
    }
}
