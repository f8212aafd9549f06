/*
 * Delegate receiving one ClassColorChangedEventArgs holding the color changes.
 */
namespace BeldeVia.Training
{
    public delegate void ClassColorChangedHandler(ClassColorChangedEventArgs changes);
}
