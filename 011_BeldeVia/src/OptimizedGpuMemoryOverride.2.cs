/*
 * Two implicit values: UseDefault is 0 and the default, UserSet is 1.
 */
namespace BeldeVia
{
    public enum OptimizedGpuMemoryOverride
    {
        UseDefault, UserSet
    }
}
