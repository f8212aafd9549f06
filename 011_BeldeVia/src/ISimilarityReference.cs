using System;
using System.Collections.Generic;

namespace BeldeVia
{
	/// <summary>
	/// Represents a similarity reference.
	/// </summary>
	public interface ISimilarityReference
	{
		/// <summary>
		/// Gets the tag of the similarity reference.
		/// </summary>
		string Tag { get; }

		/// <summary>
		/// Gets the thumbnail of the similarity reference.
		/// </summary>
		IImage Thumbnail { get; }
	}

	/// <summary>
	/// Represents the similarity references.
	/// </summary>
	public interface ISimilarityReferenceList : IReadOnlyCollection<ISimilarityReference>
	{
		/// <summary>
		/// Adds a similarity reference from a sample.
		/// </summary>
		/// <param name="tag">The tag of the similarity reference.</param>
		/// <param name="sample">The sample used for the similarity reference.</param>
		/// <param name="frame_index">The frame indexes that are used for the similarity reference. Optional.</param>
		/// <param name="view_index">The view indexes that are used for the similarity reference. Optional.</param>
		/// <exception cref="ArgumentNullException">The tag or sample is null.</exception>
		/// <exception cref="ArgumentException">The tag does not contain characters or the view index is larger than the number of views in a sample.</exception>
		void Add(string tag, ISample sample, List<int> frame_index = null, List<int> view_index = null);

		/// <summary>
		/// Removes a similarity reference.
		/// </summary>
		/// <param name="reference_index">The index of the similarity reference that should be removed. Optional.</param>
		void Remove(List<int> reference_index = null);
	}
}
