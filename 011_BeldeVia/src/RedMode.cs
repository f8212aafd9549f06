/*
 * Offers two modes, Supervised and Unsupervised, each labelled through a display-name resource
 * key.
 */
namespace BeldeVia
{
	public enum RedMode
	{
		[DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "Supervised")]
		Supervised,

		[DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "Unsupervised")]
		Unsupervised,
	}
}
