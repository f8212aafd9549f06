/*
 * Both (3) numerically equals Marking (1) bitwise-OR Label (2).
 */
namespace BeldeVia.Training
{
    public enum ClearViewMode
    {
        Marking = 1,
        Label = 2,
        Both = 3
    }
}
