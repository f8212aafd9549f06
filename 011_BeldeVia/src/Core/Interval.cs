/*
 * A closed numeric range that parses from and prints to the bracketed "[lower,upper]" text, by
 * default with the invariant culture, where the decimal separator is '.' and cannot be confused
 * with the comma between the bounds. ToString writes each bound with the "R" round-trip format, so
 * with the invariant culture its output parses back to the same values. Extend and Clamp use the
 * bounds as they stand; nothing checks Lower <= Upper.
 */
using System;
using System.Globalization;

namespace BeldeVia
{
    /// <summary>
    /// A closed range [Lower, Upper]; text form "[lower,upper]" as in the parameters and the
    /// ParameterType ranges (e.g. "[0.2,10]").
    /// </summary>
    public struct Interval
    {
        public Interval(double lower, double upper) { Lower = lower; Upper = upper; }

        public double Lower { get; set; }
        public double Upper { get; set; }

        public static Interval Parse(string source) => Parse(source, CultureInfo.InvariantCulture);

        public static Interval Parse(string source, IFormatProvider provider)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            var s = source.Trim();
            // Only a trimmed string with '[' first and ']' last is split, and the inner text must
            // hold exactly one comma: "[0.2,10]" yields "0.2" and "10", while "0.2,10" and
            // "[1,2,3]" throw FormatException.
            var parts = s.Length >= 2 && s[0] == '[' && s[s.Length - 1] == ']' ? s.Substring(1, s.Length - 2).Split(',') : null;
            if (parts == null || parts.Length != 2)
                throw new FormatException("Expected an interval \"[lower,upper]\": \"" + source + "\"");
            // Each part is trimmed, so "[ 0.2 , 10 ]" also parses; NumberStyles.Float takes signs,
            // a decimal point and exponents such as 1e-3, but no thousands separators.
            return new Interval(double.Parse(parts[0].Trim(), NumberStyles.Float, provider), double.Parse(parts[1].Trim(), NumberStyles.Float, provider));
        }

        /// <summary>Widens the interval to hold value.</summary>
        public void Extend(double value)
        {
            // Because Interval is a struct, Extend changes only the instance it is called on. For
            // example, [0.2,10] extended by 12 becomes [0.2,12], and extended by -1 becomes
            // [-1,10].
            if (value < Lower) Lower = value;
            if (value > Upper) Upper = value;
        }

        /// <summary>
        /// Min first caps the value at Upper, then Max raises it to Lower: with [0.2,10], 12 gives
        /// 10 and 0 gives 0.2.
        /// </summary>
        public double Clamp(double value) => Math.Max(Lower, Math.Min(Upper, value));

        public bool IsSame(Interval other) => Lower == other.Lower && Upper == other.Upper;

        public override string ToString() => ToString(CultureInfo.InvariantCulture);

        public string ToString(IFormatProvider provider) => string.Format(provider, "[{0},{1}]", Lower.ToString("R", provider), Upper.ToString("R", provider));
    }
}
