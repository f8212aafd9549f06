/*
 * Reorders a list of scores so that those meeting their region's threshold come first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;
using System.Windows.Data;

namespace BeldeVia.UI;

public class ReorderScoresConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values[0] is List<Tuple<string, string, double>> scores &&
            values[1] is ReadOnlyDictionary<string, double> regionThresholds)
        {
            List<Tuple<string, string, double>> orderedScores;

            // Item1 is the region looked up in the thresholds and Item3 the value compared with
            // it. Sorting descending on a bool puts true before false and keeps input order within
            // each group. A region without a threshold counts as not met, so with threshold A 0.5,
            // [(B, 0.9), (A, 0.6), (A, 0.4)] becomes [(A, 0.6), (B, 0.9), (A, 0.4)].
            orderedScores = scores.OrderByDescending(score => regionThresholds.ContainsKey(score.Item1) && score.Item3 >= regionThresholds[score.Item1]).ToList();

            return orderedScores;
        }

        // Returns null when either input is not of the expected type.
        return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
