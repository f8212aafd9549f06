using System.Collections.Generic;
using System.Drawing;

namespace BeldeVia.Training
{
	/// <summary>
	/// Describes the parameters of a node of the type 'Green'.
	/// </summary>
	public interface IGreenHighDetailParameters : IToolParametersHighDetail
	{
		/// <summary>
		/// Optional first stage green acceptance.
		/// </summary>
		float ProbabilityThreshold { get; set; }

		/// <summary>
		/// Optional per class: second stage green acceptance.
		/// </summary>
		[System.Obsolete("not yet implemented")]
		IReadOnlyDictionary<string, double> ClassThresholds { get; set; }

		/// <summary>
		/// Optional per class: first stage green acceptance.
		/// </summary>
		[System.Obsolete("not yet implemented")]
		IReadOnlyDictionary<string, double> ClassUncertainties { get; set; }

		/// <summary>
		/// Optional adaption of the color per class in heat map.
		/// </summary>
		IReadOnlyDictionary<string, string> ClassColors { get; set; }

		/// <summary>
		/// Optional resize size.
		/// </summary>
		Size ResizeSize { get; set; }

		/// <summary>
		/// Optional enable heat map.
		/// </summary>
		bool HeatMapOn { get; set; }
	}
}
