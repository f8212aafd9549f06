using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Passes one integer through unchanged as LabelsOrMarkings.
    /// </summary>
    public class RegionListCollectionChangedMessage : MessageBase
    {
        public RegionListCollectionChangedMessage(int labelsOrMarkings)
        {
            LabelsOrMarkings = labelsOrMarkings;
        }

        public int LabelsOrMarkings { get; }
    }
}
