namespace BeldeVia.Training
{
	/// <summary>
	/// Describes the parameters of a node of the type 'Red'.
	/// </summary>
	public interface IRedHighDetailParameters : IToolParametersHighDetail
	{
		/// <summary>
		/// Optional stride.
		/// </summary>
		int Stride { get; set; }

		/// <summary>
		/// Mandatory the patch size, see <see cref="PatchSizeValues"/>.
		/// </summary>
		string PatchSize { get; set; }

		/// <summary>
		/// Mandatory the network type, see <see cref="NetworkTypeValues"/>.
		/// </summary>
		string NetworkType { get; set; }

		/// <summary>
		/// Gets or sets the threshold for the acceptance of a found result.
		/// </summary>
		Interval Threshold { get; set; }

		/// <summary>
		/// Gets or sets a value, which indicates if regions should be used.
		/// </summary>
		bool SimpleRegions { get; set; }

		/// <summary>
		/// Gets or sets an optional regions filter.
		/// </summary>
		string RegionFilter { get; set; }

		/// <summary>
		/// Gets or sets a value, which indicates if the batch size should be optimized.
		/// </summary>
		bool OptimizedBatchSizeOn { get; set; }

		/// <summary>
		/// Gets or sets a value, which indicates if the region smoothing is activated
		/// </summary>
		bool RegionSmoothing { get; set; }

		/// <summary>
		/// Gets or sets the max down sampling size, which is tested if the network indicates a NG sample.
		/// </summary>
		int MaxDownSamplingSize { get; set; }

		/// <summary>
		/// Gets or sets the mode for auto-threshold: offset or factor. Optional.
		/// </summary>
		AutoThresholdMode AutoThresholdMode { get; set; }

		/// <summary>
		/// Gets or sets if the auto-threshold computation is activated. Optional.
		/// </summary>
		bool AutoThresholdOn { get; set; }
	}
}
