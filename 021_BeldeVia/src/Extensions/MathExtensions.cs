using System;

namespace BeldeVia.Extensions
{
    public class MathExtensions
    {
        /// <summary>
        /// Method used to clamp a value in a range.
        /// </summary>
        /// <typeparam name="T">Must be an IComparable</typeparam>
        /// <param name="val">Value</param>
        /// <param name="min">Minimum Value</param>
        /// <param name="max">Maximum Value</param>
        /// <returns>Value clamped</returns>
        public static T Clamp<T>(T val, T min, T max) where T : IComparable<T>
        {
            // If min is greater than max, values below min still return min, because min is
            // checked first.
            if (val.CompareTo(min) < 0)
            {
                return min;
            }
            else if (val.CompareTo(max) > 0)
            {
                return max;
            }
            // A value that compares equal to either bound is returned as it is.
            return val;
        }
    }
}
