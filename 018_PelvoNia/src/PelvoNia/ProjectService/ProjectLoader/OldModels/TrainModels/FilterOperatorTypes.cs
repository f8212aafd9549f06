/*
 * Lists the two ways filter conditions combine: AND or OR.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public enum FilterOperatorTypes
    {
        AND,
        OR
    }
}
