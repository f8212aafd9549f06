using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.UI
{
    /// <summary>
    /// Sent when preview mode changes and carries the new state; the program registers one as the
    /// preview mode its view models start with.
    /// </summary>
    public class IsPreviewModeChangedMessage : MessageBase, ViewModels.IPreviewModeStateService
    {
        public IsPreviewModeChangedMessage(bool isPreviewMode)
        {
            IsPreviewMode = isPreviewMode;
        }

        public bool IsPreviewMode { get; }
    }
}
