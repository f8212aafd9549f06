/*
 * Runs the dialog that labels views in a red-tool database as negative or as positive with one or
 * more named regions. The constructor fills the region list from the database summary and builds
 * the Apply command. The ViewKey overload also pre-selects the view's current labels. The region
 * items, the two label flags and the mode decide whether Apply is enabled. ApplyExecute writes
 * labels to every view matched by the filter and then closes the dialog.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class RedLabelDialogViewModel : DialogViewModel
    {
        public RedLabelDialogViewModel(IRedDatabase database, string filter, int countViews,
            bool isContextMenu = false)
        {
            Database = database;
            Filter = filter;


            // Region names come from every region element in the summary's region metrics, in
            // document order.
            KnownRegions = new ObservableCollection<Item>(
                from XmlAttribute a
                    in Database.Summary("").SelectNodes("/database_summary/region_metrics/region/@name")
                select new Item(this) {Name = a.Value});

            // An empty summary still leaves one selected region to label with, named after the
            // mode. For example, unsupervised mode gives "deviation".
            if (KnownRegions.Count == 0)
            {
                var name = Mode == RedMode.Unsupervised ? "deviation" : "defect";
                KnownRegions.Add(new Item(this) {Name = name, IsSelected = true});
            }
            else
                KnownRegions.First().IsSelected = true;

            // Because && binds tighter than ||, Apply is enabled by a negative label alone. A
            // positive label also needs unsupervised mode or at least one selected region. For
            // example, supervised mode with positive checked and nothing selected is disabled.
            Apply = new RelayCommand(ApplyExecute,
                () => LabelNegative || LabelPositive && (Mode == RedMode.Unsupervised || KnownRegions.Any(r => r.IsSelected)));

            CountViews = countViews;
            IsContextMenu = isContextMenu;
        }

        public RedLabelDialogViewModel(IRedDatabase database, ViewKey viewKey, int countViews,
            bool isContextMenu = false)
            : this(database, viewKey.ToFilterString(), countViews, isContextMenu)
        {
            // The primary constructor already selected the first region, so it stays selected
            // alongside the view's own labeled regions.
            var marking = Database.GetMarking(viewKey);
            if (marking.Views[viewKey.Index] is IRedLabeledView labeledView)
            {
                if (labeledView.LabeledRegions.Count == 0) LabelNegative = true;
                else
                {
                    LabelPositive = true;
                    foreach (var region in labeledView.LabeledRegions)
                        KnownRegions.First(r => r.Name == region.Name).IsSelected = true;
                }
            }
        }

        private IRedDatabase Database { get; }
        private string Filter { get; }

        private bool _LabelNegative;
        public bool LabelNegative
        {
            get => _LabelNegative; 
            set => Set(ref _LabelNegative, value); 
        }
        private bool _LabelPositive;
        public bool LabelPositive
        {
            get => _LabelPositive; 
            set => Set(ref _LabelPositive, value);
        }

        public RedMode? Mode => Database.Tool.Parameters?.Mode;

        public bool IsHighDetail => Database.Tool.ParametersBase is IRedHighDetailParameters;

        /// <summary>
        /// More than one region can be chosen only in high-detail or supervised tools, in preview
        /// mode, with at least two known regions.
        /// </summary>
        public bool ShowMultiClass => (IsHighDetail || Mode == RedMode.Supervised) && IsPreviewMode && KnownRegions.Count > 1;

        /// <summary>
        /// A selectable region name; it holds its dialog weakly and refreshes the dialog's Apply
        /// state whenever its selection actually changes.
        /// </summary>
        public class Item : ViewModelBase
        {
            public Item(RedLabelDialogViewModel parent) : base(false)
            {
                Parent = new System.WeakReference(parent);
            }

            private System.WeakReference Parent { get; }

            public string Name { get; set; }

            private bool _IsSelected;

            public bool IsSelected
            {
                get => _IsSelected; 
                set
                {
                    // Set returns true only when the value changed, so re-setting the same value
                    // does not refresh Apply.
                    if (Set(ref _IsSelected, value))
                        (Parent.Target as RedLabelDialogViewModel).Apply.RaiseCanExecuteChanged(true);
                }
            }
        }

        /// <summary>
        /// Reads as always false, so checking it acts as a one-shot "add" action. It adds the
        /// trimmed NewRegion as a selected item unless it is blank or already listed, then clears
        /// the text. For example, "  scratch " adds "scratch" once.
        /// </summary>
        public bool NewRegionChecked
        {
            get => false;
            set {
                if (!string.IsNullOrWhiteSpace(NewRegion) && !KnownRegions.Any(i => i.Name == NewRegion.Trim()))
                    KnownRegions.Add(new Item(this) {Name = NewRegion.Trim(), IsSelected = true});

                NewRegion = null;
            }
        }

        private string _NewRegion;

        public string NewRegion
        {
            get => _NewRegion;
            set => Set(ref _NewRegion, value);
        }

        public int CountViews { get; }

        public bool IsContextMenu { get; }

        private void ApplyExecute()
        {
            // An empty label marks the matched views negative.
            if (LabelNegative) Database.LabelViews(Filter, "");
            else if (Mode == RedMode.Unsupervised)
            {
                // Unsupervised labelling also clears the training flag of the matched views before
                // labelling them "deviation".
                Database.SetTrainFlag(Filter, false);
                Database.LabelViews(Filter, "deviation");
            }
            else
            {
                // Change notifications are deferred while each selected region is labelled in
                // parallel, one LabelViews call per region.
                using (Database.DeferChangedSignal())
                {
                    KnownRegions.Where(r => r.IsSelected).AsParallel()
                        .ForAll(region => Database.LabelViews(Filter, region.Name));
                }
            }

            Window.DialogResult = true;
        }

        public ObservableCollection<Item> KnownRegions { get; set; }
    }
}
