using System;
using System.Collections.Generic;

namespace BeldeVia.Runtime
{
	/// <summary>
	/// Describes the parameters of a node of the type 'GreenHighDetail'.
	/// </summary>
	public interface IGreenHighDetailParameters
	{
		/// <summary>
		/// Optional firt stage green acceptance.
		/// </summary>
		double ProbabilityThreshold { get; set; }

		/// <summary>
		/// Optional second stage green acceptance per class.
		/// </summary>
		[Obsolete("not yet implemented")]
		IReadOnlyDictionary<string, double> ClassThresholds { get; set; }

		/// <summary>
		/// Optional first stage green acceptance per class.
		/// </summary>
		[Obsolete("not yet implemented")]
		IReadOnlyDictionary<string, double> ClassUncertainties { get; set; }

		/// <summary>
		/// Optional adaption of the color per class in heat map.
		/// </summary>
		IReadOnlyDictionary<string, string> ClassColors { get; set; }

		/// <summary>
		/// Optional enable heat map.
		/// </summary>
		bool HeatMapOn { get; set; }
	}
}
