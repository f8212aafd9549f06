/*
 * Messenger message carrying a single expert-mode flag, fixed when the message is built.
 */
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.UI
{
    public class IsExpertModeChangedMessage : MessageBase
    {
        public IsExpertModeChangedMessage(bool isExpertMode)
        {
            IsExpertMode = isExpertMode;
        }

        public bool IsExpertMode { get; }
    }
}
