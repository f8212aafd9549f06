/*
 * Overlay view model for one region in a red view, either labeled or unlabeled. It renames,
 * deletes and accepts regions by calling the parent tool's database, using the view key and the
 * region's index in the parent view's matching list. It also resolves the regions this one covers
 * into overlays from the opposite list, caching the result until Region changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;
using RegionOverlayViewModelBase = BeldeVia.UI.ViewModels.RegionOverlayViewModel;

namespace BeldeVia.Training.UI.ViewModels {
    public class RegionOverlayViewModel : RegionOverlayViewModelBase, IRegionOverlayViewModel {
        #region FIELDS
        private ReadOnlyCollection<BeldeVia.UI.ViewModels.IRegionOverlayViewModel> _Covers;
        private Lazy<IRelayCommand> _Delete;
        private Lazy<IRelayCommand> _Accept;
        #endregion

        #region CONSTRUCTORS
        public RegionOverlayViewModel(IRedViewOverlayViewModel parent, bool isLabeled) : base(parent) {
            // Both commands are created on first use. Their CanExecute checks depend on IsLabeled
            // and on the parent having a tool.
            this._Delete = new Lazy<IRelayCommand>(() => new RelayCommand(this.ExecuteDelete, this.CanExecuteDelete, null));
            this._Accept = new Lazy<IRelayCommand>(() => new RelayCommand(this.ExecuteAccept, this.CanExecuteAccept, null));

            this.IsLabeled = isLabeled;
        }
        #endregion

        #region PROPERTIES
        #region DATA
        public new IRedViewOverlayViewModel Parent => (IRedViewOverlayViewModel)base.Parent;

        public override string Name {
            get => base.Name;
            set {
                // Blank names are ignored.
                if(string.IsNullOrWhiteSpace(value))
                    return;

                var database = this.Parent.Tool.Database;

                try {
                    // The region is renamed by removing it at its index and adding it back under
                    // the trimmed name with the same outer and inner shapes. The view is then
                    // updated using its key's filter string.
                    using(database.DeferChangedSignal()) {
                        database.RemoveRegion(this.Parent.ViewKey, this.IsLabeled, this.Index);
                        database.AddRegion(this.Parent.ViewKey, value.Trim(),
                                                  this.Region.Outer, this.Region.Inners);

                        database.Update(this.Parent.ViewKey.ToFilterString());
                    }
                } catch(BeldeVia.Exception e) {
                    // Only BeldeVia exceptions are shown in a message box; other exceptions
                    // propagate.
                    BeldeVia.Common.Utilities.ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(e.Message, BeldeVia.UI.Properties.Resources.DatabaseCommands_Labeling, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        public bool IsLabeled { get; }

        #region SIZE & LOCATION
        public override IRegion Region {
            get => base.Region;
            set {
                // Assigning the same reference does nothing. Otherwise the cached Covers is
                // dropped and rebuilt on the next read.
                if(value == this.Region) return;
                base.Region = value;

                this._Covers = null;
                this.RaisePropertyChanged(nameof(Covers));
            }
        }
        #endregion

        #region INDEX
        /// <summary>
        /// The index is the region's position in the labeled regions of the parent view when
        /// labeled, and in its plain regions otherwise. The database calls use this index.
        /// </summary>
        public override int Index => this.IsLabeled ? ((IRedLabeledView)this.Parent.View).LabeledRegions.IndexOf(this.Region) : ((IRedView)this.Parent.View).Regions.IndexOf(this.Region);
        #endregion
        #endregion

        #region DATABASE MANIPULATION & COVERABILITY
        #region COVERED REGIONS
        public ReadOnlyCollection<BeldeVia.UI.ViewModels.IRegionOverlayViewModel> Covers {
            get {
                // A labeled region looks up overlays among the unlabeled ones, and an unlabeled
                // region looks among the labeled ones. A covered region without an overlay becomes
                // a null entry. With no covered regions, the cache stays null and null is
                // returned.
                if(this._Covers == null && this.Region.Covers.Count > 0) {
                    var otherRegions = this.IsLabeled ? this.Parent.Regions : this.Parent.LabeledRegions;
                    this._Covers = new ReadOnlyCollection<BeldeVia.UI.ViewModels.IRegionOverlayViewModel>(this.Region.Covers.Select(c => otherRegions.FirstOrDefault(r => c == r.Region)).ToList());
                }

                return this._Covers;
            }
        }
        #endregion
        #endregion
        #region RELAY COMMANDS
        public IRelayCommand Delete => this._Delete.Value;
        #endregion

        public IRelayCommand Accept => this._Accept.Value;
        #endregion

        #region METHODS
        private void ExecuteDelete() {
            this.Parent.Tool.Database.RemoveRegion(this.Parent.ViewKey, this.IsLabeled, this.Index);
        }

        /// <summary>
        /// Only labeled regions can be deleted.
        /// </summary>
        private bool CanExecuteDelete() => this.IsLabeled && this.Parent.Tool != null;


        protected virtual void ExecuteAccept() {
            this.Parent.Tool.Database.AddRegion(this.Parent.ViewKey, this.Region.Name,
                                                           this.Region.Outer, this.Region.Inners);
        }

        /// <summary>
        /// Only unlabeled regions can be accepted; accepting adds the region's name and shapes to
        /// the database for this view.
        /// </summary>
        protected virtual bool CanExecuteAccept() => !this.IsLabeled && this.Parent.Tool != null;
        #endregion
    }
}
