using BeldeVia.Training;

namespace BeldeVia.Extensions
{
    public static class FilterExpression
    {
        /// <summary>
        /// Kind of confusion matrix cell a filter is built for.
        /// </summary>
        public enum FilterType
        {
            Found = 0,
            NotFound = 1,
            OverFound = 2,
        }

        /// <summary>
        /// Builds the filter that lists the views belonging to a confusion matrix cell.
        /// </summary>
        /// <param name="type">Kind of cell</param>
        /// <param name="axisName">Axis of the matrix ("tag", "feature" or regions)</param>
        /// <param name="actName">Actual (labeled) name</param>
        /// <param name="predName">Predicted name</param>
        /// <param name="filter">Additional filter, appended with "and" when not empty</param>
        /// <returns>The filter</returns>
        public static Filter GetConfusionMatrixFilter(FilterType type, string axisName, string actName, string predName, string filter)
        {
            Filter result;
            switch (type)
            {
                case FilterType.Found:
                    if (axisName == "tag")
                    {
                        // Names are inserted unescaped, so a quote inside a name breaks the filter
                        // text.
                        result = new Filter("", "tag![name='" + actName + "'] and best_tag='" + predName + "' and (score > threshold)", "score", false);
                    }
                    else if (axisName == "feature")
                    {
                        result = new Filter("", "feature![id='" + actName + "' and covers('" + predName + "')]", "", false);
                    }
                    else
                    {
                        result = new Filter("", "region![name='" + actName + "' and covers('" + predName + "')]", "", false);
                    }
                    break;
                case FilterType.NotFound:
                    if (axisName == "tag")
                    {
                        result = new Filter("", "tag![name='" + actName + "'] and (score <= threshold or score=0)", "score", false);
                    }
                    else if (axisName == "feature")
                    {
                        result = new Filter("", "feature![id='" + actName + "' and not covered]", "", false);
                    }
                    else
                    {
                        result = new Filter("", "region![name='" + actName + "' and not covered]", "", false);
                    }
                    break;
                // OverFound falls here; a tag axis has no over-found form and uses the region
                // filter.
                default:
                    if (axisName == "feature")
                    {
                        result = new Filter("", "feature[id='" + predName + "' and not covered] and labeled", "", false);
                    }
                    else
                    {
                        result = new Filter("", "region[name='" + predName + "' and not covered] and labeled", "", false);
                    }
                    break;
            }

            // An extra filter is joined with "and", so it narrows the cell and never widens it.
            if (!string.IsNullOrEmpty(filter))
            {
                result.Value = result.Value + " and (" + filter + ")";
            }

            return result;
        }
    }
}
