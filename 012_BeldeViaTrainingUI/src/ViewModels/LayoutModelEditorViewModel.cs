/*
 * Edits a layout model's regions against one view picked from the tool database's list, filtered
 * by the model's view filter. The constructor wires the commands and subscribes to database
 * changes and to selected-view messages for this tool. It then picks a starting view: the view key
 * service's recent key if that key is in the filtered list, otherwise the first entry. Setting
 * ViewKey loads the matching view and re-evaluates the add and view-navigation commands. The
 * filtered list is built on first use and rebuilt when the database or a view_filter parameter
 * changes. Cleanup detaches every preview and subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public partial class LayoutModelEditorViewModel : ModelEditorViewModelBase
    {
        /// <summary>
        /// Cached filtered view list; null until first read through
        /// ToolDatabaseListMatchingViewFilter, afterwards replaced by OnDatabaseChanged.
        /// </summary>
        IList<SortedViewKey> _ToolDatabaseListMatchingViewFilter;
        LayoutModelRegionSelection _RegionSelection;
        ViewKey _ViewKey;
        IBlueView _View;
        IImage _Image;
        bool _IsRenamingSelectedRegion;

        public ObservableCollection<LayoutModelRegionViewModel> RegionPreviews { get; } = new ObservableCollection<LayoutModelRegionViewModel>();

        public LayoutModelEditorViewModel(IBlueTool tool, IModel model) : base(tool, model)
        {
            AddRegionCommand = new RelayCommand(ExecuteAddRegion, CanExecuteAddRegion);
            RemoveRegionCommand = new RelayCommand(ExecuteRemoveRegion, CanExecuteRemoveRegion);
            MoveBackCommand = new RelayCommand(ExecuteMoveBack, CanExecuteMoveBack);
            MoveUpCommand = new RelayCommand(ExecuteMoveUp, CanExecuteMoveUp);
            MoveDownCommand = new RelayCommand(ExecuteMoveDown, CanExecuteMoveDown);
            PreviousViewCommand = new RelayCommand(ExecutePreviousView, CanExecutePreviousView);
            NextViewCommand = new RelayCommand(ExecuteNextView, CanExecuteNextView);
            Tool.Database.ChangedAsync += OnDatabaseChanged;
            // Registered with Tool as the token, so only messages sent for this tool arrive; keys
            // outside the current filter are ignored, which keeps ViewKey inside the list that the
            // navigation commands index into.
            Messenger.Default.Register<SelectedViewChangedMessage>(this, Tool, m =>
            {
                if (m.ViewKey == null || !IsViewKeyInCurrentViewFilter(m.ViewKey))
                    return;

                ViewKey = m.ViewKey;
            });

            // With an empty filtered list ViewKey stays null, so View stays null and adding
            // regions and navigating views stay disabled.
            if (ToolDatabaseListMatchingViewFilter.Count == 0)
                return;

            var recentViewKey = ServiceLocator.Instance.GetExistingInstance<IViewKeyService>().GetViewKey(Tool);
            if (recentViewKey == null)
                ViewKey = ToolDatabaseListMatchingViewFilter.FirstOrDefault();
            else
                ViewKey = IsViewKeyInCurrentViewFilter(recentViewKey) ? recentViewKey : ToolDatabaseListMatchingViewFilter.FirstOrDefault();
        }

        /// <summary>
        /// Regions can be added only after ViewKey has loaded a view.
        /// </summary>
        public bool CanExecuteAddRegion() => View != null;

        /// <summary>
        /// Removes the single selected region. Its preview is first unsubscribed from tool
        /// parameter changes and cleaned up, then removed from RegionPreviews, and the region is
        /// removed from the model by its position in Model.Regions. Single throws unless exactly
        /// one item is selected; CanExecuteRemoveRegion checks this first.
        /// </summary>
        public void ExecuteRemoveRegion()
        {
            var viewModelRegionToRemove = RegionPreviews.Single(r => r.Region == RegionSelection.ModelItems.Single());
            Tool.Parameters.ChangedAsync -= viewModelRegionToRemove.ParametersOnChanged;
            viewModelRegionToRemove.Cleanup();
            RegionPreviews.Remove(viewModelRegionToRemove);
            Model.Regions.Remove(Model.Regions.ToList().IndexOf(viewModelRegionToRemove.Region));
            // The selection moves to the last remaining preview, e.g. removing B from previews A,
            // B, C selects C.
            if (Model.Regions.Count > 0)
            {
                RegionSelection = new LayoutModelRegionSelection
                {
                    ModelItems = new List<ILayoutModelRegion> {RegionPreviews.Last().Region}
                };
            }
            else
            {
                RegionSelection = null;
            }

            RemoveRegionCommand.RaiseCanExecuteChanged();
        }

        bool CanExecuteRemoveRegion() => RegionSelectionIsSingle;

        /// <summary>
        /// Moves the selected preview to index 0 and reselects it so SelectedIndex follows it; all
        /// three move commands are re-evaluated because the first and last positions changed.
        /// </summary>
        void ExecuteMoveBack()
        {
            var vm = RegionPreviews.ElementAt(SelectedIndex);
            RegionPreviews.Remove(vm);
            RegionPreviews.Insert(0, vm);
            RegionSelection = new LayoutModelRegionSelection {ModelItems = new List<ILayoutModelRegion> {vm.Region}};
            MoveBackCommand.RaiseCanExecuteChanged();
            MoveUpCommand.RaiseCanExecuteChanged();
            MoveDownCommand.RaiseCanExecuteChanged();
        }

        bool CanExecuteMoveBack() => RegionSelectionIsSingle;

        void ExecuteMoveUp()
        {
            var vm = RegionPreviews.ElementAt(SelectedIndex);
            // The index is read before Remove, since SelectedIndex searches RegionPreviews and
            // would give -1 once vm is no longer in it.
            var ix = SelectedIndex;
            RegionPreviews.Remove(vm);
            // Inserting at ix - 1 swaps it with its predecessor, e.g. index 2 goes to 1;
            // CanExecuteMoveUp keeps ix above 0.
            RegionPreviews.Insert(ix - 1, vm);
            RegionSelection = new LayoutModelRegionSelection {ModelItems = new List<ILayoutModelRegion> {vm.Region}};
            MoveUpCommand.RaiseCanExecuteChanged();
            MoveUpCommand.RaiseCanExecuteChanged();
            MoveDownCommand.RaiseCanExecuteChanged();
        }

        bool CanExecuteMoveUp() => RegionSelectionIsSingle && SelectedIndex > 0;

        void ExecuteMoveDown()
        {
            var vm = RegionPreviews.ElementAt(SelectedIndex);
            var ix = SelectedIndex;
            RegionPreviews.Remove(vm);
            // Inserting at ix + 1 into the shortened list puts it after its former successor, e.g.
            // index 1 of four goes to 2; CanExecuteMoveDown keeps ix below the last index.
            RegionPreviews.Insert(ix + 1, vm);
            RegionSelection = new LayoutModelRegionSelection {ModelItems = new List<ILayoutModelRegion> {vm.Region}};
            MoveDownCommand.RaiseCanExecuteChanged();
            MoveUpCommand.RaiseCanExecuteChanged();
            MoveDownCommand.RaiseCanExecuteChanged();
        }

        bool CanExecuteMoveDown() => RegionSelectionIsSingle && SelectedIndex < RegionPreviews.Count - 1;

        /// <summary>
        /// Steps back one entry in the filtered list. IndexOf relies on a SortedViewKey built from
        /// ViewKey comparing equal to the stored entry, and CanExecutePreviousView rules out the
        /// first entry so index - 1 stays in range.
        /// </summary>
        void ExecutePreviousView()
        {
            var index = ToolDatabaseListMatchingViewFilter.IndexOf(new SortedViewKey(ViewKey));
            ViewKey = ToolDatabaseListMatchingViewFilter[index - 1];
        }

        bool CanExecutePreviousView()
        {
            if (ViewKey == null)
                return false;

            // Disabled when the list has fewer than two entries or the current key is the first
            // one.
            return ToolDatabaseListMatchingViewFilter.Count > 1 && !ViewKey.Equals(ToolDatabaseListMatchingViewFilter.First());
        }

        void ExecuteNextView()
        {
            var index = ToolDatabaseListMatchingViewFilter.IndexOf(new SortedViewKey(ViewKey));
            ViewKey = ToolDatabaseListMatchingViewFilter[index + 1];
        }

        bool CanExecuteNextView()
        {
            if (ViewKey == null)
                return false;

            return ToolDatabaseListMatchingViewFilter.Count > 1 && !ViewKey.Equals(ToolDatabaseListMatchingViewFilter.Last());
        }

        /// <summary>
        /// True only when exactly one list entry equals the key, so a key missing from the current
        /// filter yields false.
        /// </summary>
        private bool IsViewKeyInCurrentViewFilter(ViewKey viewKey)
        {
            return ToolDatabaseListMatchingViewFilter.Count(vk => vk.Equals(viewKey)) == 1;
        }

        /// <summary>
        /// Clears the selection, then unhooks each preview from tool parameter changes and cleans
        /// it up, and removes every messenger registration for this instance and the database
        /// handler before the base cleanup runs.
        /// </summary>
        public override void Cleanup()
        {
            RegionSelection = null;
            foreach (var vm in RegionPreviews)
            {
                Tool.Parameters.ChangedAsync -= vm.ParametersOnChanged;
                vm.Cleanup();
            }
            Messenger.Default.Unregister(this);
            Tool.Database.ChangedAsync -= OnDatabaseChanged;
            base.Cleanup();
        }

        /// <summary>
        /// A parameter whose name ends with view_filter changes which views match, so the list is
        /// rebuilt as if the database had changed; the null argument is unused by
        /// OnDatabaseChanged.
        /// </summary>
        protected override void OnToolParametersChanged(string name)
        {
            if (name.EndsWith("view_filter"))
                OnDatabaseChanged(null);

            base.OnToolParametersChanged(name);
        }

        /// <summary>
        /// Rebuilds the filtered list with the model's view filter; if the current key is no longer
        /// listed, falls back to the first entry, or to null when the list is empty.
        /// </summary>
        protected void OnDatabaseChanged(ICollection<ViewKey> viewKeys)
        {
            ToolDatabaseListMatchingViewFilter = Tool.Database.List(Model.ViewFilter, "", true).ToList();
            if (!IsViewKeyInCurrentViewFilter(ViewKey))
                ViewKey = ToolDatabaseListMatchingViewFilter.FirstOrDefault();
        }

        public bool RegionSelectionIsSingle => RegionSelection?.IsSingle ?? false;

        /// <summary>
        /// Position of the preview whose region is the single selected item; -1 when
        /// RegionSelection is null.
        /// </summary>
        public int SelectedIndex => RegionPreviews.IndexOf(RegionPreviews.SingleOrDefault(vm => vm.Region == RegionSelection?.ModelItems?.SingleOrDefault()));

        /// <summary>
        /// Hides the base Model with a cast; null when the model is not an ILayoutModel.
        /// </summary>
        public new ILayoutModel Model => base.Model as ILayoutModel;

        public LayoutModelRegionSelection RegionSelection
        {
            get => _RegionSelection;
            set => Set(ref _RegionSelection, value);
        }

        public ViewKey ViewKey
        {
            get => _ViewKey;
            set
            {
                // Acts only when Set reports a change. A key whose Index is -1 keeps the previous
                // View; a null key clears View; otherwise the marking for the key's frame supplies
                // the view at that index.
                if (Set(ref _ViewKey, value))
                {
                    if (ViewKey?.Index != -1)
                        View = ViewKey != null ? Tool.Database.GetMarking((FrameKey) ViewKey).Views[ViewKey.Index] : null;
                    AddRegionCommand.RaiseCanExecuteChanged();
                    PreviousViewCommand.RaiseCanExecuteChanged();
                    NextViewCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public IBlueView View
        {
            get => _View;
            set => Set(ref _View, value);
        }

        public IImage Image
        {
            get => _Image;
            private set
            {
                // A new image zooms the visual editor to fit, when one is attached.
                if (Set(ref _Image, value))
                    LayoutModelVisualEditorView?.ZoomToFit();
            }
        }

        public ILayoutModelVisualEditorView LayoutModelVisualEditorView { get; set; }

        public ILayoutModelPropertyEditorView LayoutModelPropertyEditorView { get; set; }

        private IList<SortedViewKey> ToolDatabaseListMatchingViewFilter
        {
            // Fills the cache on first read with the same query that OnDatabaseChanged uses.
            get => _ToolDatabaseListMatchingViewFilter ?? (_ToolDatabaseListMatchingViewFilter = Tool.Database.List(Model.ViewFilter, "", true).ToList());
            set => _ToolDatabaseListMatchingViewFilter = value;
        }

        public bool IsRenamingSelectedRegion
        {
            get => _IsRenamingSelectedRegion;
            set
            {
                // Passed to the preview at SelectedIndex only when the value changed and exactly
                // one region is selected.
                if (Set(ref _IsRenamingSelectedRegion, value) && RegionSelectionIsSingle)
                {
                    RegionPreviews[SelectedIndex].IsRenamingSelectedRegion = _IsRenamingSelectedRegion;
                }
            }
        }

        public IRelayCommand AddRegionCommand { get; }

        public IRelayCommand RemoveRegionCommand { get; }

        public IRelayCommand MoveBackCommand { get; }

        public IRelayCommand MoveUpCommand { get; }

        public IRelayCommand MoveDownCommand { get; }

        public IRelayCommand PreviousViewCommand { get; }

        public IRelayCommand NextViewCommand { get; }
    }
}
