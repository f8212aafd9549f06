using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using BeldeVia;
using BeldeVia.Training;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
	public class Filter
	{
		/// <summary>
		/// The parameterless form names the filter "all" with an empty filter value.
		/// </summary>
		public Filter() : this("all", "")
		{
		}

		/// <summary>
		/// sortCriteria defaults to empty and ascending to true, so a filter built with only a name
		/// and value carries no explicit sort.
		/// </summary>
		public Filter(string name, string filter, string sortCriteria = "", bool ascending = true)
		{
            Name = name;
            Value = filter;
            SortCriteria = sortCriteria;
            Ascending = ascending;
        }

		public string Name { get; set; }

		public string Value { get; set; }

        public string SortCriteria { get; set; }
        public bool Ascending { get; set; }

        public override string ToString()
		{
			// The name is what list controls display, so it must stay short and readable.
			return Name;
		}

        public Filter Clone()
        {
            // A new instance, so editing the copy leaves the original's four properties untouched.
            return new Filter(Name, Value, SortCriteria, Ascending);
        }
    }

    public enum EditingMode
    {
        None,
        RegionOfInterest,
        Mask,
        Regions
    }

    public delegate void FilterRequestHandler(Filter filter);
}
