/*
 * Backs a dialog that labels the database views chosen by a filter string, either as negative or
 * with one or more region classes. The known regions come from the database summary. Each Item's
 * selection change re-evaluates the Apply command, which writes the labels and closes the dialog
 * with a true result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels {
  internal class RedLabelDialogViewModel : DialogViewModel {
    /// <summary>
    /// A change to IsSelected re-evaluates Apply; the ?. covers items selected in the constructor
    /// before Apply is assigned.
    /// </summary>
    public class Item : ViewModelBase {
      public Item(RedLabelDialogViewModel parent) : base(false) {
        Parent = parent;
      }

      private RedLabelDialogViewModel Parent { get; }
      public string Name { get; set; }

      bool _IsSelected;
      public bool IsSelected {
        get { return _IsSelected; }
        set {
          if (Set(ref _IsSelected, value))
            Parent.Apply?.RaiseCanExecuteChanged();
        }
      }
    }

    public RedLabelDialogViewModel(IRedDatabase database, string filter) {
      Database = database;
      Filter = filter;

      // Region names come from the name attributes in the summary's region_metrics; with none, a
      // single preselected 'defect' region is offered, and a sole known region is preselected.
      KnownRegions = new ObservableCollection<Item>(Database.Summary().SelectNodes("/database_summary/region_metrics/region/@name").Cast<System.Xml.XmlAttribute>().Select(a => new Item(this) { Name = a.Value }));
      if (KnownRegions.Count == 0) {
        KnownRegions.Add(new Item(this) { Name = "defect", IsSelected = true });
      } else if (KnownRegions.Count == 1) {
        KnownRegions.First().IsSelected = true;
      }

      Mode = Database.Tool.Parameters.Mode;
      ShowMultiClass = Mode == RedMode.Supervised && (IsPreviewMode || KnownRegions.Count > 1);

      // Apply is allowed for a negative label, or for a positive one that is unsupervised or has
      // at least one region selected.
      Apply = new RelayCommand(ApplyExecute, () => LabelNegative || (LabelPositive && (Mode == RedMode.Unsupervised || KnownRegions.Any(r => r.IsSelected))));
    }

    public RedLabelDialogViewModel(IRedDatabase database, ViewKey viewKey) : this(database, viewKey.ToFilterString()) {
      var marking = Database.GetMarking(viewKey).Views[viewKey.Index] as IRedLabeledView;
      if (marking == null) { return; }

      // Preloads the view's existing labels: no labeled regions means negative; otherwise each
      // labeled region's name must already be in KnownRegions, or First throws.
      if (marking.LabeledRegions.Count == 0) {
        LabelNegative = true;
      } else {
        LabelPositive = true;
        foreach (var region in marking.LabeledRegions) {
          KnownRegions.First(r => r.Name == region.Name).IsSelected = true;
        }
      }
    }

    void ApplyExecute() {
      // Negative wins if both flags are set and labels with an empty name; unsupervised uses
      // 'deviation'; supervised labels each selected region in parallel while change signals are
      // deferred.
      if (LabelNegative) {
        Database.LabelViews(Filter, "");
      } else if (Mode == RedMode.Unsupervised) {
        Database.LabelViews(Filter, "deviation");
      } else {
        using (Database.DeferChangedSignal()) {
          KnownRegions.Where(r => r.IsSelected).AsParallel().ForAll(region => Database.LabelViews(Filter, region.Name));
        }
      }

      Window.DialogResult = true;
    }

    IRedDatabase Database { get; }
    string Filter { get; }

    bool _LabelNegative;
    public bool LabelNegative {
      get { return _LabelNegative; }
      set { Set(ref _LabelNegative, value); }
    }

    bool _LabelPositive;
    public bool LabelPositive {
      get { return _LabelPositive; }
      set { Set(ref _LabelPositive, value); }
    }

    public RedMode Mode { get; }

    public bool ShowMultiClass { get; }
    public bool NewRegionChecked {
      get { return false; }
      set {
        // Reading always gives false, so each write adds the trimmed NewRegion as a selected item,
        // unless it is blank or already listed, and then clears it.
        if (!string.IsNullOrWhiteSpace(NewRegion) && !KnownRegions.Any(i => i.Name == NewRegion.Trim())) {
          KnownRegions.Add(new Item(this) { Name = NewRegion.Trim(), IsSelected = true });
        }
        NewRegion = null;
      }
    }

    string _NewRegion;
    public string NewRegion {
      get { return _NewRegion; }
      set { Set(ref _NewRegion, value); }
    }

    public ObservableCollection<Item> KnownRegions { get; set; }
  }
}
