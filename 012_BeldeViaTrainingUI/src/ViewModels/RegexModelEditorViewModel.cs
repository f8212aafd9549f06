/*
 * Keeps a regex model editor's plugin state and helper command up to date. It subscribes to
 * messenger broadcasts for both values. It also takes their current values from the service
 * locator, but only when the locator is initialized and the matching service is registered. Until
 * one of these supplies a value, IsRegexPluginLoaded stays false and ShowRegexHelperCommand stays
 * null.
 */
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public class RegexModelEditorViewModel : ModelEditorViewModelBase
    {
        private bool _isRegexPluginLoaded;
        private IRelayCommand _showRegexHelperCommand;

        public bool IsRegexPluginLoaded
        {
            get => _isRegexPluginLoaded;
            private set => Set(ref _isRegexPluginLoaded, value);
        }

        public IRelayCommand ShowRegexHelperCommand
        {
            get => _showRegexHelperCommand;
            private set => Set(ref _showRegexHelperCommand, value);
        }

        public RegexModelEditorViewModel(IBlueTool tool, IModel model) : base(tool, model)
        {
            // Each later broadcast overwrites the value, and the private setters raise change
            // notifications for bindings.
            Messenger.Default.Register<IsRegexPluginLoadedChangedMessage>(this, m =>
            {
                IsRegexPluginLoaded = m.IsRegexPluginLoaded;
            });

            Messenger.Default.Register<ShowRegexHelperCommandChangedMessage>(this, m =>
            {
                ShowRegexHelperCommand = m.ShowRegexHelperCommand;
            });

            // The services are only queried when present; otherwise the messages are the only
            // source of values.
            if (ServiceLocator.IsInitialized)
            {
                if (ServiceLocator.Instance.IsRegistered<IRegexPluginLoadedStateService>())
                {
                    var regexPluginLoadedStateService = ServiceLocator.Instance.GetExistingInstance<IRegexPluginLoadedStateService>();
                    IsRegexPluginLoaded = regexPluginLoadedStateService.IsRegexPluginLoaded;
                }

                if (ServiceLocator.Instance.IsRegistered<IPluginCommandService>())
                {
                    var pluginCommandService = ServiceLocator.Instance.GetExistingInstance<IPluginCommandService>();
                    ShowRegexHelperCommand = pluginCommandService.ShowRegexHelperCommand;
                }
            }
        }
    }
}
