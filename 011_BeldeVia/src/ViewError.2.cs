/*
 * View processing errors; None is 0, and processing and post-processing failures are kept apart.
 */
namespace BeldeVia
{
    public enum ViewError
    {
        None                    = 0,
        ErrorInProcessing       = 1,
        ErrorInPostProcessing   = 2
    }
}
