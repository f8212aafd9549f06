/*
 * Messenger message with no payload; its arrival alone is the signal.
 */
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.UI
{
    public class OptimizedGpuMemoryOptionsChangedMessage : MessageBase
    {
        
    }
}
