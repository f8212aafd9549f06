/*
 * Tests Interval, Size and Matrix. Each reads its text form, writes it back the same way, and
 * rejects text that breaks the form with FormatException. Matrix is also checked for mapping
 * points and vectors, for inversion, and for refusing to invert when singular.
 */
using System;
using System.Globalization;
using Xunit;

namespace BeldeVia.Interfaces.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void IntervalParsesTheParameterFormAndRejectsOthers()
        {
            const double lower = -150;
            // Spaces around the brackets and exponent notation are accepted, so -1.5e2 reads as
            // -150.
            var interval = Interval.Parse(" [-1.5e2, 3] ", CultureInfo.InvariantCulture);
            Assert.Equal((lower, 3.0), (interval.Lower, interval.Upper));
            Assert.True(interval.IsSame(Interval.Parse(interval.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)));
            // Extend raises the upper bound to 20, and Clamp lifts -1000 to the lower bound of
            // -150.
            interval.Extend(20);
            Assert.Equal((lower, 20.0), (interval.Lower, interval.Upper));
            Assert.Equal(lower, interval.Clamp(-1000));
            // The brackets are required, and there must be exactly two numbers.
            Assert.Throws<FormatException>(() => Interval.Parse("0.2,10", CultureInfo.InvariantCulture));
            Assert.Throws<FormatException>(() => Interval.Parse("[1,2,3]", CultureInfo.InvariantCulture));
            Assert.Throws<FormatException>(() => Interval.Parse("[a,2]", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void SizeParsesTheWxHForm()
        {
            // Width and height are split at 'x', and both may be fractional.
            var size = Size.Parse("640x480.5");
            Assert.Equal((640.0, 480.5), (size.Width, size.Height));
            Assert.Equal("640x480.5", size.ToString());
            Assert.Throws<FormatException>(() => Size.Parse("640,480"));
            Assert.Throws<FormatException>(() => Size.Parse("640x"));
        }

        [Fact]
        public void MatrixParsesThePoseTransformsAndInverts()
        {
            // 90 degree rotation, then a shift by (10, 20).
            var pose = Matrix.Parse("0,1,-1,0,10,20");
            // In row-vector form (3, 2) maps to (3*0 + 2*-1 + 10, 3*1 + 2*0 + 20) = (8, 23).
            Assert.Equal(new Point(8, 23), pose.Transform(new Point(3, 2)));
            // A vector takes only the linear part, giving (-2, 3) with no shift.
            Assert.Equal(new Vector(-2, 3), pose.Transform(new Vector(3, 2)));
            pose.Invert();
            Assert.Equal(new Point(3, 2), pose.Transform(new Point(8, 23)));
            // default(Matrix) is expected to report identity, not the all-zero matrix.
            Assert.True(default(Matrix).IsIdentity);
            Assert.Equal("0,1,-1,0,10,20", Matrix.Parse("0,1,-1,0,10,20").ToString());
            // The determinant is 1*4 - 2*2 = 0, so Invert throws InvalidOperationException.
            var singular = Matrix.Parse("1,2,2,4,0,0");
            Assert.Throws<System.InvalidOperationException>(() => singular.Invert());
        }
    }
}
