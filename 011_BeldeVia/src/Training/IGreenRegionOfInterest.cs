/*
 * Narrows the inherited Parameters property to the Green region parameters type.
 */
namespace BeldeVia.Training
{
    public interface IGreenRegionOfInterest : IRegionOfInterest, BeldeVia.IGreenRegionOfInterest
    {
        new IGreenRegionOfInterestParameters Parameters { get; }
    }
}
