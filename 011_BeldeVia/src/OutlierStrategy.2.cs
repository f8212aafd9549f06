/*
 * Values start at 1, so default value 0 matches no named strategy.
 */
namespace BeldeVia
{
    public enum OutlierStrategy
    {
        Maximize = 1,
        Average = 2,
        Last = 3,
        First = 4
    }
}
