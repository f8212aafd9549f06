/*
 * Stabilization is either Off, the default 0, or GPU at 1.
 */
namespace BeldeVia
{
    public enum StabilizeMode
    {
        Off = 0,
        GPU = 1
    }
}
