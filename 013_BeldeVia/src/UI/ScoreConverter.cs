/*
 * Flags a score that falls below its region's threshold. The result is true only when all three
 * inputs have the expected types, the region has a threshold, and the score is strictly less than
 * that threshold.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

namespace BeldeVia.UI;

public class ScoreConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values[0] is string regionName && values[1] is double score &&
            values[2] is ReadOnlyDictionary<string, double> regionThresholds)
        {
            if (regionThresholds.ContainsKey(regionName))
            {
                double regionThreshold = regionThresholds[regionName];
                // With a threshold of 0.7, a score of 0.65 gives true and 0.7 gives false; a
                // region missing from the thresholds is never flagged.
                if (score < regionThreshold) return true;
            }
        }
        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
