/*
 * Declares an empty class with no members, so instances carry nothing beyond their type.
 */
namespace BeldeVia.Training.UI.ViewModels
{
    public class UpdateToolByForceMessage
    {
    }
}
