/*
 * View models for the database overview and its rename dialog. DatabaseOverviewViewModel keeps an
 * XML summary of the database under the current filter. It rebuilds that summary on a background
 * task whenever the database signals a change, and a version counter lets only the newest result
 * reach the UI. Sets, Filter and the tool subclasses' processing times are all read from that
 * summary. Clicks on summary elements become filter strings, which are broadcast as
 * FilterRequestedMessage with the database as the messenger token. Rename and recolor actions call
 * back into the database or tool.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Xml;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// Shared contract for live and offline overviews: both expose a Summary document, which only
  /// subclasses may replace.
  /// </summary>
  public abstract class DatabaseOverviewViewModelBase : ViewModelBase, IDatabaseOverviewViewModel
  {
    protected DatabaseOverviewViewModelBase() : base(false)
    {
    }

    public abstract XmlDocument Summary { get; protected set; }
  }

  /// <summary>
  /// Wraps an already built summary; it subscribes to nothing, so the document stays exactly as
  /// given.
  /// </summary>
  public class OfflineDatabaseOverviewViewModel : DatabaseOverviewViewModelBase
  {
    public OfflineDatabaseOverviewViewModel(XmlDocument summary)
    {
      Summary = summary;
    }

    public sealed override XmlDocument Summary { get; protected set; }
  }

  /// <summary>
  /// One entry per set element of a summary, holding the set's name, optional color and sample
  /// count.
  /// </summary>
  public class SetViewModel : ViewModelBase
  {
    string _Name, _Color;

    public SetViewModel(IDatabase database, XmlElement elem) : base(false)
    {
      Database = database;
      _Name = elem.GetAttribute("name");
      _Color = null;
      // An empty color attribute is treated like a missing one, leaving Color null.
      if (elem.HasAttribute("color") && elem.GetAttribute("color") != "")
      {
        _Color = elem.GetAttribute("color");
      }

      var countString = elem.GetAttribute("count");

      // GetAttribute returns "" for a missing attribute, so a set element without a numeric count
      // makes int.Parse throw.
      Count = int.Parse(countString);
      Select = new RelayCommand(() =>
      {
        // The database is the messenger token, so only recipients registered for this database
        // receive the filter request.
        Messenger.Default.Send(new FilterRequestedMessage(new Filter("", "sets='" + Name + "'", "", true)), Database);
      });
    }

    public IDatabase Database { get; }
    public string Name
    {
      get { return _Name; }
      set
      {
        // Renaming copies the old set's samples into the new name, empties the old set and carries
        // the color over; an empty value only empties the old set. Adding runs before removing
        // because both calls select samples by the old set name.
        if (value == _Name) return;

        using (Database.DeferChangedSignal())
        {
          if (value != string.Empty)
          {
            Database.AddSamplesToSet("sets='" + Name + "'", value);
          }

          Database.RemoveSamplesFromSet("sets='" + Name + "'", Name);

          if (value != string.Empty)
          {
            Database.ChangeSetColor(value, Color ?? "");
          }

          // _Name changes last, so Name in the calls above still refers to the old set.
          _Name = value;
        }
      }
    }
    public string Color
    {
      get { return _Color; }
      set
      {
        // A null color is passed to the database as "".
        Database.ChangeSetColor(Name, value ?? "");
        _Color = value;
      }
    }
    public int Count { get; }
    public IRelayCommand Select { get; }
  }


  public class DatabaseOverviewViewModel : DatabaseOverviewViewModelBase
  {
    XmlDocument _Summary;
    string _Filter;
    int _SummaryVersion;

    public DatabaseOverviewViewModel(IDatabase database)
    {
      Database = database;
      // Both subscriptions are removed in Cleanup.
      Database.ChangedAsync += DatabaseChangedHandler;
      ((INotifyPropertyChanged)Database.Stream).PropertyChanged += StreamPropertyChangedHandler;
      
      // The first load runs with Filter as "", since Summary is still null.
      Update();
    }

    public override void Cleanup()
    {
      base.Cleanup();
      Database.ChangedAsync -= DatabaseChangedHandler;
      ((INotifyPropertyChanged)Database.Stream).PropertyChanged -= StreamPropertyChangedHandler;
    }

    public string ImagesOrSamplesText
    {
      get
      {
        // A sample-name regex capturing the whole name makes each image its own sample, so the
        // label reads Images.
        if (Database.Stream.SampleNameRegex == "(.*)")
        {
          return Properties.Resources.Generic_Images;
        }

        return Properties.Resources.Generic_Samples;
      }
    }
    public IDatabase Database { get; }

    public override XmlDocument Summary
    {
      get { return _Summary; }
      protected set
      {
        _Summary = value;
        // Sets and Filter are both derived from the document, so they are announced with it.
        RaisePropertyChanged(nameof(Sets));
        RaisePropertyChanged(nameof(Summary));
        RaisePropertyChanged(nameof(Filter));
      }
    }
    public List<SetViewModel> Sets
    {
      get
      {
        var summary = Summary;
        if (summary == null) return null;

        // Each read builds fresh SetViewModel objects from the set elements under counts.
        return summary.SelectNodes("/database_summary/counts/set").Cast<XmlElement>().Select(e => new SetViewModel(Database, e)).ToList();
      }
    }
    public string Filter
    {
      // The displayed filter is the one recorded in the summary, so it always matches the shown
      // counts; it is "" before any summary exists.
      get { return Summary?.SelectSingleNode("//database_summary/@filter").Value ?? ""; }
      set
      {
        try
        {
          // Computed synchronously; the version bump before assigning makes a pending background
          // Update discard its older result. On failure the message is shown, the exception
          // rethrown and Summary left unchanged.
          var summary = Database.Summary(value);
          System.Threading.Interlocked.Increment(ref _SummaryVersion);
          Summary = summary;
        }
        catch (FilterParseError ex)
        {
          // Example: "msg:\n\nexpected X after \"abc\"\nbut got \"def\" instead".
          string message = ex.Message + ":\n\n" + "expected " + ex.Expected + " after \"" + ex.Before + "\"\n" + "but got \"" + ex.After + "\" instead";
          WindowService.ShowMessageBox(message, Properties.Resources.UpdatingDatabaseOverview, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
          throw ex;
        }
        catch (System.Exception ex)
        {
          WindowService.ShowMessageBox(ex.Message, Properties.Resources.UpdatingDatabaseOverview, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
          throw ex;
        }
      }
    }

    void DatabaseChangedHandler(ICollection<ViewKey> views)
    {
      // Any change rebuilds the whole summary; the changed view keys are not used.
      Update();
    }

    void StreamPropertyChangedHandler(object o, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(ISliceSampleSource.SampleNameRegex))
      {
        RaisePropertyChanged(nameof(ImagesOrSamplesText));
      }
    }

    void Update()
    {
      // The incremented value becomes this run's version; any later Update or Filter set makes it
      // stale.
      var version = System.Threading.Interlocked.Increment(ref _SummaryVersion);
      Task.Run(() =>
      {
        var summary = Database.Summary(Filter);
        // The result is checked and applied on the UI thread, where the Filter setter also writes
        // Summary.
        DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
        {
          // Only the most recently started update or filter change may replace the summary.
          if (version == _SummaryVersion)
          {
            Summary = summary;
          }
        }));
      });
    }
  }

  /// <summary>
  /// Rename dialog for a region, feature or tag class. Renaming to a name that already exists
  /// merges the two classes after the user confirms.
  /// </summary>
  class RenameClassViewModel : QueryNameData
  {
    public RenameClassViewModel(ITool tool, string name)
    {
      Tool = tool;
      Prompt = string.Format(Properties.Resources.EnterNewNameFor0, name);
      PrevName = Name = name;
      // Feature names are capped at 140 and tag names at 1; other tool types get -1.
      MaxLength = Tool.Type == ToolType.Feature ? 140 : Tool.Type == ToolType.Tag ? 1 : -1;
      Apply = new RelayCommand(ApplyExecute, CanApply);
    }

    ITool Tool { get; }
    string PrevName { get; }

    bool CanApply()
    {
      // Apply needs a changed name, and the validation rule checks it against every region name in
      // an unfiltered summary. That summary is queried anew on each evaluation.
      bool ready = PrevName != Name;

      var summary = Tool.Database.Summary("");

      var namesBeingUsed = summary.SelectNodes("//region_metrics/region")
        .Cast<XmlElement>().Select(region => region.GetAttribute("name"));

      return ready && UniqueRegionClassNameValidationRule.IsNewClassNameValidAndUnique(PrevName, Name, namesBeingUsed);
    }

    void ApplyExecute()
    {
      // The name is trimmed before it is compared with existing names, so " a " matches an
      // existing "a".
      Name = Name.Trim();

      var summary = Tool.Database.Summary("");

      // Region, feature and tag names are pooled, so a collision with any of them asks for a
      // merge.
      var attributeList = summary.SelectNodes("//region_metrics/region/@name | //feature_metrics/feature/@name | //tags/tag/@name")
        .Cast<XmlAttribute>().Select(a => a.Value);

      var existingNames = attributeList.ToList();

      var confirmWindow = Common.Utilities.ServiceLocator.Instance.GetNewInstance<IConfirmationMessageBoxService>();

      if (existingNames.Contains(Name) &&
          !confirmWindow.Show(
            string.Format(Properties.Resources.MergeClassesPrompt,
              PrevName,
              Name
            ), Window.Title))
      {
        // Declining the merge returns without closing the dialog, so the user can pick another
        // name.
        return;
      }

      try
      {
        // The busy service is used only if the locator is initialized and the service is
        // registered.
        if (Common.Utilities.ServiceLocator.IsInitialized && Common.Utilities.ServiceLocator.Instance.IsRegistered<Common.Utilities.IBusyService>())
        {
          Common.Utilities.ServiceLocator.Instance.GetExistingInstance<Common.Utilities.IBusyService>()?.PrepareForLongRunningOperation();
        }

        using (Tool.Database.DeferChangedSignal())
        {
          Tool.RenameClass(PrevName, Name);
          Tool.Database.Update();
        }
        // DialogResult is set only on success; on an exception the message is shown and the dialog
        // stays open.
        Window.DialogResult = true;
      }
      catch (System.Exception ex)
      {
        WindowService.ShowMessageBox(ex.Message, Window.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
      }
    }
  }

  /// <summary>
  /// Adds tool-level commands to the overview: recoloring and renaming classes, filtering by class,
  /// group or custom filter, plus processing-time statistics from the summary.
  /// </summary>
  public class ToolDatabaseOverviewViewModel : DatabaseOverviewViewModel
  {
    public ToolDatabaseOverviewViewModel(IToolDatabase database) : base(database)
    {
      ((INotifyPropertyChanged)Database.Tool.Status).PropertyChanged += ToolStatusChangedHandler;

      ChangeClassColor = new RelayCommand<XmlElement>(target =>
      {
        var vm = new ChooseColorData();

        if (target.HasAttribute("color"))
        {
          // An existing color attribute is parsed with WPF's ColorConverter. Without one, regions
          // start at red and other types keep the chooser's default.
          vm.Color = (Color)ColorConverter.ConvertFromString(target.GetAttribute("color"));
        }
        else
        {
          if (Tool.Type == ToolType.Region)
          {
            vm.Color = Colors.Red;
          }
        }

        Dialog dlg = new Dialog
        {
          Title = Tool.Type == ToolType.Region ? Properties.Resources.ChooseRegionColor : Properties.Resources.ChooseTagColor,
          DataContext = vm,
        };

        // The color is sent only when the dialog returns true.
        if (dlg.ShowDialog().Value)
        {
          if (vm.Color != null)
          {
            Tool.SetClassColor(target.GetAttribute("name"), vm.Color.ToString());
          }
        }
      },
      target =>
      {
        // Both class-editing commands are disabled while the tool reports busy.
        return !Tool.Status.IsBusy;
      }, true);
      RenameClass = new RelayCommand<XmlElement>(elem =>
      {
        var renameClassViewModel = new RenameClassViewModel(Tool, elem.GetAttribute("name"));
        Dialog dialog = new Dialog
        {
          Title = Tool.Type == ToolType.Feature ? Properties.Resources.RenameFeature : Tool.Type == ToolType.Region ? Properties.Resources.RenameRegion: Properties.Resources.RenameTag,
          DataContext = renameClassViewModel,
        };

        dialog.ShowDialog();
      },
      (target) => { return !Tool.Status.IsBusy; },true);
      FilterFound = new RelayCommand<XmlElement>(elem => FilterClass(elem, false, false));
      FilterLabeled = new RelayCommand<XmlElement>(elem => FilterClass(elem, true, false));
      FilterTrained = new RelayCommand<XmlElement>(elem => FilterClass(elem, true, true));

      FilterGroup = new RelayCommand<XmlElement>(elem =>
      {
        var groupName = elem.GetAttribute("name");
        var filter = new Filter("", "group='" + groupName + "'", "", true);

        Messenger.Default.Send(new FilterRequestedMessage(filter), Database);
      });

      FilterCustom = new RelayCommand<Filter>(filter =>
      {
        Messenger.Default.Send(new FilterRequestedMessage(filter), Database);
      });
    }

    public override void Cleanup()
    {
      base.Cleanup();

      ((INotifyPropertyChanged)Database.Tool.Status).PropertyChanged -= ToolStatusChangedHandler;
    }

    void ToolStatusChangedHandler(object o, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(ToolStatus.IsBusy))
      {
        DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
        {
          // Only RenameClass is re-queried on a busy change, marshalled to the UI thread.
          RenameClass.RaiseCanExecuteChanged(true);
        }));
      }
    }

    /// <summary>
    /// Builds a filter for a clicked class element. For region name "s", labeled but untrained:
    /// "region![name='s']", and trained appends " and trained". Feature elements match on id, using
    /// the element's name attribute. An unlabeled, untrained tag filters on best_tag instead. A
    /// non-blank current filter is prefixed with " and ".
    /// </summary>
    void FilterClass(XmlElement elem, bool labeled, bool trained)
    {
      var elementName = elem.Name;
      var className = elem.GetAttribute("name");

      var predValueProp = elementName == "feature" ? "id" : "name";

      var filter = new Filter("", elementName + (labeled ? "!" : "") + "[" + predValueProp + "='" + className + "']" + (trained ? " and trained" : ""), "", true);

      if (elementName == "tag" && !labeled && !trained)
      {
        filter = new Filter("", "best_tag='" + className + "'", "", true);
      }
      
      if (!string.IsNullOrWhiteSpace(Filter))
      {
        filter.Value = Filter + " and " + filter.Value;
      }
      
      Messenger.Default.Send(new FilterRequestedMessage(filter), Database);
    }

    /// <summary>
    /// Hides the base property with the IToolDatabase view of the same object.
    /// </summary>
    public new IToolDatabase Database { get { return base.Database as IToolDatabase; } }
    public ITool Tool { get { return Database.Tool; } }
    public override XmlDocument Summary
    {
      get { return base.Summary; }
      protected set
      {
        // The processing-time properties read the summary, so they are announced with it.
        base.Summary = value;
        RaisePropertyChanged(nameof(ProcessingTimeAvg));
        RaisePropertyChanged(nameof(ProcessingTimeStd));
      }
    }
    public virtual string ProcessingTimeAvg
    {
      // Null when the summary has no processing_time element.
      get { return Summary.SelectSingleNode("//processing_time/@avg")?.Value; }
    }
    public virtual string ProcessingTimeStd
    {
      get { return Summary.SelectSingleNode("//processing_time/@std")?.Value; }
    }
    public IRelayCommand ChangeClassColor { get; }
    public IRelayCommand RenameClass { get; }
    public IRelayCommand FilterFound { get; }
    public IRelayCommand FilterLabeled { get; }
    public IRelayCommand FilterTrained { get; }
    public IRelayCommand FilterCustom { get; }
    public IRelayCommand FilterGroup { get; }
  }

  public class RedToolDatabaseOverviewViewModel : ToolDatabaseOverviewViewModel
  {
    public RedToolDatabaseOverviewViewModel(IRedDatabase database) : base(database)
    {
      // Turns a confusion-matrix attribute into a score filter. Example: pred_good on an element
      // with id "bad" under "regions" gives "region!/score < T1". If the grandparent is
      // "untrained", " and not trained" is appended. A count attribute adds no threshold test, and
      // other names add " in [T1,T2]". Only BeldeVia.Exception is shown to the user.
      FilterConfMatrixEntry = new RelayCommand<XmlAttribute>(attr =>
      {
        try
        {
          var elem = attr.OwnerElement;
          bool bad = elem.GetAttribute("id") == "bad";
          bool regions = elem.ParentNode.Name == "regions";
          bool untrained = elem.ParentNode.ParentNode.Name == "untrained";

          var filter = new Filter("", "", "score", bad);
          filter.Value = regions ? (bad ? "region!/score" : "background") : (bad ? "score[labeled]" : "background[not labeled]");
          if (attr.Name != "count")
          {
            filter.Value += attr.Name == "pred_good" ? " < T1" : (attr.Name == "pred_bad" ? " > T2" : " in [T1,T2]");
          }
          if (untrained)
          {
            filter.Value += " and not trained";
          }

          Messenger.Default.Send(new FilterRequestedMessage(filter), Database);
        }
        catch (BeldeVia.Exception ex)
        {
          WindowService.ShowMessageBox(ex.Message, Properties.Resources.Generic_Filter, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
      });
    }

    public IRelayCommand FilterConfMatrixEntry { get; }
  }

  /// <summary>
  /// Adds nothing to its base beyond requiring an IBlueDatabase.
  /// </summary>
  public class BlueToolDatabaseOverviewViewModel : ToolDatabaseOverviewViewModel
  {
    public BlueToolDatabaseOverviewViewModel(IBlueDatabase database) : base(database)
    {
    }
  }

  /// <summary>
  /// Adds nothing to its base beyond requiring an IGreenDatabase.
  /// </summary>
  public class GreenToolDatabaseOverviewViewModel : ToolDatabaseOverviewViewModel
  {
    public GreenToolDatabaseOverviewViewModel(IGreenDatabase database) : base(database)
    {
    }
  }
}
