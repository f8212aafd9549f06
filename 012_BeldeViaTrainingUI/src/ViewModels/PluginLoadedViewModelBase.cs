/*
 * Keeps two shared plugin settings current on a view model: whether the regex plugin is loaded,
 * and the command that shows the regex helper. The constructor subscribes to change messages for
 * both, applies the constructor defaults, and then overrides them with the registered services'
 * values when the service locator is ready. Later messages overwrite whatever is current, and
 * Cleanup drops both subscriptions.
 */
using GalaSoft.MvvmLight.Messaging;

using BeldeVia.Common.Utilities;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
	public class PluginLoadedViewModelBase : ViewModelBase, IPluginLoadedViewModelBase
	{
		private bool _IsRegexPluginLoaded;
		public bool IsRegexPluginLoaded { get { return _IsRegexPluginLoaded; } private set { Set(ref _IsRegexPluginLoaded, value); } }

		private IRelayCommand _ShowRegexHelperCommand;
		public IRelayCommand ShowRegexHelperCommand { get { return _ShowRegexHelperCommand; } private set { Set(ref _ShowRegexHelperCommand, value); } }

		protected PluginLoadedViewModelBase(bool defaultIsExpertMode = false, bool defaultIsRegexPluginLoaded = false, IRelayCommand defaultShowRegexHelperCommand = null, bool searchEntryPoint = true) : base(defaultIsExpertMode, searchEntryPoint)
		{
			// Subscriptions are made before any value is assigned, so a message sent while the
			// constructor runs still updates the properties.
			Messenger.Default.Register<IsRegexPluginLoadedChangedMessage>(this, m =>
			{
				IsRegexPluginLoaded = m.IsRegexPluginLoaded;
			});
			Messenger.Default.Register<ShowRegexHelperCommandChangedMessage>(this, m =>
			{
				ShowRegexHelperCommand = m.ShowRegexHelperCommand;
			});
			IsRegexPluginLoaded = defaultIsRegexPluginLoaded;
			ShowRegexHelperCommand = defaultShowRegexHelperCommand;

			// Service values win over the constructor defaults because they are read last. A
			// missing or unregistered service leaves the default in place.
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

		/// <summary>
		/// Unregisters from the default messenger so it no longer delivers change messages to this
		/// instance.
		/// </summary>
		public override void Cleanup()
		{
			Messenger.Default.Unregister<IsRegexPluginLoadedChangedMessage>(this);
			Messenger.Default.Unregister<ShowRegexHelperCommandChangedMessage>(this);
			base.Cleanup();
		}
	}
}
