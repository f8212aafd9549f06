/*
 * Extends the tool viewer with feature copy and paste, model creation and editing commands, and
 * display toggles for feature graphics. Copy fills CopiedFeatures from the overlay's selected
 * features, which enables both paste commands. Paste shifts the copied group onto the right-click
 * point or keeps its positions, nudges features off labeled ones they would land on, writes them
 * through the database and marks the new indices for selection. The context menu is rebuilt on
 * each read from freshly created items, so checked states reflect the tool parameters at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Input;

using BeldeVia.Common.Utilities;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class BlueToolViewerViewModel : ToolViewerViewModel
    {
        public BlueToolViewerViewModel(Training.IBlueDatabase database) : base(database)
        {
            // Both create commands need a view key and at least one feature or labeled feature; a
            // null View, or a view that is not IBlueLabeledView, makes that part of the test false
            // instead of throwing.
            CreateNodeModel = new RelayCommand(() => ViewOverlayViewModel.CreateNodeModel(), () => ViewKey != null && (View?.Features.Count > 0 || (View as IBlueLabeledView)?.LabeledFeatures.Count > 0));
            CreateLayoutModel = new RelayCommand(() => ViewOverlayViewModel.CreateLayoutModel(), () => ViewKey != null && (View?.Features.Count > 0 || (View as IBlueLabeledView)?.LabeledFeatures.Count > 0));
            // Opens the model editor for the tool, then preselects a model: a string parameter
            // matches by name and an IModel by reference; with no match the model becomes null,
            // and any other parameter leaves it unset.
            EditModels = new RelayCommand<object>(m =>
            {
                var e = ServiceLocator.Instance.GetExistingInstance<IModelEditorService>().Show(Tool);
                if (m is string)
                    e.Model = ((BeldeVia.IBlueTool)e.Tool).Models.FirstOrDefault(m2 => m2.Name == m as string);
                else if (m is IModel)
                    e.Model = ((BeldeVia.IBlueTool)e.Tool).Models.FirstOrDefault(m2 => m2 == m as IModel);
            });
            
        }

        protected override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            CreateNodeModel.RaiseCanExecuteChanged();
            CreateLayoutModel.RaiseCanExecuteChanged();
            EditModels.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// These hide the base members with narrower types: Database uses an as-cast and yields
        /// null for a non-blue database, while ViewOverlayViewModel uses a hard cast and throws if
        /// the overlay is of another type.
        /// </summary>
        public new Training.IBlueTool Tool { get => Database.Tool; }
        public new Training.IBlueDatabase Database { get => base.Database as Training.IBlueDatabase; }
        public new IBlueView View { get => base.View as IBlueView; }
        public new BlueViewOverlayViewModel ViewOverlayViewModel { get => (BlueViewOverlayViewModel)base.ViewOverlayViewModel; }

        public IRelayCommand CreateNodeModel { get; }
        public IRelayCommand CreateLayoutModel { get; }
        public IRelayCommand EditModels { get; }

        private IList<IFeature> _CopiedFeatures;
        public IList<IFeature> CopiedFeatures
        {
            get => _CopiedFeatures;
            protected set
            {
                // Set reports whether the reference changed, and only then is paste asked to
                // requery. Copy assigns a new empty list before filling it, so the notification
                // fires while the list is still empty.
                if (Set(ref _CopiedFeatures, value))
                    PasteSelectionCommand.RaiseCanExecuteChanged();
            }
        }

        MenuItemViewModel BlueReadCreateModelMenuItem
        {
            get => new MenuItemViewModel(Properties.Resources.ViewCommand_CreateModel, CreateNodeModel)
            {
                AutomationId = "ViewerContextMenu_CreateModel",
            };
        }

        MenuItemViewModel BlueCreateModelMenuItem
        {
            get => new MenuItemViewModel(Properties.Resources.ViewCommand_CreateModel, new List<IMenuItemViewModel>
                {
                    new MenuItemViewModel(Properties.Resources.ViewCommand_CreateNodeModel, CreateNodeModel) { AutomationId = "FeatureContextMenu_CreateModel_CreateNodeModel" },
                    new MenuItemViewModel(Properties.Resources.ViewCommand_CreateLayoutModel, CreateLayoutModel) { AutomationId = "FeatureContextMenu_CreateModel_CreateLayoutModel" },
            })
            {
                AutomationId = "ViewerContextMenu_CreateModel",
            };
        }

        MenuItemViewModel CreateModelMenuItem
        {
            get
            {
                // Blue tools get a submenu with node and layout model entries; every other type
                // gets a single entry bound to CreateNodeModel. Visibility comes from
                // AllowCreateModelIfBlueTool whatever the type.
                var item = Tool.Type == ToolType.Blue ? BlueCreateModelMenuItem : BlueReadCreateModelMenuItem;
                item.IsVisible = AllowCreateModelIfBlueTool;
                return item;
            }
        }

        IMenuItemViewModel ShowFeatureNamesMenuItemViewModel
        {
            // IsChecked is read from the parameters when the item is built; the toggle only flips
            // the parameter, and the next menu build shows the new state.
            get => new MenuItemViewModel(Properties.Resources.ToolMenu_ShowFeatureNames, ToggleShowFeatureNames)
            {
                IsChecked = Tool.Parameters.ShowFeatureChiclets
            };
        }

        ICommand _ToggleShowFeatureNames;
        public ICommand ToggleShowFeatureNames
            => _ToggleShowFeatureNames ?? (_ToggleShowFeatureNames = new RelayCommand(ExecuteToggleShowFeatureNames));

        public void ExecuteToggleShowFeatureNames()
            => Tool.Parameters.ShowFeatureChiclets = !Tool.Parameters.ShowFeatureChiclets;


        IMenuItemViewModel ShowRectangularFeatureGraphicsMenuItemViewModel
        {
            get => new MenuItemViewModel(
                Properties.Resources.ToolMenu_ShowRectangularFeatureGraphics,
                ToggleShowRectangularFeatureGraphics)
            {
                IsChecked = Tool.Parameters.ShowRectangularFeatures
            };
        }

        ICommand _ToggleShowRectangularFeatureGraphics;
        public ICommand ToggleShowRectangularFeatureGraphics
            => _ToggleShowRectangularFeatureGraphics ?? (_ToggleShowRectangularFeatureGraphics = new RelayCommand(ExecuteToggleShowRectangularFeatureGraphics));

        public void ExecuteToggleShowRectangularFeatureGraphics()
            => Tool.Parameters.ShowRectangularFeatures = !Tool.Parameters.ShowRectangularFeatures;


        /// <summary>
        /// The round toggle flips the same ShowRectangularFeatures flag as the rectangular one, and
        /// its item is checked when that flag is false, so the two items behave as opposite
        /// choices.
        /// </summary>
        IMenuItemViewModel ShowRoundFeatureGraphicsMenuItemViewModel
        {
            get => new MenuItemViewModel(
                Properties.Resources.ToolMenu_ShowRoundFeatureGraphics,
                ToggleShowRoundFeatureGraphics)
            {
                IsChecked = !Tool.Parameters.ShowRectangularFeatures
            };
        }

        ICommand _ToggleShowRoundFeatureGraphics;
        public ICommand ToggleShowRoundFeatureGraphics
            => _ToggleShowRoundFeatureGraphics ?? (_ToggleShowRoundFeatureGraphics = new RelayCommand(ExecuteToggleShowRoundFeatureGraphics));

        public void ExecuteToggleShowRoundFeatureGraphics()
            => Tool.Parameters.ShowRectangularFeatures = !Tool.Parameters.ShowRectangularFeatures;


        public override IList<IMenuItemViewModel> ContextMenuViewModel
        {
            get
            {
                // The create-model entry, the paste-at-point entry and a separator go in through
                // InsertAtCommand keyed on EditROI; the Display submenu goes in the same way keyed
                // on ToggleOverlay, only for tools whose type is not Red.
                var context_menu = base.ContextMenuViewModel.InsertAtCommand(EditROI, new List<IMenuItemViewModel>
                {
                    CreateModelMenuItem,
                    new MenuItemViewModel(Properties.Resources.ViewerCommand_PasteLabel, PasteSelectionAtPointCommand) { AutomationId = "ViewerContextMenu_PasteFeatures", InputGestureText = "Ctrl+V" },
                    new SeparatorMenuItemViewModel()
                });

                if (Tool.Type != ToolType.Red)
                {
                    var display_menu = new MenuItemViewModel(Properties.Resources.Generic_Display, new List<IMenuItemViewModel>
                    {
                        ShowFeatureNamesMenuItemViewModel,
                        new SeparatorMenuItemViewModel(),
                        ShowRectangularFeatureGraphicsMenuItemViewModel,
                        ShowRoundFeatureGraphicsMenuItemViewModel
                    });

                    context_menu = context_menu.InsertAtCommand(ToggleOverlay, new List<IMenuItemViewModel>
                    {
                        display_menu,
                        new SeparatorMenuItemViewModel()
                    });
                }

                return context_menu;
            }
        }

        /// <summary>
        /// Commands are created on first read and cached, so every binding shares one instance and
        /// requery calls reach the one the UI holds.
        /// </summary>
        IRelayCommand _CopySelectionCommand;
        public IRelayCommand CopySelectionCommand
            => _CopySelectionCommand ?? (_CopySelectionCommand = new RelayCommand(ExecuteCopySelectionCommand, CanExecuteCopySelectionCommand));

        protected void ExecuteCopySelectionCommand()
        {
            CopiedFeatures = new List<IFeature>();
            foreach (FeatureOverlayViewModel featureOverlayViewModel in ViewOverlayViewModel.SelectedFeatures)
            {
                CopiedFeatures.Add(featureOverlayViewModel.Feature);
            }
        }

        protected bool CanExecuteCopySelectionCommand()
        {
            // Copy needs a non-null, non-empty selection, which also means CopiedFeatures holds at
            // least one feature when filled by this command.
            var selection = ViewOverlayViewModel.SelectedFeatures;
            if (selection == null)
                return false;

            return selection.Any();
        }

        /// <summary>
        /// The plain paste passes no position and keeps the original coordinates; the at-point
        /// variant passes the last right-click position so the group is centred there.
        /// </summary>
        IRelayCommand _PasteSelectionCommand;
        public IRelayCommand PasteSelectionCommand
            => _PasteSelectionCommand ?? (_PasteSelectionCommand = new RelayCommand(
                () => ExecutePasteSelectionCommand(null), CanExecutePasteSelectionCommand));

        IRelayCommand _PasteSelectionAtPointCommand;
        public IRelayCommand PasteSelectionAtPointCommand
            => _PasteSelectionAtPointCommand ?? (_PasteSelectionAtPointCommand = new RelayCommand(
                () => ExecutePasteSelectionCommand(ViewOverlayViewModel.LastRightClickedPositionInView), CanExecutePasteSelectionCommand));

        protected void ExecutePasteSelectionCommand(System.Windows.Point? position)
        {
            // Pasting into a view that has features but is not labeled asks first: Cancel aborts,
            // Yes accepts the view through AcceptViews and clears the pending selection, and No
            // pastes without accepting.
            if (!ViewOverlayViewModel.IsLabeled && ViewOverlayViewModel.Features.Count > 0)
            {
                // The prompt says sample when SampleNameRegex differs from (.*), and image
                // otherwise, lower-cased with the invariant culture.
                var sample_name = Tool.Stream.SampleNameRegex != "(.*)" ? Properties.Resources.Generic_Sample.ToLower(System.Globalization.CultureInfo.InvariantCulture) : Properties.Resources.Generic_Image.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                var result = ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(
                    string.Format(Properties.Resources.DatabaseCommand_YouAreAboutToLabelQuestion, sample_name),
                    Properties.Resources.DatabaseCommands_EditingFeatures,
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Exclamation);

                if (result == MessageBoxResult.Cancel)
                    return;

                if (result == MessageBoxResult.Yes)
                {
                    Tool.Database.AcceptViews(ViewKey.ToFilterString());
                    ViewOverlayViewModel.FeatureIndicesToSelect.Clear();
                }
            }

            // Each feature keeps its offset from the bounding-box centre of the copied group;
            // copied at (10,10) and (30,20), the centre is (20,15), so a paste at (100,100) places
            // them at (90,95) and (110,105).
            var features_to_paste_center = GetCenterOfBoundingBox(CopiedFeatures.Select(f => f.Position.wpf()));
            // A collision is any labeled feature whose position is less than one unit away.
            Func<BeldeVia.Point, IFeature> find_feature = p => ViewOverlayViewModel.LabeledFeatures.FirstOrDefault(fovm => (fovm.Feature.Position - p).Length < 1)?.Feature;
            // A colliding feature steps diagonally by 5% of the feature size until clear; with a
            // 40 by 20 feature each step adds (2, 1).
            var jitter = new Vector(0.05 * Tool.Parameters.FeatureSize.Width, 0.05 * Tool.Parameters.FeatureSize.Height);
            using (Tool.Database.DeferChangedSignal())
            {
                foreach (var feature in CopiedFeatures)
                {
                    var position_delta = feature.Position.wpf() - features_to_paste_center;
                    var p = position.HasValue ? (position + position_delta).Value.raltefen() : feature.Position;
                    var feature_collision = find_feature(p);
                    while (feature_collision != null)
                    {
                        p += jitter;
                        feature_collision = find_feature(p);
                    }

                    Tool.Database.SetFeature(ViewKey, -1, feature.Name, p, feature.Angle, feature.Size);
                }

                Tool.Database.Update(ViewKey.ToFilterString());
            }

            // Selects one index per copied feature, starting at the current SelectableFeatures
            // count; with 10 selectable and 3 pasted this requests 10, 11 and 12.
            ViewOverlayViewModel.FeatureIndicesToSelect = Enumerable.Range(ViewOverlayViewModel.SelectableFeatures.Count, CopiedFeatures.Count).ToList();
        }

        protected bool CanExecutePasteSelectionCommand() => CopiedFeatures != null;

        /// <summary>
        /// Needs at least one point, since Min and Max throw on an empty sequence. A single point
        /// is returned as is; otherwise the result is the midpoint of the x and y ranges, so (0,0),
        /// (4,2) and (2,6) give (2,3).
        /// </summary>
        static System.Windows.Point GetCenterOfBoundingBox(IEnumerable<System.Windows.Point> points)
        {
            // Admittedly this calculates the center of the bounding box, not the center of the points.
            var p = points.ToList();
            if (p.Count() == 1)
                return p.Single();

            var x = p.Cast<System.Windows.Point>().Select(point => point.X);
            var xmin = x.Min(); var xmax = x.Max();
            var y = p.Cast<System.Windows.Point>().Select(point => point.Y);
            var ymin = y.Min(); var ymax = y.Max();
            return new System.Windows.Point(xmin + (xmax - xmin) / 2.0, ymin + (ymax - ymin) / 2.0);
        }
    }
}
