using System.Collections.Generic;

namespace BeldeVia
{
    /// <summary>The nodes of a node model.</summary>
    public interface INodeList : IModelItemList<INode>
    {
    }

    /// <summary>A product set of the database (samples sharing one product class).</summary>
    public interface IProductSetInfo
    {
        string Name { get; }
        int Count { get; }
        string Color { get; }
        bool Trained { get; }
    }

    /// <summary>A view of a tool that can carry product variant results.</summary>
    public interface IProductVariantView
    {
    }

    /// <summary>A match of a string model.</summary>
    public interface IStringModelMatch : IReadModelMatch
    {
    }

    /// <summary>A match of a regular expression model.</summary>
    public interface IRegexModelMatch : IReadModelMatch
    {
    }

    /// <summary>Parameters of a red tool.</summary>
    public interface IRedToolParameters : IRedParameters
    {
    }

    /// <summary>Parameters of an anomaly detection tool.</summary>
    public interface IAnomalyDetectionParameters : IRedParameters
    {
        RedCapacity Capacity { get; }
    }

    /// <summary>
    /// What the licence limits: labeling only, red/green focused training, red/green focused runtime.
    /// </summary>
    public class Limitation
    {
        public Limitation(bool labeling, bool trainingRedGreenFocused, bool runtimeRedGreenFocused)
        {
            Labeling = labeling;
            TrainingRedGreenFocused = trainingRedGreenFocused;
            RuntimeRedGreenFocused = runtimeRedGreenFocused;
        }

        public bool Labeling { get; }
        public bool TrainingRedGreenFocused { get; }
        public bool RuntimeRedGreenFocused { get; }
    }
}

namespace BeldeVia.Runtime
{
    /// <summary>Parameters of a high detail tool.</summary>
    public interface IToolParametersHighDetail : IParameters
    {
    }

    /// <summary>Parameters of a red standard tool with product variants.</summary>
    public interface IRedProductVariantParameters : IRedStandardParameters, IProductVariantParameters
    {
    }

    /// <summary>Parameters of a green standard tool with product variants.</summary>
    public interface IGreenProductVariantParameters : IGreenStandardParameters, IProductVariantParameters
    {
    }
}

namespace BeldeVia.Training
{
    /// <summary>Parameters of a red standard tool with product variants.</summary>
    public interface IRedProductVariantParameters : IRedStandardParameters, IProductVariantParameters
    {
    }

    /// <summary>Parameters of a green standard tool with product variants.</summary>
    public interface IGreenProductVariantParameters : IGreenStandardParameters, IProductVariantParameters
    {
    }

    /// <summary>Product variant training of a red tool.</summary>
    public interface IRedProductVariantTrainer : IProductVariantTrainer
    {
    }

    /// <summary>Product variant training of a green tool.</summary>
    public interface IGreenProductVariantTrainer : IProductVariantTrainer
    {
    }

    /// <summary>Parameters of a tool's database.</summary>
    public interface IToolDatabaseParameters : IParameters
    {
    }

    /// <summary>A class was renamed.</summary>
    public class ClassNameChangedEventArgs : System.EventArgs
    {
        public string OldClassName { get; set; }
        public string NewClassName { get; set; }
    }

    /// <summary>A class got a new colour.</summary>
    public class ClassColorChangedEventArgs : System.EventArgs
    {
        public string ClassName { get; set; }
        public string NewClassColor { get; set; }
    }

    /// <summary>A tool is about to close; a handler may set Cancel to keep it open.</summary>
    public class ClosingEventArgs : System.ComponentModel.CancelEventArgs
    {
    }

    /// <summary>
    /// A named database filter with its sort; the parameterless form is "all" with an empty filter.
    /// </summary>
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

    /// <summary>
    /// The filters used last on a tool, most recent first, at most Capacity of them.
    /// </summary>
    public class RecentFiltersQueue
    {
        public const int Capacity = 10;

        private readonly List<Filter> filters = new List<Filter>();

        public List<Filter> Front
        {
            get { lock (filters) return new List<Filter>(filters); }
        }

        /// <summary>Puts filter in front; false when it already stood there (nothing changed).</summary>
        public bool Enqueue(Filter filter)
        {
            lock (filters)
            {
                int index = filters.FindIndex(f => f.Value == filter.Value);
                if (index == 0)
                    return false;
                if (index > 0)
                    filters.RemoveAt(index);
                filters.Insert(0, filter.Clone());
                if (filters.Count > Capacity)
                    filters.RemoveRange(Capacity, filters.Count - Capacity);
                return true;
            }
        }
    }
}
