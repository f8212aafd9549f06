using GalaSoft.MvvmLight.Messaging;
using BeldeVia.Common.Utilities;
using BeldeVia.Logging;
using BeldeVia.Training.UI;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// A model editor for a blue regex model.
  /// </summary>
  public class RegexModelEditorViewModel : ModelEditorViewModelBase
  {
    bool _isRegexPluginLoaded;
    IRelayCommand _showRegexHelperCommand;

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="RegexModelEditorViewModel"/> class.
    /// </summary>
    /// <param name="tool">The tool.</param>
    /// <param name="model">The underlying model.</param>
    public RegexModelEditorViewModel(IBlueTool tool, IModel model)
      : base(tool, model)
    {
      // Hook up for changes in local plugin loaded state.
      Messenger.Default.Register<IsRegexPluginLoadedChangedMessage>(this, m =>
      {
        IsRegexPluginLoaded = m.IsRegexPluginLoaded;
      });

      // Hook up for changes in the regex helper command.
      Messenger.Default.Register<ShowRegexHelperCommandChangedMessage>(this, m =>
      {
        ShowRegexHelperCommand = m.ShowRegexHelperCommand;
      });

      // Initialize plugin loaded state.
      if (ServiceLocator.IsInitialized)
      {
        if (ServiceLocator.Instance.IsRegistered<IRegexPluginLoadedStateService>())
        {
          var service = ServiceLocator.Instance.GetExistingInstance<IRegexPluginLoadedStateService>();
          IsRegexPluginLoaded = service.IsRegexPluginLoaded;
        }

        if (ServiceLocator.Instance.IsRegistered<IPluginCommandService>())
        {
          var service = ServiceLocator.Instance.GetExistingInstance<IPluginCommandService>();
          ShowRegexHelperCommand = service.ShowRegexHelperCommand;
        }
      }
    }

    #endregion

    #region Properties: Model

    /// <summary>
    /// Gets a value indicating whether the regex plugin is loaded.
    /// </summary>
    public bool IsRegexPluginLoaded
    {
      get { return _isRegexPluginLoaded; }
      // Private setters: only messages and the constructor change these, and Set raises change
      // notification for bindings.
      private set { Set(ref _isRegexPluginLoaded, value); }
    }

    /// <summary>
    /// Gets the command that shows the regex helper.
    /// </summary>
    public IRelayCommand ShowRegexHelperCommand
    {
      get { return _showRegexHelperCommand; }
      private set { Set(ref _showRegexHelperCommand, value); }
    }

    #endregion
  }
}
