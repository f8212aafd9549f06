/*
 * Callback that receives one ClassColorChangedEventArgs describing class color changes.
 */
namespace BeldeVia.Training
{
    public delegate void ClassColorChangedHandler(ClassColorChangedEventArgs changes);
}
