/*
 * Stabilization switch with two values: Off (0) and GPU (1).
 */
namespace BeldeVia
{
    public enum StabilizeMode
    {
        Off = 0,

        GPU = 1
    }
}
