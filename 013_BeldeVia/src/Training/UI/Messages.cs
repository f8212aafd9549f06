/*
 * Two messages, each carrying one immutable flag. The first inherits MVVM Light's MessageBase,
 * which adds sender and target fields, while the second is a plain class.
 */
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
    public class IsDlagen1ModeChangedMessage : MessageBase
    {
        public IsDlagen1ModeChangedMessage(bool isDlagen1Mode)
        {
            IsDlagen1Mode = isDlagen1Mode;
        }

        public bool IsDlagen1Mode { get; }
    }

    public class ShowNewFeatureGraphicsChangedMessage
    {
        public ShowNewFeatureGraphicsChangedMessage(bool showNewFeatureGraphics)
        {
            ShowNewFeatureGraphics = showNewFeatureGraphics;
        }

        public bool ShowNewFeatureGraphics { get; }
    }
}
