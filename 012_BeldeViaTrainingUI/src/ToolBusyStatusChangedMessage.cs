/*
 * Wraps a busy-or-idle flag in a message for the MVVM Light messenger.
 */
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
    public class ToolBusyStatusChangedMessage : MessageBase
    {
        public ToolBusyStatusChangedMessage(bool isBusy)
        {
            IsBusy = isBusy;
        }

        /// <summary>
        /// Fixed at construction because the property has no setter.
        /// </summary>
        public bool IsBusy { get; }
    }
}
