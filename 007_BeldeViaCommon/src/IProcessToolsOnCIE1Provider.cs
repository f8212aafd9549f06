/*
 * Exposes a map from unique-name strings to boolean flags.
 */
namespace BeldeVia.Common
{
    public interface IProcessToolsOnCIE1Provider
    {
        WorkspaceUniqueNameToProcessOnCIE1Map Map { get; }
    }
}
