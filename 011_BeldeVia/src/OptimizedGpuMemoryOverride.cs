/*
 * Two implicit values: UseDefault is 0 and UserSet is 1.
 */
namespace BeldeVia
{
    public enum OptimizedGpuMemoryOverride { UseDefault, UserSet }
}
