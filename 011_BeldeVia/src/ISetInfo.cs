/*
 * Declares a read-only name and color pair, with missing-XML-doc warnings suppressed.
 */
#pragma warning disable CS1591

namespace BeldeVia
{
    public interface ISetInfo
    {
        string Name { get; }
        string Color { get; }
    }
}
