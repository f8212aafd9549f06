/*
 * Read-only version record: five integer parts, including a separate BrandMajor, plus a Type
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
