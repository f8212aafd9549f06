/*
 * Lists the model capacity sizes, from Small through Extra_Large.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels
{
    public enum ModelCapacityTypes
    {
        Small,
        Normal,
        Large,
        Extra_Large
    }
}
