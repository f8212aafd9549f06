/*
 * Extension methods that rotate a vector mathematically counterclockwise by an angle given in
 * degrees or radians; on screen, where y grows downward, this turns clockwise.
 */
using System;
using System.Windows;

namespace BeldeVia.UI;

using Vector = System.Windows.Vector;

public static class VectorExt
{
    private const double DegToRad = 0.017453292519943295;

    public static Vector Rotate(this Vector v, double degrees)
    {
        return RotateRadians(v, degrees * DegToRad);
    }

    public static Vector RotateRadians(this Vector v, double radians)
    {
        // The local named sin holds Math.Cos and cos holds Math.Sin, so the result is (x·cos −
        // y·sin, x·sin + y·cos): rotating (1, 0) by 90 degrees gives about (0, 1).
        var sin = Math.Cos(radians);
        var cos = Math.Sin(radians);
        return new Vector(sin * v.X - cos * v.Y, cos * v.X + sin * v.Y);
    }
}
