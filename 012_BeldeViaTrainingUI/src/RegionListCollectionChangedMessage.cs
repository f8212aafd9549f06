/*
 * Messenger message that reports which region list changed, as an int from 0 to 1. Callers can
 * pass either the enum or the raw number.
 */
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
    public class RegionListCollectionChangedMessage : MessageBase
    {
        /// <summary>The list that changed: 0 the labeled regions, 1 the markings.</summary>
        public enum ListType { RegionOfInterest = 0, Marking = 1 }

        /// <summary>
        /// Stores the enum value as its int, so RegionOfInterest becomes 0 and Marking becomes 1.
        /// </summary>
        public RegionListCollectionChangedMessage(ListType listType) : this((int)listType)
        {
        }

        public RegionListCollectionChangedMessage(int labelsOrMarkings)
        {
            LabelsOrMarkings = labelsOrMarkings;
        }

        public int LabelsOrMarkings { get; }
    }
}
