/*
 * Messenger message carrying one flag, IsParamsChanged. The flag is set at construction and is
 * read-only afterwards.
 */
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
    public class ToolParametersChangeMessage : MessageBase
    {
        public ToolParametersChangeMessage(bool isParamsChanged)
        {
            IsParamsChanged = isParamsChanged;
        }

        public bool IsParamsChanged { get; }
    }
}
