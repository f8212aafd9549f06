/*
 * Plain value types for positions, displacements, sizes, rectangles and affine transforms, each
 * with a text form for the engine. Point, Size and Matrix parse their text through Geometry.Split,
 * which needs an exact count of numbers. Matrix maps row vectors: the linear part comes first and
 * the offset is added last. That order sets how operator *, Translate, Scale and Invert combine.
 */
using System;
using System.Globalization;

namespace BeldeVia
{
    /// <summary>
    /// A position; text form "x,y" (invariant: "12.5,3").
    /// </summary>
    public struct Point : IFormattable
    {
        public Point(double x, double y) { X = x; Y = y; }

        public double X { get; set; }
        public double Y { get; set; }

        public static Point Parse(string source) => Parse(source, CultureInfo.InvariantCulture);

        public static Point Parse(string source, IFormatProvider provider)
        {
            // Needs exactly two parts: "12.5, 3" becomes (12.5, 3), but "1,2,3" or "5" throws
            // FormatException.
            var v = Geometry.Split(source, 2, ',', provider);
            return new Point(v[0], v[1]);
        }

        public static Point operator +(Point p, Vector v) => new Point(p.X + v.X, p.Y + v.Y);
        public static Point operator -(Point p, Vector v) => new Point(p.X - v.X, p.Y - v.Y);
        /// <summary>
        /// Point minus point gives a Vector, and point plus or minus vector gives a Point, so
        /// positions and displacements stay separate types.
        /// </summary>
        public static Vector operator -(Point a, Point b) => new Vector(a.X - b.X, a.Y - b.Y);
        public static explicit operator Vector(Point p) => new Vector(p.X, p.Y);
        /// <summary>
        /// Compares the doubles exactly, with no tolerance, and Equals and GetHashCode rest on
        /// this.
        /// </summary>
        public static bool operator ==(Point a, Point b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Point a, Point b) => !(a == b);

        public override bool Equals(object obj) => obj is Point p && p == this;
        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();
        public override string ToString() => ToString(null, null);
        public string ToString(IFormatProvider provider) => ToString(null, provider);
        /// <summary>
        /// The format goes to each coordinate: ("F1", invariant) turns (12.5, 3) into "12.5,3.0". A
        /// null provider lets the current culture format the numbers.
        /// </summary>
        public string ToString(string format, IFormatProvider provider) => string.Format(provider, "{0},{1}", X.ToString(format, provider), Y.ToString(format, provider));
    }

    /// <summary>
    /// A displacement; text form "x,y".
    /// </summary>
    public struct Vector
    {
        public Vector(double x, double y) { X = x; Y = y; }

        public double X { get; set; }
        public double Y { get; set; }
        /// <summary>
        /// Euclidean length: (3, 4) gives 5.
        /// </summary>
        public double Length => Math.Sqrt(X * X + Y * Y);

        public static Vector operator +(Vector a, Vector b) => new Vector(a.X + b.X, a.Y + b.Y);
        public static Vector operator -(Vector a, Vector b) => new Vector(a.X - b.X, a.Y - b.Y);
        public static Vector operator -(Vector v) => new Vector(-v.X, -v.Y);
        public static Vector operator *(Vector v, double s) => new Vector(v.X * s, v.Y * s);
        public static Vector operator *(double s, Vector v) => v * s;
        public static Vector operator /(Vector v, double s) => new Vector(v.X / s, v.Y / s);
        public static explicit operator Point(Vector v) => new Point(v.X, v.Y);
        public static bool operator ==(Vector a, Vector b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector a, Vector b) => !(a == b);

