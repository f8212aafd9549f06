/*
 * Base for modal dialog view models: Apply sets the window's DialogResult to true when CanApply
 * allows, and its enabled state is re-queried whenever any property of the view model changes.
 */
namespace BeldeVia.Training.UI.ViewModels
{
  using BeldeVia.UI;
  using BeldeVia.UI.Properties;
  using BeldeVia.UI.ViewModels;

  /// <summary>
  /// Base class the main view model of modal dialogs.
  /// </summary>
  public class DialogViewModel : PluginLoadedViewModelBase, IDialogViewModel
  {
    private IRelayCommand _Apply;
    private bool _CanApply = true;

    /// <summary>
    /// Creates a new instance of <see cref="DialogViewModel"/>.
    /// </summary>
    public DialogViewModel() : base(false, searchEntryPoint: false)
    {
      // Window must be set before Apply runs, since the command writes its DialogResult.
      Apply = new RelayCommand(() => Window.DialogResult = true, () => CanApply);
      // Any property change re-queries Apply, so subclasses that override CanApply are refreshed
      // when the properties it depends on change.
      PropertyChanged += PropertyChangedHandler;
    }

    /// <inheritdoc />
    public override void Cleanup()
    {
      base.Cleanup();
      PropertyChanged -= PropertyChangedHandler;
    }

    private void PropertyChangedHandler(object o, System.ComponentModel.PropertyChangedEventArgs e)
    {
      Apply.RaiseCanExecuteChanged();
    }

    /// <inheritdoc />
    public IWindow Window { get; set; }

    /// <inheritdoc />
    public IRelayCommand Apply
    {
      get { return _Apply; }
      set { Set(ref _Apply, value, false, nameof(Apply)); }
    }

    /// <inheritdoc />
    public virtual bool CanApply
    {
      get { return _CanApply; }
      set
      {
        // Set returns true only when the value actually changed, so an unchanged value raises
        // nothing.
        if (Set(ref _CanApply, value, false, nameof(CanApply)))
        {
          Apply.RaiseCanExecuteChanged();
        }
      }
    }

    /// <inheritdoc />
    public IRelayCommand Cancel { get; set; }

    /// <inheritdoc />
    public virtual string ApplyText => Resources.Generic_Ok;

    /// <inheritdoc />
    public virtual string CancelText => Resources.Generic_Cancel;
  }
}
