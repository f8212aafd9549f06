/*
 * Wraps a relay command in a messenger message so recipients receive that command instance, set
 * once at construction and read-only afterwards.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    public class ShowRegexHelperCommandChangedMessage : MessageBase
    {
        public ShowRegexHelperCommandChangedMessage(IRelayCommand showRegexHelperCommand)
        {
            this.ShowRegexHelperCommand = showRegexHelperCommand;
        }

        public IRelayCommand ShowRegexHelperCommand { get; }
    }
}
