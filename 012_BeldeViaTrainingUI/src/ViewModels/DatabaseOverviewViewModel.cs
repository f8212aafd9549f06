/*
 * View models behind a database overview: each asks the database for an XML summary under the
 * current filter, keeps it, and exposes values read from it by XPath, such as set counts,
 * processing times, confusion-matrix F1 score and auto-threshold settings.
 * DatabaseOverviewViewModel refreshes the summary on a worker thread whenever the database reports
 * a change and applies it on the UI thread, tagging each request with a version counter. The
 * tool-specific subclasses override the Summary setter to pass the new document to their graph
 * view models and to announce properties derived from it. Filtering actions do not filter locally;
 * they send a FilterRequestedMessage through the default messenger with the database as token.
 * Renaming and recoloring go through modal dialogs and then call into the tool or database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;

using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

using NLog;

using BeldeVia.Logging;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.Common.Utilities;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// Row type for the class selector built in DisplayKnownClasses: one 'all' entry plus one
  /// per-class entry, grouped by the Group string.
  /// </summary>
  public struct GroupedClasses
  {
    public enum DisplayMode
    {
      perclass,
      all
    }

    public DisplayMode Mode { get; set; }
    public string Name { get; set; }
    public string Group { get; set; }
  }

  /// <summary>
  /// Shared reading of timing and filter values from the summary XML; subclasses decide how Summary
  /// is stored and refreshed.
  /// </summary>
  public abstract class DatabaseOverviewViewModelBase : ViewModelBase, IDatabaseOverviewViewModel
  {
    public abstract XmlDocument Summary { get; protected set; }
    
    public virtual double ProcessingTimeAvg
    {
      get
      {
        // The '//' XPath takes the first matching element anywhere in the document; a null
        // Summary, or a missing element or attribute, yields null through the null-conditional
        // chain.
        var processOnlyTime = Summary?.SelectSingleNode("//process_only_time/@avg")?.Value;
        var processPostTime = Summary?.SelectSingleNode("//post_process_time/@avg")?.Value;

        if (processOnlyTime == null || processPostTime == null)
        {
          ILogger logger = RalteFenLogManager.GetLogger(GetType());
          logger.Error("No avg value of 'processOnlyTime_val' or 'processPostTime_val'");
          return 0;
        }

        // Both values are parsed with the invariant culture, so the XML must use '.' as decimal
        // separator (double.Parse throws on other text); the sum is scaled by 1000, e.g. 0.012 and
        // 0.003 sum to 0.015 and return 15.
        double time = (double.Parse(processOnlyTime, System.Globalization.CultureInfo.InvariantCulture)
                      + double.Parse(processPostTime, System.Globalization.CultureInfo.InvariantCulture));
        return (time * 1000);
      }
    }

    public virtual double ProcessingTimeStd
    {
      get
      {
        // Same lookup as ProcessingTimeAvg but on the std attributes; a missing value is logged as
        // a warning rather than an error.
        var processOnlyTime = Summary?.SelectSingleNode("//process_only_time/@std")?.Value;
        var processPostTime = Summary?.SelectSingleNode("//post_process_time/@std")?.Value;

        if (processOnlyTime == null || processPostTime == null)
        {
          ILogger logger = RalteFenLogManager.GetLogger(GetType());
          logger.Warn("No std value of 'processOnlyTime_val' or 'processPostTime_val'");
          return 0;
        }

        double time = (double.Parse(processOnlyTime, System.Globalization.CultureInfo.InvariantCulture)
                      + double.Parse(processPostTime, System.Globalization.CultureInfo.InvariantCulture));

        return (time * 1000);
      }
    }
    /// <summary>
    /// With a null Summary the whole chain short-circuits to null, so the result is the empty
    /// string, meaning no filter.
    /// </summary>
    public string Filter => Summary?.SelectSingleNode("//database_summary/@filter").Value ?? "";

    protected DatabaseOverviewViewModelBase()
      : base(false)
    { }
  }

  /// <summary>
  /// Wraps one set element of the summary: its name, color and count, plus commands to filter to
  /// the set and to recolor it.
  /// </summary>
  public class SetViewModel : ViewModelBase
  {
    private string _Name;
    private string _Color;

    public SetViewModel(IDatabase database, XmlElement elem)
      : base(false)
    {
      Database = database;
      _Name = elem.GetAttribute("name");
      // Falls back to dark orange when the color attribute is missing or empty.
      _Color = DefaultColor;
      if (elem.HasAttribute("color") && elem.GetAttribute("color") != "")
      {
        _Color = elem.GetAttribute("color");
      }
      // The count attribute must be present and an integer; int.Parse throws otherwise.
      Count = int.Parse(elem.GetAttribute("count"));
      // Name is read when the command runs, so after a rename the request filters by the new name,
      // e.g. sets='train'.
      Select = new RelayCommand(() => GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new FilterRequestedMessage(new Filter("", "sets='" + Name + "'", "", true)), Database));
      ChangeSetColorCommand = new RelayCommand(ChangeSelectedSetColor);
    }

    public IDatabase Database { get; }
    /// <summary>
    /// Renaming is done by moving samples between sets in the database, not by relabelling the set
    /// itself.
    /// </summary>
    public string Name
    {
      get { return _Name; }
      set
      {
        // Setting the current name again does nothing and leaves the database untouched.
        if (value == _Name) return;

        // Deferring the changed signal bundles the add and remove into one notification; the add
        // must come first, because both calls select samples by the old set name and after the
        // remove that selection would be empty.
        using (Database.DeferChangedSignal())
        {
          // An empty new name only removes the samples from the old set, without adding them to
          // any other.
          if (value != string.Empty)
          {
            Database.AddSamplesToSet("sets='" + Name + "'", value);
          }
          Database.RemoveSamplesFromSet("sets='" + Name + "'", Name);
          _Name = value;
        }
        if (value != string.Empty)
        {
          // The color is reapplied under the new name after the deferred block so the renamed set
          // keeps it; skipped for an empty name.
          Database.ChangeSetColor(value, Color ?? "");
        }
      }
    }

    public string Color
    {
      get { return _Color; }
      set
      {
        // The database is written first, so if ChangeSetColor throws the cached color stays
        // unchanged; null is passed on as an empty string.
        Database.ChangeSetColor(Name, value ?? "");
        _Color = value;
      }
    }

    private void ChangeSelectedSetColor()
    {
      // Seeds the picker with the current color; ConvertFromString needs Color to be a parseable
      // color string, such as the one DefaultColor yields.
      ColorPicker colorPicker = new ColorPicker((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(Color));
      var dialogService = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
      dialogService.Title = BeldeVia.UI.Properties.Resources.ChooseSetColor;
      dialogService.DataContext = colorPicker;
      bool? result = dialogService.ShowDialog();
      // Only an explicit OK (true) applies the choice; false or null leaves the color as it was.
      if (result.HasValue && result.Value)
      {
        Color = colorPicker.SelectedColor.ToString();
      }
    }

    internal static string DefaultColor
    {
      // Color.ToString gives a #AARRGGBB string, which ColorConverter can parse back in
      // ChangeSelectedSetColor.
      get { return System.Windows.Media.Colors.DarkOrange.ToString(); }
    }

    public int Count { get; }

    public IRelayCommand Select { get; }
    public IRelayCommand ChangeSetColorCommand { get; }
  }

  /// <summary>
  /// Keeps itself in sync with the database: a database change triggers Update, and a
  /// SampleNameRegex change on the stream refreshes the label text.
  /// </summary>
  public class DatabaseOverviewViewModel : DatabaseOverviewViewModelBase
  {
    private XmlDocument _Summary;
    private int _SummaryVersion;

    /// <summary>
    /// Passing update=false lets subclasses finish their own setup, such as graph view models their
    /// Summary setter writes to, before the first Update.
    /// </summary>
    public DatabaseOverviewViewModel(IDatabase database, bool update = true)
    {
      Database = database;
      Database.ChangedAsync += DatabaseChangedHandler;
      Database.Stream.PropertyChanged += StreamPropertyChangedHandler;
      if (update)
      {
        Update();
      }
    }

    /// <summary>
    /// Unsubscribes both handlers so the database and stream no longer reference this view model
    /// through these events.
    /// </summary>
    public override void Cleanup()
    {
      base.Cleanup();
      Database.ChangedAsync -= DatabaseChangedHandler;
      Database.Stream.PropertyChanged -= StreamPropertyChangedHandler;
    }

    public string ImagesOrSamplesText
    {
      get
      {
        // Only the exact pattern '(.*)' is labelled as images; any other regex is labelled as
        // samples.
        if (Database.Stream.SampleNameRegex == "(.*)")
        {
          return BeldeVia.UI.Properties.Resources.Generic_Images;
        }
        else
        {
          return BeldeVia.UI.Properties.Resources.Generic_Samples;
        }
      }
    }

    public IDatabase Database { get; }
    /// <summary>
    /// The setter also announces Sets and Filter, since both are computed from the document on
    /// every read.
    /// </summary>
    public override XmlDocument Summary
    {
      get { return _Summary; }
      protected set
      {
        _Summary = value;
        RaisePropertyChanged("Sets");
        RaisePropertyChanged("Summary");
        RaisePropertyChanged("Filter");
      }
    }

    /// <summary>
    /// Builds new SetViewModel objects on every read, one per set element under counts; before any
    /// summary exists it returns null, not an empty list.
    /// </summary>
    public List<SetViewModel> Sets
    {
      get
      {
        XmlDocument summary = Summary;
        return summary != null ? summary.SelectNodes("/database_summary/counts/set").Cast<XmlElement>().Select(e => new SetViewModel(Database, e)).ToList() : null;
      }
    }

    /// <summary>
    /// Hides the base Filter: reading returns the filter recorded in the current summary, while
    /// writing recomputes the summary synchronously with the new filter.
    /// </summary>
    public new string Filter
    {
      get { return base.Filter; }
      set
      {
        try
        {
          // Database.Summary runs on the calling thread here, unlike in Update.
          var summary = Database.Summary(value);
          // Bumping the version makes any Update still running stale, so its result cannot
          // overwrite this newer summary.
          System.Threading.Interlocked.Increment(ref _SummaryVersion);
          Summary = summary;
        }
        catch (BeldeVia.FilterParseError ex)
        {
          // Builds the message from the parse error parts, e.g. expected ')' after "(a and b" but
          // got "" instead.
          var message = ex.Message + ":\n\n"
                        + "expected " + ex.Expected + " after \"" + ex.Before + "\"\n"
                        + "but got \"" + ex.After + "\" instead";
          WindowService.ShowMessageBox(message, BeldeVia.UI.Properties.Resources.UpdatingDatabaseOverview, MessageBoxButton.OK, MessageBoxImage.Error);
          // Errors are shown to the user and still rethrown to whoever set the property.
          throw ex;
        }
        catch (System.Exception ex)
        {
          WindowService.ShowMessageBox(ex.Message, BeldeVia.UI.Properties.Resources.UpdatingDatabaseOverview, MessageBoxButton.OK, MessageBoxImage.Error);
          throw ex;
        }
      }
    }

    /// <summary>
    /// Any change, whatever views it names, triggers a full summary refresh.
    /// </summary>
    private void DatabaseChangedHandler(System.Collections.Generic.ICollection<ViewKey> views) => Update();

    private void StreamPropertyChangedHandler(object o, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(IStream.SampleNameRegex))
      {
        RaisePropertyChanged(nameof(ImagesOrSamplesText));
      }
    }

    /// <summary>
    /// The summary is computed on a worker thread; the Summary setter and its change
    /// notifications run on the UI thread.
    /// </summary>
    protected void Update()
    {
      // The version is taken before the task starts; if two updates get versions 5 and 6, the
      // result of 5 is dropped when it arrives after 6 has been issued.
      var version = System.Threading.Interlocked.Increment(ref _SummaryVersion);
      Task.Run(() =>
      {
        // Filter is read from the current summary when the task runs, so the refresh keeps the
        // active filter.
        var summary = Database.Summary(Filter);
        // Only the most recently started update or filter change may replace the summary.
        DispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
          if (version == _SummaryVersion)
            Summary = summary;
        });
      });
    }
  }

  /// <summary>
  /// Dialog model for renaming a class of a tool; the new name is checked against classes in the
  /// unfiltered summary and applied through the tool.
  /// </summary>
  class RenameClassViewModel : QueryNameData
  {
    public RenameClassViewModel(ITool tool, string name)
    {
      Tool = tool;
      Prompt = String.Format(BeldeVia.UI.Properties.Resources.EnterNewNameFor0, name);
      PrevName = Name = name;
      // MaxLength depends on the tool type: 140 for Blue, 1 for BlueRead, -1 for every other type.
      MaxLength = (Tool.Type == ToolType.Blue) ? 140 : (Tool.Type == ToolType.BlueRead) ? 1 : -1;
      // CanApply is called by the command, so each check queries a fresh summary from the
      // database.
      Apply = new RelayCommand(ApplyExecute, CanApply);
    }

    private ITool Tool { get; }
    private string PrevName { get; }

    private bool CanApply()
    {
      // Keeping the previous name never counts as valid.
      bool validClassName = PrevName != Name;

      var database = Tool.Database as IDatabase;
      // Summary("") gives an unfiltered summary, so names are checked against all class and region
      // names, not only those in the current view.
      var knownClassNodes = database.Summary("").SelectNodes("//known_classes/class/@name | //region_metrics/region/@name").Cast<XmlAttribute>();
      List<string> existingClasses = knownClassNodes.Select(node => node.Value).ToList();
      return (validClassName && UniqueRegionClassNameValidationRule.IsNewClassNameValidAndUnique(PrevName, Name, existingClasses));
    }

    /// <summary>
    /// Broader than the list in CanApply: feature and tag names are included too; a match here
    /// triggers the merge confirmation.
    /// </summary>
    public List<string> KnownClasses
    {
      get
      {
        var database = Tool.Database as IDatabase;
        var knownClassNodes = database.Summary("")
          .SelectNodes("//known_classes/class/@name | //region_metrics/region/@name | //feature_metrics/feature/@name | //tags/tag/@name")
          .Cast<XmlAttribute>();
        return knownClassNodes.Select(node => node.Value).ToList();
      }
    }

    void ApplyExecute()
    {
      // For a green tool that is ready, the user must first confirm renaming the tag; Cancel
      // aborts without changes.
      if (Tool.Type.IsGreen() && Tool.Status.IsReady
         && WindowService.ShowMessageBox(BeldeVia.UI.Properties.Resources.DBOverview_GreenTagRename, BeldeVia.UI.Properties.Resources.RenameTag, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel)
        return;

      // Trimmed after validation, so the trimmed name is what is checked for merging and then
      // renamed.
      Name = Name.Trim();

      var dialogService = ServiceLocator.Instance.GetNewInstance<IConfirmationMessageBoxService>();

      // Renaming to an existing name merges the two classes, so the user must confirm; declining
      // leaves the dialog open.
      if (KnownClasses.Contains(Name) && !dialogService.Show(string.Format(BeldeVia.UI.Properties.Resources.MergeClassesPrompt, PrevName, Name), Window.Title))
        return;

      try
      {
        // The busy service is optional and only used when the locator is initialized and has it
        // registered.
        if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
        {
          ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation();
        }
        // The rename and the database update are batched under one deferred changed signal.
        using (Tool.Database.DeferChangedSignal())
        {
          Tool.RenameClass(PrevName, Name);
          Tool.Database.Update("");
        }
        // The dialog closes with success only when no exception was thrown; otherwise the error is
        // shown and the window gets focus back.
        Window.DialogResult = true;
      }
      catch (System.Exception e)
      {
        WindowService.ShowMessageBox(e.Message, Window.Title, MessageBoxButton.OK, MessageBoxImage.Error);
        (Window as FrameworkElement).Focus();
      }
    }
  }

  /// <summary>
  /// Adds class-level commands for tool databases: recolor, rename, and filters by found, labeled,
  /// trained, group or custom expression; update=false leaves the first Update to subclasses.
  /// </summary>
  public class ToolDatabaseOverviewViewModel : DatabaseOverviewViewModel
  {
    public ToolDatabaseOverviewViewModel(IToolDatabase database)
      : base(database, false)
    {
      Database.Tool.Status.PropertyChanged += ToolStatusChangedHandler;
      // Initial picker color: the element's own color if it has one, else red for red tools, lime
      // green for green tools, and red otherwise.
      ChangeClassColor = new RelayCommand<XmlElement>(target =>
      {
        System.Windows.Media.Color defaultColor = System.Windows.Media.Colors.Red;
        if (target.HasAttribute("color"))
        {
          defaultColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(target.GetAttribute("color"));
        }
        else if (Tool.Type.IsRed())
        {
          defaultColor = System.Windows.Media.Colors.Red;
        }
        else if (Tool.Type.IsGreen())
        {
          defaultColor = System.Windows.Media.Colors.LimeGreen;
        }
        ColorPicker colorPicker = new ColorPicker(defaultColor);
        Dialog dialog = new Dialog();
        dialog.Title = Tool.Type.IsRed() ? BeldeVia.UI.Properties.Resources.ChooseRegionColor : BeldeVia.UI.Properties.Resources.ChooseTagColor;
        dialog.DataContext = colorPicker;
        if (dialog.ShowDialog().Value)
        {
          if (colorPicker.SelectedColor != null)
            Tool.SetClassColor(target.GetAttribute("name"), colorPicker.SelectedColor.ToString());
        }
      }, target => !Tool.Status.IsBusy);
      RenameClass = new RelayCommand<XmlElement>(elem =>
      {
        // Standard red and green tools refuse renaming once the tool is ready; in any other state
        // the dialog opens.
        if (Tool.Type == ToolType.RedStandard || Tool.Type == ToolType.GreenStandard)
        {
          if (Tool.Status.IsReady)
          {
            WindowService.ShowMessageBox(BeldeVia.UI.Properties.Resources.ClassCannotBeEdited, BeldeVia.UI.Properties.Resources.RenameTag, MessageBoxButton.OK, MessageBoxImage.Error);
            return;
          }
        }
        Dialog dialog = new Dialog();
        // Title is RenameFeature for Blue, RenameRegion for red types, and RenameTag otherwise.
        dialog.Title = Tool.Type == ToolType.Blue ? BeldeVia.UI.Properties.Resources.RenameFeature : Tool.Type.IsRed() ? BeldeVia.UI.Properties.Resources.RenameRegion : BeldeVia.UI.Properties.Resources.RenameTag;
        dialog.DataContext = new RenameClassViewModel(Tool, elem.GetAttribute("name"));
        dialog.ShowDialog();
      }, elem => !Tool.Status.IsBusy);
      // The three class filters differ only in the labeled and trained flags passed to
      // FilterClass.
      FilterFound = new RelayCommand<XmlElement>(elem => FilterClass(elem, false, false));
      FilterLabeled = new RelayCommand<XmlElement>(elem => FilterClass(elem, true, false));
      FilterTrained = new RelayCommand<XmlElement>(elem => FilterClass(elem, true, true));
      FilterGroup = new RelayCommand<XmlElement>(elem =>
      {
        var groupName = elem.GetAttribute("name");
        var filter = new Filter("", $"group='{groupName}'", "", true);
        Messenger.Default.Send(new FilterRequestedMessage(filter), Database);
      });

      FilterCustom = new RelayCommand<Filter>((filter) =>
        Messenger.Default.Send(new FilterRequestedMessage(filter), Database));
    }

    public override void Cleanup()
    {
      base.Cleanup();
      Database.Tool.Status.PropertyChanged -= ToolStatusChangedHandler;
    }

    private void ToolStatusChangedHandler(object o, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(IStatus.IsBusy))
      {
        // Only RenameClass has its can-execute state refreshed here, raised through the UI
        // dispatcher.
        DispatcherHelper.CheckBeginInvokeOnUI(() => RenameClass.RaiseCanExecuteChanged());
      }
    }

    private void FilterClass(XmlElement elem, bool labeled, bool trained)
    {
      // The element tag decides the filter term; features match on id, others on name, e.g. region
      // 'scratch' with labeled and trained gives region![name='scratch'] and trained.
      string kind = elem.Name;
      string name = elem.GetAttribute("name");

      var attribute = kind == "feature" ? "id" : "name";
      var filter = new Filter("", kind + (labeled ? "!" : "") + "[" + attribute + "='" + name + "']"
                                        + (trained ? " and trained" : ""), "", true);
      // A tag filtered without labeled or trained uses best_tag instead, e.g. best_tag='ok'.
      if (kind == "tag" && !labeled && !trained)
        filter = new Filter("", "best_tag='" + name + "'", "", true);

      // An active overview filter is kept and put in front, e.g. (F) and region[name='scratch'].
      if (!string.IsNullOrWhiteSpace(Filter))
        filter.Value = "(" + Filter + ") and " + filter.Value;

      Messenger.Default.Send(new FilterRequestedMessage(filter), Database);
    }

    /// <summary>
    /// Also announces the timing properties, which the base computes from the document but does not
    /// announce itself.
    /// </summary>
    public override XmlDocument Summary
    {
      get
      {
        return base.Summary;
      }

      protected set
      {
        base.Summary = value;
        RaisePropertyChanged(nameof(ProcessingTimeAvg));
        RaisePropertyChanged(nameof(ProcessingTimeStd));
      }
    }

    /// <summary>
    /// The constructor only accepts an IToolDatabase, so this cast of the base Database holds.
    /// </summary>
    public IToolDatabase Database => (IToolDatabase)base.Database;
    public ITool Tool => Database.Tool;

    public IRelayCommand ChangeClassColor { get; }
    public IRelayCommand RenameClass { get; }

    public IRelayCommand FilterFound { get; }
    public IRelayCommand FilterLabeled { get; }
    public IRelayCommand FilterTrained { get; }
    public IRelayCommand FilterCustom { get; }
    public IRelayCommand FilterGroup { get; }
  }

  /// <summary>
  /// Red tool overview: adds a graph view model, a statistics mode shared with the tool, and a
  /// command that filters by a confusion-matrix cell.
  /// </summary>
  public class RedToolDatabaseOverviewViewModel : ToolDatabaseOverviewViewModel
  {
    private StatsSelection _statsMode;

    public RedToolDatabaseOverviewViewModel(IRedDatabase database)
      : base(database)
    {
      // A weak parent reference lets the graph reach back without keeping this view model alive.
      RedGraphViewModel = new RedGraphViewModel()
      {
        Parent = new WeakReference<RedToolDatabaseOverviewViewModel>(this),
      };

      // Starts at the first entry of StatsSelectionModes until the tool's stored selection is read
      // after Update.
      _statsMode = StatsSelectionModes.First().Key;
      FilterConfMatrixEntry = new RelayCommand<XmlAttribute>(attr =>
      {
        try
        {
          XmlElement elem = attr.OwnerElement;
          var supervisedMode = bool.Parse(elem.OwnerDocument.SelectSingleNode("//tool").Attributes["supervised_mode"].Value);
          // The attribute's place in the XML decides the filter: a positives element means
          // labeled, a regions parent means region statistics, an untrained grandparent adds 'not
          // trained'.
          bool labeled = elem.Name == "positives";
          bool region = elem.ParentNode.Name == "regions";
          bool untrained = elem.ParentNode.ParentNode.Name == "untrained";
          var filter = new Filter("", "", "score", labeled);
          // A count attribute filters the whole cell; other attributes filter a score band, e.g.
          // pred_bad on region positives gives filtered(region!/score) > T2, and any other
          // attribute gives in [T1,T2].
          if (string.Equals(attr.Name, "count"))
            filter.Value = region ? (labeled ? "region!/score" : "background") : (labeled ? "score[labeled]" : "background[not labeled]");
          else
          {
            filter.Value = region ? (labeled ? "filtered(region!/score)" : "filtered(background)") : (labeled ? "filtered(score[labeled])" : "filtered(background[not labeled])");
            filter.Value += attr.Name == "pred_good" ? " < T1" : attr.Name == "pred_bad" ? " > T2" : " in [T1,T2]";
          }
          if (untrained)
            filter.Value += " and not trained";
          // The overview filter is ANDed at the end here, unlike FilterClass, which puts it in
          // front.
          if (!string.IsNullOrEmpty(Filter))
            filter.Value += " and (" + Filter + ")";
          Messenger.Default.Send(new FilterRequestedMessage(filter), Database);
        }
        catch (BeldeVia.Exception e)
        {
          WindowService.ShowMessageBox(e.Message, BeldeVia.UI.Properties.Resources.Generic_Filter, MessageBoxButton.OK, MessageBoxImage.Error);
        }
      });

      // Update runs only now, after RedGraphViewModel exists, because the Summary setter writes to
      // it.
      Update();
      // The setter writes the mode back to the tool, and the registration rereads it whenever a
      // StatsSelectedUpdateMessage arrives with the tool as token.
      StatsSelected = (StatsSelection)(Tool as IRedTool).StatsSelected;
      Messenger.Default.Unregister<StatsSelectedUpdateMessage>(this, Tool);
      Messenger.Default.Register<StatsSelectedUpdateMessage>(this, Tool,
        m => { StatsSelected = (StatsSelection)(Tool as IRedTool).StatsSelected; }, false);
    }

    public override XmlDocument Summary
    {
      get
      {
        return base.Summary;
      }

      protected set
      {
        // Also passes the summary to the graph and announces the properties read from it,
        // including StatsSelected.
        base.Summary = value;
        RedGraphViewModel.Summary = value;
        RaisePropertyChanged(nameof(RedGraphViewModel));
        RaisePropertyChanged(nameof(DisplayKnownClasses));
        RaisePropertyChanged(nameof(StatsSelected));
        RaisePropertyChanged(nameof(F1ScoreOfConfusionMatrix));
      }
    }

    /// <summary>
    /// A new dictionary is built on every read, mapping each statistics mode to its display label.
    /// </summary>
    public Dictionary<StatsSelection, string> StatsSelectionModes => new Dictionary<StatsSelection, string>()
    {
      { StatsSelection.Views, BeldeVia.UI.Properties.Resources.Generic_Views },
      { StatsSelection.UntrainedViews, BeldeVia.UI.Properties.Resources.Generic_UntrainedViews },
      { StatsSelection.Regions, BeldeVia.UI.Properties.Resources.Generic_Regions },
      { StatsSelection.UntrainedRegions, BeldeVia.UI.Properties.Resources.Generic_UntrainedRegions },
    };

    public StatsSelection StatsSelected
    {
      get { return _statsMode; }
      set
      {
        // No equality check: every set pushes the value to the graph and to the tool, even when
        // unchanged.
        _statsMode = value;
        RedGraphViewModel.StatsSelected = value;
        (Tool as IRedTool).StatsSelected = (int)StatsSelected;

        RaisePropertyChanged(nameof(StatsSelected));
        RaisePropertyChanged(nameof(F1ScoreOfConfusionMatrix));
      }
    }

    public System.Windows.Data.ListCollectionView DisplayKnownClasses
    {
      get
      {
        // Rebuilt on every read: an 'all' entry first, then one per known class, split into two
        // groups by the Group property.
        var collection = new List<GroupedClasses>
        {
          new GroupedClasses() { Name = BeldeVia.UI.Properties.Resources.Generic_All, Group = BeldeVia.UI.Properties.Resources.Generic_All, Mode = GroupedClasses.DisplayMode.all }
        };
        var list = collection;
        foreach (var item in KnownClasses)
        {
          list.Add(new GroupedClasses() { Name = item, Group = BeldeVia.UI.Properties.Resources.Generic_Class, Mode = GroupedClasses.DisplayMode.perclass });
        }

        var groupedCollectionView = new System.Windows.Data.ListCollectionView(list);
        groupedCollectionView.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Group"));


        return groupedCollectionView;
      }
    }

    public IEnumerable<string> KnownClasses => ((Database as IRedDatabase).Tool as IRedTool).KnownClasses;
    /// <summary>
    /// True only with two or more known classes.
    /// </summary>
    public bool IsMultiClass => KnownClasses.Count() > 1;

    public IRelayCommand FilterConfMatrixEntry { get; }
    public RedGraphViewModel RedGraphViewModel { get; internal set; }

    public double F1ScoreOfConfusionMatrix
    {
      get
      {
        // The path follows the stats mode, e.g. UntrainedRegions reads
        // //database_summary/untrained/regions/@cm_f1_score; a missing or unparsable value gives
        // 0.
        string val = Summary?.SelectSingleNode("//database_summary/" + XPathStatsSelector + "/@cm_f1_score")?.Value;
        if (double.TryParse(val, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double value))
        {
          return value;
        }
        return 0;

      }
    }

    public bool AutoThresholdOn
    {
      get
      {
        // Reads the on attribute of any auto_threshold descendant; missing or not 'true'/'false'
        // gives false.
        string val = Summary?.SelectSingleNode("//database_summary//auto_threshold//@on")?.Value;
        if (bool.TryParse(val, out bool value))
        {
          return value;
        }
        return false;
      }
    }

    public AutoThresholdMode AutoThresholdMode
    {
      get
      {
        string val = Summary?.SelectSingleNode("//database_summary//auto_threshold//@mode")?.Value;
        // The mode is stored as an integer and cast to the enum; missing or non-integer text falls
        // back to Views.
        if (int.TryParse(val, out int value))
        {
          return (AutoThresholdMode)value;
        }
        return AutoThresholdMode.Views;
      }
    }


    private string XPathStatsSelector
    {
      get
      {
        switch (StatsSelected)
        {
          case StatsSelection.Regions:
            return "all/regions";
          case StatsSelection.UntrainedRegions:
            return "untrained/regions";
          case StatsSelection.UntrainedViews:
            return "untrained/views";
          // Any mode other than the three listed maps to all/views.
          default: //Views:
            return "all/views";
        }
      }
    }
  }

  public class BlueToolDatabaseOverviewViewModel : ToolDatabaseOverviewViewModel
  {
    public BlueToolDatabaseOverviewViewModel(IBlueDatabase database)
      : base(database)
    {
      // Triggers the first Update, which the base constructors deferred.
      Update();
    }
  }

  public class GreenToolDatabaseOverviewViewModel : ToolDatabaseOverviewViewModel
  {
    public GreenToolDatabaseOverviewViewModel(IGreenDatabase database)
      : base(database)
    {
      // Created before Update because the Summary setter writes to it.
      GreenGraphViewModel = new GreenGraphViewModel() { };
      Update();
    }

    public int KnownClassesCount
    {
      get
      {
        if (Summary != null)
        {
          // Counts every tag element anywhere in the document.
          return Summary.SelectNodes("//tag").Count;
        }
        else
        {
          return 0;
        }
      }
    }

    public System.Windows.Visibility MaximumClassMessageVisibility
    {
      get
      {
        // The message shows only above 100 tags; exactly 100 stays collapsed.
        if (KnownClassesCount > 100)
        {
          return System.Windows.Visibility.Visible;
        }
        else
        {
          return System.Windows.Visibility.Collapsed;
        }
      }
    }

    public GreenGraphViewModel GreenGraphViewModel { get; internal set; }

    public override XmlDocument Summary
    {
      get
      {
        return base.Summary;
      }

      protected set
      {
        // Also passes the summary to the graph and announces the count and visibility derived from
        // it.
        base.Summary = value;
        GreenGraphViewModel.Summary = value;
        RaisePropertyChanged(nameof(GreenGraphViewModel));
        RaisePropertyChanged(nameof(KnownClassesCount));
        RaisePropertyChanged(nameof(MaximumClassMessageVisibility));
      }
    }
  }
}