        public override bool Equals(object obj) => obj is Vector v && v == this;
        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y);
    }

    /// <summary>
    /// Width and height; the engine's XML form is "WxH" (e.g. size="640x480"). Empty has negative
    /// infinite sides and means "no size".
    /// </summary>
    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }

        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>
        /// Both sides are negative infinity, so no real measured size can match it.
        /// </summary>
        public static Size Empty => new Size(double.NegativeInfinity, double.NegativeInfinity);
        /// <summary>
        /// Tests only Width, so any negative width, e.g. Size(-1, 10), also counts as empty.
        /// </summary>
        public bool IsEmpty => Width < 0;

        public static Size Parse(string source) => Parse(source, CultureInfo.InvariantCulture);

        public static Size Parse(string source, IFormatProvider provider)
        {
            // Splits on a lowercase 'x' only: "640x480" gives 640 by 480, while "640X480" has one
            // part and throws.
            var v = Geometry.Split(source, 2, 'x', provider);
            return new Size(v[0], v[1]);
        }

        public static explicit operator Vector(Size s) => new Vector(s.Width, s.Height);
        public static bool operator ==(Size a, Size b) => a.Width == b.Width && a.Height == b.Height;
        public static bool operator !=(Size a, Size b) => !(a == b);

        public override bool Equals(object obj) => obj is Size s && s == this;
        public override int GetHashCode() => Width.GetHashCode() ^ Height.GetHashCode();
        public override string ToString() => ToString(CultureInfo.InvariantCulture);
        public string ToString(IFormatProvider provider) => string.Format(provider, "{0}x{1}", Width, Height);
    }

    /// <summary>
    /// An axis-aligned rectangle: origin (X, Y) and size.
    /// </summary>
    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public Rect(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height) { }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left => X;
        public double Top => Y;
        /// <summary>
        /// Nothing checks that the size is positive, so a negative Width puts Right left of Left.
        /// </summary>
        public double Right => X + Width;
        public double Bottom => Y + Height;
        public Point Location => new Point(X, Y);
        public Size Size => new Size(Width, Height);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", X, Y, Width, Height);
    }

    /// <summary>
    /// An affine 2D transform (x' = x*M11 + y*M21 + OffsetX, y' = x*M12 + y*M22 + OffsetY). The
    /// engine's pose is the six values "M11,M12,M21,M22,OffsetX,OffsetY".
    /// </summary>
    public struct Matrix
    {
        /// <summary>
        /// These hold M11 - 1 and M22 - 1, so the all-zero default(Matrix) reads back as the
        /// identity.
        /// </summary>
        private double m11, m22;

        public Matrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            // Takes the real diagonal values and stores them less one, the same as the M11 and M22
            // setters.
            this.m11 = m11 - 1; M12 = m12; M21 = m21; this.m22 = m22 - 1; OffsetX = offsetX; OffsetY = offsetY;
        }

        // Stored as M11-1 and M22-1 so that default(Matrix) is the identity.
        public double M11 { get => m11 + 1; set => m11 = value - 1; }
        public double M12 { get; set; }
        public double M21 { get; set; }
        public double M22 { get => m22 + 1; set => m22 = value - 1; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }

        public static Matrix Identity => new Matrix();
        public bool IsIdentity => M11 == 1 && M12 == 0 && M21 == 0 && M22 == 1 && OffsetX == 0 && OffsetY == 0;
        public double Determinant => M11 * M22 - M12 * M21;
        public bool HasInverse => Determinant != 0;

        public static Matrix Parse(string source) => Parse(source, CultureInfo.InvariantCulture);

        public static Matrix Parse(string source, IFormatProvider provider)
        {
            var v = Geometry.Split(source, 6, ',', provider);
            return new Matrix(v[0], v[1], v[2], v[3], v[4], v[5]);
        }

        /// <summary>
        /// Points get the offset and vectors do not: Matrix(2,0,0,2,10,5) maps point (1,1) to
        /// (12,7) but vector (1,1) to (2,2).
        /// </summary>
        public Point Transform(Point p) => new Point(p.X * M11 + p.Y * M21 + OffsetX, p.X * M12 + p.Y * M22 + OffsetY);
        public Vector Transform(Vector v) => new Vector(v.X * M11 + v.Y * M21, v.X * M12 + v.Y * M22);

        public void Invert()
        {
            var d = Determinant;
            if (d == 0)
                throw new System.InvalidOperationException("Matrix is not invertible.");
            // Closed-form inverse of the 2x2 part, with the offset mapped back through it. For
            // Matrix(2,0,0,2,10,5), d = 4, which gives diagonal 0.5 and offset (-5, -2.5), and
            // (12,7) returns to (1,1).
            var a = M22 / d; var b = -M12 / d; var c = -M21 / d; var e = M11 / d;
            var x = (M21 * OffsetY - M22 * OffsetX) / d; var y = (M12 * OffsetX - M11 * OffsetY) / d;
            // Replaces the whole struct in place, so the change sticks only when the method is
            // called on a variable or field, not on a copy.
            this = new Matrix(a, b, c, e, x, y);
        }

        /// <summary>
        /// Adding to the offsets moves the result after the linear part, the same as multiplying by
        /// a translation on the right.
        /// </summary>
        public void Translate(double dx, double dy) { OffsetX += dx; OffsetY += dy; }

        /// <summary>
        /// The scaling comes after the current transform, so it scales the offsets too: a
        /// translation by (10,5) followed by Scale(2,2) has offset (20,10).
        /// </summary>
        public void Scale(double sx, double sy) => this = this * new Matrix(sx, 0, 0, sy, 0, 0);

        /// <summary>
        /// a * b applies a first and then b: b's linear part maps a's offset, and b's offset is
        /// added to it.
        /// </summary>
        public static Matrix operator *(Matrix a, Matrix b) => new Matrix(
            a.M11 * b.M11 + a.M12 * b.M21, a.M11 * b.M12 + a.M12 * b.M22,
            a.M21 * b.M11 + a.M22 * b.M21, a.M21 * b.M12 + a.M22 * b.M22,
            a.OffsetX * b.M11 + a.OffsetY * b.M21 + b.OffsetX, a.OffsetX * b.M12 + a.OffsetY * b.M22 + b.OffsetY);

        public static bool operator ==(Matrix a, Matrix b) => a.M11 == b.M11 && a.M12 == b.M12 && a.M21 == b.M21 && a.M22 == b.M22 && a.OffsetX == b.OffsetX && a.OffsetY == b.OffsetY;
        public static bool operator !=(Matrix a, Matrix b) => !(a == b);

        public override bool Equals(object obj) => obj is Matrix m && m == this;
        public override int GetHashCode() => M11.GetHashCode() ^ M12.GetHashCode() ^ M21.GetHashCode() ^ M22.GetHashCode() ^ OffsetX.GetHashCode() ^ OffsetY.GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", M11, M12, M21, M22, OffsetX, OffsetY);
    }

    public static class AngleExtensions
    {
        /// <summary>
        /// 180 degrees gives Math.PI.
        /// </summary>
        public static double DegreesToRadians(this double degrees) => degrees * Math.PI / 180.0;
    }

    internal static class Geometry
    {
        /// <summary>Exactly count numbers separated by sep (blanks around them allowed).</summary>
        internal static double[] Split(string source, int count, char sep, IFormatProvider provider)
        {
            // A null source throws ArgumentNullException rather than reaching Split.
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            // Blanks inside a part are fine because of the Trim below, but an empty part, such as
            // in "1,,2", makes double.Parse throw.
            var parts = source.Split(sep);
            if (parts.Length != count)
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Expected {0} values separated by '{1}': \"{2}\"", count, sep, source));
            var values = new double[count];
            // Parses with NumberStyles.Float and the given provider, so a culture whose decimal
            // separator is the same as sep breaks the split.
            for (int i = 0; i < count; i++)
                values[i] = double.Parse(parts[i].Trim(), NumberStyles.Float, provider);
            return values;
        }
    }
}
