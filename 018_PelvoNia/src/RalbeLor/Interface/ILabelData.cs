/*
 * Declares one shape as a string kind, a class number, an integer stroke thickness and a point
 * array.
 */
using System;

namespace RalbeLor.Interface
{
    public interface ILabelData
    {
        String Shape { get; set; }
        int Class { get; set; }
        int StrokeThickness { get; set; }
        System.Windows.Point[] Points { get; set; }
    }
}
