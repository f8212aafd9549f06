/*
 * Delegate receiving one ClassNameChangedEventArgs holding the name changes.
 */
namespace BeldeVia.Training
{
    public delegate void ClassNameChangedHandler(ClassNameChangedEventArgs changes);
}
