/*
 * Training blue region of interest, joining the shared interface with its own parameters.
 */
namespace BeldeVia.Training
{
    public interface IBlueRegionOfInterest : IRegionOfInterest, BeldeVia.IBlueRegionOfInterest
    {
        IBlueRegionOfInterestParameters Parameters { get; }
    }
}
