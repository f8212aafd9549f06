/*
 * Callback that receives one ClassNameChangedEventArgs describing class name changes.
 */
namespace BeldeVia.Training
{
    public delegate void ClassNameChangedHandler(ClassNameChangedEventArgs changes);
}
