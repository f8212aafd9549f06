/*
 * Training green region of interest, joining the shared interface with its own parameters.
 */
namespace BeldeVia.Training
{
    public interface IGreenRegionOfInterest : IRegionOfInterest, BeldeVia.IGreenRegionOfInterest
    {
        IGreenRegionOfInterestParameters Parameters { get; }
    }
}
