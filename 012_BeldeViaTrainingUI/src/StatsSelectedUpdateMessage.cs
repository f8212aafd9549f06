/*
 * Messenger message with no payload; receivers act on its type alone.
 */
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
    public class StatsSelectedUpdateMessage : MessageBase
    {
        public StatsSelectedUpdateMessage()
        { }
    }
}
