/*
 * Lists deployment targets; its one member, PC, gets its display name from a resource key.
 */
namespace BeldeVia
{
	public enum DeploymentTarget
	{
		[DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "PC")]
		PC
	}
}
