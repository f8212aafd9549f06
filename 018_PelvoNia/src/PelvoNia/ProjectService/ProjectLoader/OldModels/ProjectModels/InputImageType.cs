/*
 * Lists how many input images a project uses: one, two or many.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.ProjectModels
{
    public enum InputImageType
    {
        One,
        Two,
        Multi
    }
}
