/*
 * Narrows the inherited Parameters property to the Blue region parameters type.
 */
namespace BeldeVia.Training
{
    public interface IBlueRegionOfInterest : IRegionOfInterest, BeldeVia.IBlueRegionOfInterest
    {
        new IBlueRegionOfInterestParameters Parameters { get; }
    }
}
