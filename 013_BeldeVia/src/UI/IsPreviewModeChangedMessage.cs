using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.UI
{
    /// <summary>
    /// Sent when preview mode changes and carries the new state.
    /// </summary>
    public class IsPreviewModeChangedMessage : MessageBase
    {
        public IsPreviewModeChangedMessage(bool isPreviewMode)
        {
            IsPreviewMode = isPreviewMode;
        }

        public bool IsPreviewMode { get; }
    }
}
