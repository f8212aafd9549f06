/*
 * Exposes the parts of a version number, including a separate brand major number, plus a type
 * string.
 */
namespace BeldeVia
{
    public interface IVersion
    {
        int Major { get; }
        int BrandMajor { get; }
        int Minor { get; }
        int Revision { get; }
        int Build { get; }
        string Type { get; }
    }
}
