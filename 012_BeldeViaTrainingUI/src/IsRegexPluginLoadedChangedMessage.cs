/*
 * Carries a flag, fixed at construction, telling messenger recipients whether the regex plugin is
 * loaded.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
	public class IsRegexPluginLoadedChangedMessage : MessageBase
	{
		public IsRegexPluginLoadedChangedMessage(bool isRegexPluginLoaded)
		{
			this.IsRegexPluginLoaded = isRegexPluginLoaded;
		}

		public bool IsRegexPluginLoaded { get; }
	}
}
