/*
 * Both is 3, equal to Marking 1 combined with Label 2 (1 + 2 = 3).
 */
namespace BeldeVia.Training
{
    public enum ClearViewMode
    {
        Marking = 1,
        Label   = 2,
        Both    = 3
    }
}
