using System.ComponentModel;

namespace BeldeVia
{
	/// <summary>
	/// Describes the parameters of a stream.
	/// </summary>
	public interface IStreamParameters : IParameters, INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the description of the stream.
		/// </summary>
		string Description { get; }
	}
}
