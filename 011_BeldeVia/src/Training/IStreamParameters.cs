namespace BeldeVia.Training
{
	/// <summary>
	/// Describes the parameters of a stream.
	/// </summary>
	public interface IStreamParameters : BeldeVia.IStreamParameters
	{
		/// <summary>
		/// Gets or sets the description of the stream.
		/// </summary>
		new string Description { get; set; }
	}
}
